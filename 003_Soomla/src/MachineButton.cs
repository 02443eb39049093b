/*
 * Turns a touch into a click when it ends within 50 pixels of where it began. Subclasses call
 * base.Update and then clicked(), which reads and clears the click.
 */
using UnityEngine;

public class MachineButton : MonoBehaviour, ITouchable
{
    public TouchInfo touch;
    public ButtonState state;

    private Vector2 clickPos;

    void Awake()
    {
        state = ButtonState.Neutral;
    }

    public void OnTouch(TouchInfo _touch)
    {
        if (_touch == null)
        {
            return;
        }

        touch = _touch;
        clickPos = touch.screenPos;
    }

    public virtual void SetClicked()
    {
        state = ButtonState.Clicked;
        touch = null;
    }

    public bool clicked()
    {
        // Consumes the click, so it returns true for only one call per tap.
        bool clicked = state == ButtonState.Clicked;
        if (clicked)
        {
            state = ButtonState.Neutral;
            touch = null;
        }
        return clicked;
    }

    /// <summary>
    /// Compares the touch's current screenPos with the position saved by OnTouch.
    /// </summary>
    public virtual void Update()
    {
        if (touch != null
            && touch.touch.phase == UnityEngine.TouchPhase.Ended
            && Vector2.Distance(touch.screenPos, clickPos) < 50)
        {
            SetClicked();
        }
    }
}
