/*
 * Shows hints about which two animals combine into one not yet owned. TryShowHint prefers a full
 * hint, where both input skins are active. Otherwise it falls back to an optional hint, where
 * exactly one input animal exists and the other is drawn as its egg. state, popupType and
 * currentlyShownHint decide whether a new hint may replace the one on screen. BeginCoolDown blocks
 * all hints until coolDownTime has passed, after which Update tries again.
 */
using UnityEngine;

public class PopupMatchingHint : PopupBase
{
    public MatchingHintObject hintObject;
    public float coolDownTime = 10;
    public float coolDownTimer = 10;
    
    [HideInInspector]
    private float activeTime = 10;
    public HintData[] hintData;
    public HintData[] hintDataIAP;
    /// <summary>
    /// Every search below walks this array in order, so earlier entries take priority. Start points
    /// it at hintData.
    /// </summary>
    public HintData[] selectedHintData;

    private float activeTimer = 0;
    public PopupType popupType;

    /// <summary>
    /// Lets Update close an optional hint once its result animal exists. It is null after Hide.
    /// </summary>
    private HintData currentlyShownHint;

    public override void Start()
    {
        selectedHintData = hintData;
        
        // base.Start applies defaultState first, so a default Hide cannot undo the Show of the
        // first hint.
        base.Start();
        popupType = PopupType.Hint;
        TryShowHint();
        
        World.instance.machine.SetMachineIdleAnim();
    }

    /// <summary>
    /// Enters CoolDown without changing the scale or the active state. Update counts coolDownTimer
    /// up to coolDownTime, then tries a hint again.
    /// </summary>
    public void BeginCoolDown()
    {
        coolDownTimer = 0;
        state = PopupState.CoolDown;
    }

    /// <summary>
    /// Only the first hint whose result animal is missing is examined. Returns true when exactly
    /// one of its inputs exists, and false otherwise or during cooldown.
    /// </summary>
    public bool CanShowOptionalHint()
    {
        if (state == PopupState.CoolDown)
        {
            return false;
        }
        
        bool canShow = false;
        
        foreach (HintData data in selectedHintData)
        {
            if (!World.instance.AnimalExists(data.result))
            {
                bool exists1 = World.instance.AnimalExists(data.type1);
                bool exists2 = World.instance.AnimalExists(data.type2);

                if (exists1 && !exists2)
                {
                    canShow = true;
                }

                if (!exists1 && exists2)
                {
                    canShow = true;
                }

                break;
            }
        }

        return canShow;

    }
    
    public void TryShowOptionalHint()
    {
        if (state == PopupState.CoolDown)
        {
            return;
        }

        // Asking again while an optional hint is up restarts its timer instead of rebuilding it.
        if (state == PopupState.Active && popupType == PopupType.OptionalHint)
        {
            activeTimer = 0;
            return;
        }        
        
        // A full hint that is showing or still growing is never replaced by an optional one.
        if (state == PopupState.Active || state == PopupState.BeginShow)
        {
            if (popupType == PopupType.Hint)
            {
                return;
            }
        }

        // Unlike CanShowOptionalHint, the search continues past entries that don't qualify. It
        // shows the first entry with exactly one existing input.
        foreach (HintData data in selectedHintData)
        {
            if (!World.instance.AnimalExists(data.result))
            {
                //знаем, что это яйцо
                bool exists1 = World.instance.AnimalExists(data.type1);
                bool exists2 = World.instance.AnimalExists(data.type2);

                if (exists1 && !exists2)
                {
                    SetHintOptionalObjectVisuals(data, exists1, exists2);
                    currentlyShownHint = data;
                    return;
                }

                if (!exists1 && exists2)
                {
                    SetHintOptionalObjectVisuals(data, exists1, exists2);
                    currentlyShownHint = data;
                    return;
                }
            }
        }

        // When no entry qualifies, the popup hides and clears any hint shown earlier.
        Hide();
    }

    public void SetHintOptionalObjectVisuals(HintData _data, bool _animal1Exist, bool _animal2Exist)
    {
        popupType = PopupType.OptionalHint;
        activeTimer = 0;

        hintObject.animal1.sprite = _data.animal1Visual;
        hintObject.animal2.sprite = _data.animal2Visual;
        hintObject.result.sprite = _data.resultVisual;

        // The missing input is drawn with its egg sprite. For example, if type1 exists and type2
        // does not, animal2 shows animal2EggVisual.
        if (!_animal1Exist)
        {
            hintObject.animal1.sprite = _data.animal1EggVisual;
        }

        if (!_animal2Exist)
        {
            hintObject.animal2.sprite = _data.animal2EggVisual;
        }
        
        Show();
    }


