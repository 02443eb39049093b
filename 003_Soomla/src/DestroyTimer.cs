/*
 * Does nothing until DestroyIn is called, then adds up frame time and destroys the GameObject once
 * the given seconds have passed.
 */
using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    private float time = 0;
    private float timer = 0;
    private bool begin = false;
    /// <summary>
    /// A repeat call replaces the target but keeps the time already counted.
    /// </summary>
    public void DestroyIn(float _seconds)
    {
        time = _seconds;
        begin = true;
    }

    void Update()
    {
        if (begin)
        {
            timer += Time.deltaTime;
            if(timer >= time)
            {
                Destroy(gameObject);
            }
        }
    }
}
