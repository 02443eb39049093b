/*
 * Holds the collider that ColoringController checks to decide whether strokes play the drawing
 * sound.
 */
using UnityEngine;

public class PictureDrawArea : MonoBehaviour
{
    public Collider2D drawAreaCollider;
}
