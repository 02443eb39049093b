/*
 * Plays a xylophone with an animal. When equipping ends, the real animal is hidden and a
 * fakeAnimal showing the animal's data (and hat, if any) stands in for it; BeginRemove swaps the
 * two back. While equipped, a touch on the fake animal goes straight to it, and any other touch is
 * queued in touchList. Each frame, Update calls UpdateTouch to match the queued touches against
 * the note colliders, then drops touches that have ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToyXylophone : ToyBase
{
    public FakeAnimal fakeAnimal;
    public Camera gameCamera;
    public InstrumentNote[] notes;
    public Collideable collideable;
    public GameObject hat;

    /// <summary>
    /// Touches that began away from the fake animal while the toy was equipped; each stays here
    /// until its phase is Ended.
    /// </summary>
    private List<TouchInfo> touchList;

    /// <summary>
    /// The fake animal starts hidden and appears only once EndEquip swaps it in.
    /// </summary>
    public override void Start()
    {
        base.Start();
        fakeAnimal.gameObject.SetActive(false);
        touchList = new List<TouchInfo>();
    }

    public override void EndEquip()
    {
        base.EndEquip();
        SetFakeAnimalActive(true);
        TryShowHat();
        collideable.gameObject.SetActive(false);
    }

    /// <summary>
    /// The hat is shown only when the animal has a hatMaterial, and its mesh is given that
    /// material.
    /// </summary>
    public void TryShowHat()
    {
        if (animal.hatMaterial != null)
        {
            hat.SetActive(true);
            hat.GetComponentInChildren<MeshRenderer>().sharedMaterial = animal.hatMaterial;
        }
        else
        {
            DisableHat();
        }
    }
    public void DisableHat()
    {
        hat.SetActive(false);
    }

    /// <summary>
    /// Toggles the real animal and the fakeAnimal in opposite directions, and collideable follows
    /// the real animal. Passing true also loads the animal's data into fakeAnimal.
    /// </summary>
    void SetFakeAnimalActive(bool _active)
    {
        animal.gameObject.SetActive(!_active);
        fakeAnimal.gameObject.SetActive(_active);
        collideable.gameObject.SetActive(!_active);

        if (_active)
        {
            fakeAnimal.ActivateWithData(animal);
        }

    }

    public override void BeginRemove()
    {
        base.BeginRemove();
        SetFakeAnimalActive(false);
        DisableHat();
    }

    /// <summary>
    /// Without an animal, only the base handling runs. The equipped check comes after base.OnTouch,
    /// so it sees any state change the base makes.
    /// </summary>
    public override void OnTouch(TouchInfo _touch)
    {
        if (animal == null)
        {
            base.OnTouch(_touch);
            return;
        }
        base.OnTouch(_touch);
        if (state == ToyState.Equipped)
        {
            Collider2D coll;
            if (raycast(_touch.touch.position, out coll, fakeAnimal.myCollider))
            {
                if (coll == fakeAnimal.myCollider)
                    fakeAnimal.OnTouch(_touch);
            }
            else
            {
                touchList.Add(_touch);
            }
            equipedTimer = 0;
        }
    }

    /// <summary>
    /// Removes _touch from every note except _note, so one finger holds at most one note and
    /// sliding across the bars hands the touch along.
    /// </summary>
    void ClearOther(InstrumentNote _note, TouchInfo _touch)
    {
        foreach (InstrumentNote n in notes)
        {
            if (n != _note)
            {
                if (n.touch != null && n.touch == _touch)
                {
                    n.ClearTouch();
                }
            }
        }
    }

    void ClearSpecificTouch(TouchInfo _touch)
    {
        foreach (InstrumentNote n in notes)
        {
            if (n.touch != null && n.touch == _touch)
            {
                n.ClearTouch();
            }
        }
    }

    /// <summary>
    /// For each live touch and each note: if the touch is over the note and the note is free or
    /// held by another touch, the note is given to this touch, equipedTimer is reset and the fake
    /// animal plays an animation for the touch's side. A held note is released here only when its
    /// touch is off every note; a touch on another note releases it through ClearOther.
    /// </summary>
    void UpdateTouch()
    {
        foreach (TouchInfo t in touchList)
        {
            foreach (InstrumentNote n in notes)
            {
                if (t.touch.phase != TouchPhase.Ended)
                {
                    Collider2D coll;
                    if (raycast(t.touch.position, out coll, n.myCollider))
                    {
                        if (n.touch == null)
                        {
                            fakeAnimal.isInteracting = true;
                            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(new Vector3(t.touch.position.x, t.touch.position.y, Camera.main.nearClipPlane));
                            // More than 0.3 world units left or right of the toy's x picks Left or
                            // Right, and anything in between picks Center; for example, a toy at x
                            // 0 and a touch at x -0.5 gives Left.
                            if (clickPoint.x < transform.position.x - 0.3f)
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Left);
                            }
                            else if (clickPoint.x > transform.position.x + 0.3f)
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Right);
                            }
                            else
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Center);
                            }
                            n.SetTouch(t);
                            equipedTimer = 0;
                            ClearOther(n, t);
                        }
                        else if (n.touch != t)
                        {
                            // A note held by a different touch is taken over by this one, with the
                            // same steps as for a free note.
                            fakeAnimal.isInteracting = true;
                            Vector3 clickPoint = Camera.main.ScreenToWorldPoint(new Vector3(t.touch.position.x, t.touch.position.y, Camera.main.nearClipPlane));
                            if (clickPoint.x < transform.position.x - 0.3f)
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Left);
                            }
                            else if (clickPoint.x > transform.position.x + 0.3f)
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Right);
                            }
                            else
                            {
                                fakeAnimal.PlayAnimation(AnimationDirection.Center);
                            }
                            n.SetTouch(t);
                            equipedTimer = 0;
                            ClearOther(n, t);
                        }
                    }
                    else
                    {
                        if (IsTouchOnInstrument(t.touch.position) == false)
                        {
                            if (n.touch == t)
                            {
                                n.ClearTouch();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when any collider under the screen point belongs to any note. The break leaves
    /// only the inner loop, which does not change the result.
    /// </summary>
    public bool IsTouchOnInstrument(Vector3 pos)
    {
        bool isOnNote = false;

        Collider2D[] coll = Physics2D.OverlapPointAll(gameCamera.ScreenToWorldPoint(pos));
        foreach (Collider2D c in coll)
        {
            foreach (InstrumentNote n in notes)
            {
                if (c == n.myCollider)
                {
                    isOnNote = true;
                    break;
                }
            }
        }

        return isOnNote;
    }

    /// <summary>
    /// Tests a single point rather than casting a ray: it converts the screen position with
    /// gameCamera, lists every 2D collider overlapping it, and returns _colliderToFind in coll if
    /// found, or null otherwise.
    /// </summary>
    public bool raycast(Vector3 pos, out Collider2D coll, Collider2D _colliderToFind)
    {
        Vector3 point = gameCamera.ScreenToWorldPoint(pos);
        coll = null;
        Collider2D[] cols = Physics2D.OverlapPointAll(point);
        foreach (Collider2D c in cols)
        {
            if (c == _colliderToFind)
            {
                coll = c;
                break;
            }
        }

        return coll != null;
    }

    public override void Update()
    {
        base.Update();
        if (state == ToyState.Equipped)
        {
            UpdateTouch();
            // Ended touches are gathered first and removed afterwards, because changing touchList
            // inside its own foreach would throw.
            List<TouchInfo> removeList = new List<TouchInfo>();
            foreach (TouchInfo t in touchList)
            {
                if (t != null)
                {
                    if (t.touch.phase == TouchPhase.Ended)
                    {
                        removeList.Add(t);
                    }
                }
            }
            foreach (TouchInfo t in removeList)
            {
                touchList.Remove(t);
            }
        }
    }
}
