/*
 * Scales the EventSystem's drag threshold with screen density: at 300 dpi, the 8-pixel reference
 * at 100 dpi becomes 24 pixels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshold : MonoBehaviour
{
    public int referenceDPI = 100;
    public float referencePixelDrag = 8;
    public EventSystem eventSystem;

    void Awake()
    {
        // Screen.dpi is 0 when Unity can't read it, which gives a threshold of 0.
        UpdatePixelDrag(Screen.dpi);
    }

    public void UpdatePixelDrag (float screenDpi)
    {
        eventSystem.pixelDragThreshold = Mathf.RoundToInt(screenDpi / referenceDPI * referencePixelDrag);
    }
}
