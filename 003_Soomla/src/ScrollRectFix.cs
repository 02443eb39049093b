/*
 * Forwards begin-drag, drag, end-drag and scroll events from this element to the controller's
 * ScrollRect. Dragging over a child that would otherwise take the events therefore still scrolls
 * the sticker list. Start replaces whatever mainScroll was set to in the inspector.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class ScrollRectFix : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    public ScrollRect mainScroll;

    void Start()
    {
        mainScroll = PostcardController.instance.scrollRect;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mainScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        mainScroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mainScroll.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data)
    {
        mainScroll.OnScroll(data);
    }
}
