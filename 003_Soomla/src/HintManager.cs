/*
 * Registers hints and gates when they may play. Hints join an egg list or a gift list by type and
 * ask permission before playing. Permission is granted only when the manager is idle and the
 * hint's parent is inside the camera area. Granting switches to Show, which refuses every other
 * hint until Update returns to None after showTime seconds. All static methods go through the
 * instance set in Awake, so a HintManager must wake before any hint registers.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintManager : MonoBehaviour
{ 
    public static HintManager instance;
    public List<Hint> eggHints;
    public List<Hint> giftHints;
    public HintManState state;
    public float showTimer;
    public float showTime = 4f;
    private void Awake()
    {
        // Each Awake replaces the static reference and starts with empty lists.
        instance = this;
        eggHints = new List<Hint>();
        giftHints = new List<Hint>();
        state = HintManState.None;
    }

    public static void ManageHint(Hint _hint)
    {
        switch(_hint.type)
        {
            case HintType.HintTapEgg:
                instance.eggHints.Add(_hint);
                break;
            case HintType.HintTapGift:
                instance.giftHints.Add(_hint);
                break;
        }
    }  
    
    public static bool CanShowHint(Hint _hint)
    {
        bool canShow = true;
        switch(instance.state)
        {
            case HintManState.None:
                // Tests the hint's parent object, not the hint itself; an off-screen hint is
                // refused and the state stays None.
                if(World.ObjIsInCameraArea(_hint.gameObject.transform.parent.gameObject))
                {
                    instance.state = HintManState.Show;
                }
                else
                {
                    canShow = false;
                }
                break;
            // Show, or any other non-idle state, refuses every request.
            default:
                canShow = false;
                break;
        }
        return canShow;
    }   

    public static void ResetEggHintTimers()
    {
        foreach (Hint _hint in instance.eggHints)
        {
            // Entries that compare null, as destroyed Unity objects do, are skipped.
            if (_hint!=null)
            {
                _hint.ResetRepeatTimer();
            }
        }
    }  

    public static void ResetGiftHintTimers()
    {
        foreach (Hint _hint in instance.giftHints)
        {
            if (_hint != null)
            {
                _hint.ResetRepeatTimer();
            }
        }
    }

    public static void RemoveHint(Hint _hint)
    {
        switch (_hint.type)
        {
            case HintType.HintTapEgg:
                // Remove takes out only the first match, so a hint registered twice leaves one
                // entry.
                if(instance.eggHints.Contains(_hint))
                instance.eggHints.Remove(_hint);
                break;
            case HintType.HintTapGift:
                if (instance.giftHints.Contains(_hint))
                    instance.giftHints.Remove(_hint);
                break;
        }
    }

    void Update()
    {
        switch (state)
        {
            case HintManState.Show:
                showTimer += Time.deltaTime;
                if (showTimer >= showTime)
                {
                    // Zeroing the timer here gives each later Show window the full showTime.
                    showTimer = 0f;
                    state = HintManState.None;
                }
                    break;
        }
    }
}
