using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TORVILOR.MODULE
{
    /// <summary>
    /// Turns the pointer events of a UI object into a click event and two pointer callbacks. Get adds
    /// the listener to the object the first time and returns the same one afterwards.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IBeginDragHandler
    {
        public UnityEvent OnUnityClick = new UnityEvent();
        public Action<GameObject, PointerEventData> OnUp;
        public Action<GameObject, PointerEventData> OnBeginDragging;

        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
                listener = go.AddComponent<EventTriggerListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnUnityClick.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnUp != null)
                OnUp(gameObject, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (OnBeginDragging != null)
                OnBeginDragging(gameObject, eventData);
        }
    }
}
