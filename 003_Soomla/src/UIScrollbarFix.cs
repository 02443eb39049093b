/*
 * Each frame, sets the ScrollRect's vertical position to the scrollbar value minus half its handle
 * size (0.6 and 0.2 give 0.5), with the horizontal position held at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollbarFix : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Scrollbar scrollbar;

    void Update()
    {
        scrollRect.normalizedPosition = new Vector2(0 , scrollbar.value - (scrollbar.size / 2));

    }
}
