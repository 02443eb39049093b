/*
 * Snaps the object's height, once at start, to the ground level World gives for its depth.
 */
using UnityEngine;

public class PutObjectOnGround : MonoBehaviour
{
    void Start()
    {
        transform.position = new Vector3(transform.position.x, World.instance.GetYFromZ(transform.position.z), transform.position.z);
    }
}
