/*
 * Base for draggable UI items: OnTouch stores the touch and enters Dragging, and CancelInteraction
 * sends an active item into Returning with its timer reset. Subclasses' Update loops drive the
 * states.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemBehaviour : MonoBehaviour, ITouchable {

    public ItemState state;

    [HideInInspector]
    public TouchInfo touch;
    [HideInInspector]
    public Vector3 initialPos;

    [HideInInspector]
    public bool dragging;
    [HideInInspector]
    public float timer;

    public Image img;

    public virtual void Awake() {
    }

    public virtual void CancelInteraction() {
        // An item already in None stays there, so cancelling an idle item does not start a return.
        if(state != ItemState.None) {
            state = ItemState.Returning;
            timer = 0;
            touch = null;
        }
    }

    public virtual void OnTouch(TouchInfo _touch) {
        touch = _touch;
        state = ItemState.Dragging;

    }

}
