/*
 * A placed sticker that follows the touch it was given until the finger lifts. OnTouch stores the
 * touch and its offset from the stamp, then asks the controller to bring the stamp to the front.
 * Update moves the stamp each frame at the depth held in forceZ. On release, a stamp that no
 * longer overlaps the hat is removed from activeStickers and destroyed; otherwise it stays and
 * drops the touch.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostcardStamp : MonoBehaviour, ITouchable
{
    public int touchId;
    public State state;
    private Vector3 touchOffset;
    public TouchInfo touch;
    public float forceZ;
    public PolygonCollider2D polygonCollider2D;


    public void ApplyStamp()
    {
        Destroy(gameObject);
    }

    public void OnTouch(TouchInfo _touch)
    {
        state = State.DRAG;
        touch = _touch;
        touchOffset = transform.position - PostcardController.instance.gameCam.ScreenToWorldPoint(_touch.screenPos);
        // The offset is flattened so dragging never changes depth.
        touchOffset.z = 0;
        PostcardController.instance.SortStamps(this);
    }

    bool IsOnHat()
    {
        if (PostcardController.instance.OverlapDisplayHat(polygonCollider2D))
            return true;
        return false;
    }

    private void Update()
    {
        if(touch != null)
        {
            Vector3 _pos = PostcardController.instance.gameCam.ScreenToWorldPoint(touch.screenPos);
            _pos.z = forceZ;
            transform.position = _pos + touchOffset;
            if (touch.touch.phase == TouchPhase.Ended)
            {
                if(!IsOnHat())
                {
                    PostcardController.instance.activeStickers.Remove(this);
                    SoundController.instance.PlaySound(Sounds.DecorateRemoveItem);
                    Destroy(gameObject);
                }
                touch = null;
            }
        }
    }
}
