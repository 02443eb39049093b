/*
 * A touchable note. The first touch plays a poof, its clip and a scale pulse. Update drops the
 * touch once it ends, so the note can sound again.
 */
using UnityEngine;

public class InstrumentNote : MonoBehaviour
{
    public AudioClip clipNote;
    public LerpScale lerpScale;
    public Collider2D myCollider;

    public TouchInfo touch;

    public void SetTouch(TouchInfo _touch)
    {
        // While a touch is held, further touches are ignored, so a held finger doesn't play the
        // note again.
        if (touch != null)
        return;

        touch = _touch;

        Play();
    }

    public void Play()
    {
        GameObject fx = Instantiate(World.instance.poofFX, transform);
        fx.transform.localPosition = new Vector3(0, 0, -0.5f);

        SoundController.instance.PlaySoundCustomPitch(clipNote, 1, 0, transform.position.x);

        lerpScale.StartLerp();
    }

    public void ClearTouch()
    {
        touch = null;
    }

    void Update()
    {
        if (touch != null)
        {
            if (touch.touch.phase == TouchPhase.Ended)
            {
                touch = null;
                return;
            }
        }
    }
}
