/*
 * Each LateUpdate resets a local x scale of exactly -1 to 1, undoing a mirror flip applied earlier
 * in the frame; other values are left alone.
 */
using UnityEngine;

//script to restrict hat flipping
public class HatFlipFix : MonoBehaviour
{

    void LateUpdate()
    {
        if (transform.localScale.x == -1)
        {
            transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
        }
    }
}
