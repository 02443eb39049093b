/*
 * Plays a repeating hint animation for tapping eggs or gifts. When enabled, the hint registers
 * with HintManager and waits waitTime seconds. After each repeat interval it asks the manager for
 * permission. If allowed, it plays its clip and has the manager reset every hint of its type;
 * either way it restarts its own repeat timer.
 */
using UnityEngine;

public class Hint : MonoBehaviour
{
    public float repeatInterval=10f;
    public float finalRepeatInterval=10f;
    public float waitTime = 5f;
    public float repeatIntervalTimer;
    public float waitTimer;
    public Animator animator;
    public AnimationClip animationClip;
    public HintState state;
    public HintType type;

    private void Start()
    {
        // The integer Random.Range returns -2 to 1, so an interval of 10 becomes 8 to 11 seconds.
        finalRepeatInterval = repeatInterval + Random.Range(-2, 2);
        if (state == HintState.Enable)
        {
            Enable();
        }
    }
    /// <summary>
    /// Zero arguments keep the inspector values. The repeat timer starts at the full base interval,
    /// so the first play comes at most one second after the wait ends.
    /// </summary>
    public void Init(HintType _type, float _repeatInterval=0f, float _waitTime = 0f)
    {
        if (_repeatInterval != 0f)
        {
            repeatInterval = _repeatInterval;
            finalRepeatInterval = _repeatInterval + Random.Range(-2, 2);
        }
        if (_waitTime != 0) waitTime = _waitTime;
        type = _type;
        repeatIntervalTimer = repeatInterval;
    }

    public void Enable()
    {
        // Registers on every call, so calling Enable twice puts the hint in the manager's list
        // twice.
        HintManager.ManageHint(this);
        state = HintState.Enable;
    }
    public void Disable() { state = HintState.Disable; }
    public void ResetWaitTimer() { waitTimer = 0f; }
    /// <summary>
    /// Also re-rolls the jitter so that successive plays do not fall into a fixed rhythm.
    /// </summary>
    public void ResetRepeatTimer() { repeatIntervalTimer = 0f; finalRepeatInterval = repeatInterval + Random.Range(-2, 2); }
    public void DestroyHint()
    {
        state = HintState.Destroy;
        HintManager.RemoveHint(this);
        // Destroy(this) removes only this component; the GameObject and animator remain.
        Destroy(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Only the Enable state advances the timers; Disable and Destroy freeze them.
        switch (state)
        {
            case HintState.Enable:
                switch (type)
                {
                    case HintType.HintTapEgg:

                            waitTimer += Time.deltaTime;
                            // waitTimer is not reset here, so once the wait has passed it stays
                            // passed until ResetWaitTimer.
                            if (waitTimer >= waitTime)
                            {
                                    repeatIntervalTimer += Time.deltaTime;
                                    if (repeatIntervalTimer >= finalRepeatInterval)
                                    {
                                    if (HintManager.CanShowHint(this))
                                    {
                                        animator.Play(animationClip.name);
                                        // Resets every egg hint, this one included, so other egg
                                        // hints restart their intervals after this play.
                                        HintManager.ResetEggHintTimers();
                                    }
                                    // Restarts even when permission was refused, so a refused hint
                                    // tries again only after a full interval.
                                    ResetRepeatTimer();
                                    }
                            }
                        break;
                    // Same flow as eggs, but resets the gift group.
                    case HintType.HintTapGift:
                            waitTimer += Time.deltaTime;
                            if (waitTimer >= waitTime)
                        {
                            repeatIntervalTimer += Time.deltaTime;
                            if (repeatIntervalTimer >= finalRepeatInterval)
                            {
                                if (HintManager.CanShowHint(this))
                                {
                                    animator.Play(animationClip.name);
                                    HintManager.ResetGiftHintTimers();
                                }
                                ResetRepeatTimer();
                            }                       
                        }
                        break;
                } 
                break;
        }
    }
}
