/*
 * Its mouse-down handler has an empty body, so clicks do nothing.
 */
using UnityEngine;

public class TriggerCameraMovement : MonoBehaviour
{
    void OnMouseDown()
    {
    }
}
