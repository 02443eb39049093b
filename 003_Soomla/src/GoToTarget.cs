/*
 * Moves its object toward a target transform in LateUpdate, by SmoothDamp or Lerp, optionally
 * after a delay and optionally in screen space. It fires a UnityEvent once the object arrives.
 * Init sets the target and delay but disables the component, so Enable must be called afterward
 * for movement to start. Clear drops the target and disables the component.
 */
using UnityEngine;
using UnityEngine.Events;

public class GoToTarget : MonoBehaviour
{
    public float smoothTime = .3f;
    public GoToType goToType;
    public Transform target;
    public bool completed;
    public float distanceThreshold = 0.01f;
    public bool snapToPosOnComplete = true;
    private Vector3 velocity;

    private Vector3 initialPos;
    float delay;
    /// <summary>
    /// When true, the target's world position is converted through Camera.main into screen pixels.
    /// </summary>
    bool targetToScreenSpace;

    public UnityEvent action;

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    public void Init(Transform _target, float _delay = 0f,bool _targetToScreenSpace=false)
    {
        delay = _delay;
        completed = false;
        // Movement waits for a separate Enable call, since LateUpdate runs only on enabled
        // components.
        enabled = false;
        targetToScreenSpace = _targetToScreenSpace;
        SetTarget(_target);
    }

    public void Clear()
    {
        target = null;
        completed = false;
        enabled = false;
    }

    public void DestroyGO()
    {
        Destroy(gameObject);
    }

    void LateUpdate()
    {
        if (target==null)
        {
            return;
        }
        // The delay counts down only while a target is set, because the null check returns first.
        if (delay <= 0f)
        {
            if (!completed)
            {
                Vector3 targetPos = target.position;
                if (targetToScreenSpace)
                {
                    targetPos = Camera.main.WorldToScreenPoint(targetPos);
                }
                switch (goToType)
                {
                    case (GoToType.SMOOTH_DAMP):
                        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);
                        break;
                    case (GoToType.LERP):
                        // With LERP, smoothTime acts as a per-frame fraction: 0.3 covers 30
                        // percent of the remaining distance each frame, so the speed depends on
                        // frame rate.
                        transform.position = Vector3.Lerp(transform.position, targetPos, smoothTime);
                        break;
                }

                Vector3 dif = targetPos - transform.position;
                // Squared distance is compared, so a threshold of 0.01 means within 0.1 units.
                if (dif.sqrMagnitude < distanceThreshold)
                {
                    // Once completed, the object stops moving and the action has fired once; only
                    // Init or Clear re-arms it.
                    completed = true;
                    if (snapToPosOnComplete)
                    {
                        transform.position =targetPos;
                    }
                    if (action!=null)
                    {
                        action.Invoke();
                    }
                }
            }
        }
        else
        {
            delay -= Time.deltaTime;
        }
    }



}
