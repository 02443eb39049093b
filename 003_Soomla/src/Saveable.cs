/*
 * Reports this object's position to World under its key about once per second of play time.
 */
using UnityEngine;

public class Saveable : MonoBehaviour
{
    public string key;
    float timer = 0;
    private void Update()
    {
        timer += Time.deltaTime;
        if(timer >= 1)
        {
            timer = 0;
            World.instance.SavePosition(key, transform.position);
        }
    }
}