    /// <summary>
    /// True when some hint with a missing result has both input skins active, which is the same
    /// test TryShowHint uses for a full hint.
    /// </summary>
    public bool CanMatch()
    {
        bool canShow = false;
        
        foreach (HintData data in selectedHintData)
        {
            if (!World.instance.AnimalExists(data.result))
            {
                bool active1 = World.instance.IsSkinActive(data.type1.ToString());
                bool active2 = World.instance.IsSkinActive(data.type2.ToString());
                if (active1 && active2)
                {
                    canShow = true;
                    break;
                }
            }
        }

        return canShow;
        
    }
    
    public bool CanMatchOptional()
    {
        bool canShow = false;
        
        foreach (HintData data in selectedHintData)
        {
            if (!World.instance.AnimalExists(data.result))
            {
                bool active1 = World.instance.IsSkinActive(data.type1.ToString());
                bool active2 = World.instance.IsSkinActive(data.type2.ToString());
                if (active1 || active2)
                {
                    canShow = true;
                    break;
                }
            }
        }

        return canShow;
        
    }
    
    public void TryShowHint()
    {
        if (state == PopupState.CoolDown)
        {
            return;
        }

        // A full hint may replace an active optional one. Otherwise, any hint that is Active or in
        // BeginShow stays as it is.
        if (CanMatch() && state == PopupState.Active && popupType == PopupType.OptionalHint)
        {
            //просто переходим к показу обычной
        }
        else if (state == PopupState.Active || state == PopupState.BeginShow)
        {
            return;
        }

        foreach (HintData data in selectedHintData)
        {
            if (!World.instance.AnimalExists(data.result))
            {
                if (World.instance.IsSkinActive(data.type1.ToString()) &&
                    World.instance.IsSkinActive(data.type2.ToString()))
                {
                    SetHintObjectVisuals(data);
                    currentlyShownHint = data;
                    return;
                }
            }
        }


        // When no full hint applies, the optional search runs, and it hides the popup if nothing
        // applies there either.
        TryShowOptionalHint();

    }

    public void SetHintObjectVisuals(HintData _data)
    {
        popupType = PopupType.Hint;
        
        hintObject.animal1.sprite = _data.animal1Visual;
        hintObject.animal2.sprite = _data.animal2Visual;
        hintObject.result.sprite = _data.resultVisual;
        
        Show();
    }

    public override void Hide()
    {
        activeTimer = 0;
        base.Hide();
        currentlyShownHint = null;
    }

    public override void Update()
    {
        switch (state)
        {
            case PopupState.BeginShow:
                scale = Mathf.SmoothDamp(scale, 1f, ref velocity, smoothTime);

                transform.localScale = Vector3.one * scale;
                // Snaps to exactly 1 at 0.99, because SmoothDamp only approaches its target.
                if (scale >= 0.99f)
                {
                    transform.localScale = Vector3.one;
                    state = PopupState.Active;
                }
                break;
            case PopupState.Active:
                // Only optional hints time out. A full hint stays Active until it is replaced,
                // hidden or put into cooldown.
                if (popupType == PopupType.OptionalHint)
                {
                    activeTimer += Time.deltaTime;
                    if (activeTimer >= activeTime)
                    {
                        Hide();
                        return;
                    }

                    if (currentlyShownHint != null)
                    {
                        if (World.instance.AnimalExists(currentlyShownHint.result))
                        {
                            Hide();
                        }
                    }

                }
                break;
            case PopupState.BeginHide:
                // Shrinks toward 0 and becomes Inactive at 0.01. Unlike the base class, it leaves
                // the game object active.
                scale = Mathf.SmoothDamp(scale, 0f, ref velocity, smoothTime);

                transform.localScale = Vector3.one * scale;
                if (scale <= 0.01f)
                {
                    state = PopupState.Inactive;
                }
                break;
            case PopupState.CoolDown:

                coolDownTimer += Time.deltaTime;
                if (coolDownTimer >= coolDownTime)
                {
                    // Dropping to Inactive first lets TryShowHint pass its state checks.
                    state = PopupState.Inactive;
                    TryShowHint();
                }
                break;
            case PopupState.Inactive:
                break;
        }

    }
}
