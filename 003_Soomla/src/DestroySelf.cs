/*
 * Counts timer down by frame time and destroys the GameObject when it reaches zero.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public float timer = 1.0f;
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
