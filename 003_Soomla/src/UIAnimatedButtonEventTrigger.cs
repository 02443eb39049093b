/*
 * Sits on a child of an animated button and forwards pointer events to the parent. A click invokes
 * the parent's Button onClick or flips its Toggle, and pointer down and up set the clicked flag of
 * the parent UIAnimatedButton, which drives the press animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAnimatedButtonEventTrigger : EventTrigger
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        Button button = transform.parent.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
        }
        Toggle toggle = transform.parent.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // The parent must carry a UIAnimatedButton, or this line throws.
        transform.parent.GetComponent<UIAnimatedButton>().clicked = true;
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        transform.parent.GetComponent<UIAnimatedButton>().clicked = false;
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }
}
