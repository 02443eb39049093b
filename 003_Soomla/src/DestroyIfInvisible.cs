/*
 * Destroys the GameObject once its renderer is no longer seen by any camera.
 */
using UnityEngine;

public class DestroyIfInvisible : MonoBehaviour
{
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
