/*
 * Runs one cool-down at a time for a single recorded object. StartTimer records the object and the
 * duration, and Update adds frame time until the duration is reached. Complete then clears
 * everything through Reset. While an object is recorded, IsCoolDownCompleteForObject returns false
 * for an object of the same kind. The kinds are the same toy type, or both beds, both ball pits or
 * both toy boxes.
 */
using UnityEngine;

public class CoolDownTimer : MonoBehaviour
{
    private float timer;

    public float time = 2.5f;
    private float assignedTime;

    [HideInInspector]
    public ToyType toyType;

    [HideInInspector]
    public SpawnType spawnType;    

    private TimerState state;
    public GameObject timerObject;

    void Awake()
    {
        state = TimerState.None;
    }

    /// <summary>
    /// NaN marks "no custom time", so any real value, zero included, overrides the default. A
    /// restart during counting keeps the elapsed timer. With 1 s already elapsed, a new 2.5 s
    /// duration ends 1.5 s later.
    /// </summary>
    public void StartTimer(GameObject _obj, float _customTimeValue = float.NaN)
    {
        if (!float.IsNaN(_customTimeValue))
        {
            assignedTime = _customTimeValue;
        }
        else
        {
            assignedTime = this.time;
        }

        this.timerObject = _obj;
        this.state = TimerState.Counting;
    }
    void Complete()
    {
        this.state = TimerState.Completed;
        // Reset right after leaves the state at None and the object null, so every object counts
        // as cooled down afterwards.
        this.Reset();
    } 
    public void Reset()
    {        
        this.timerObject = null;
        this.state = TimerState.None;
        this.timer = 0.0f;        
    }    

    /// <summary>
    /// Starts from true and only sets false on a match, so an object of a different kind is never
    /// blocked by the running cool-down.
    /// </summary>
    public bool IsCoolDownCompleteForObject(GameObject _obj)
    {
        bool isComplete = true;

        if (this.timerObject == null)
        {
            return isComplete;
        }

        ToyBase toy = this.timerObject.GetComponent<ToyBase>();
        if (toy != null)
        {
            ToyBase otherToy = _obj.GetComponent<ToyBase>();
            if (otherToy != null && toy.toy_type == otherToy.toy_type)
            {
                isComplete = false;
            }
        }
        // Beds, ball pits and toy boxes block any object of the same component type, whatever its
        // toy type.
        if (this.timerObject.GetComponent<BedBehaviour>() != null)
        {
            if (_obj.GetComponent<BedBehaviour>() != null)
            {
                isComplete = false;
            }
        }
        if (this.timerObject.GetComponent<ToyBallPit>() != null)
        {
            if (_obj.GetComponent<ToyBallPit>() != null)
            {
                isComplete = false;
            }
        }
        if (this.timerObject.GetComponent<ToyBox>() != null)
        {
            if (_obj.GetComponent<ToyBox>() != null)
            {
                isComplete = false;
            }
        }
        return isComplete;
    }

    void Update()
    {
        switch(this.state)
        {
            case TimerState.None:
                return;
            case TimerState.Counting:
                this.timer += Time.deltaTime;

                // Using >= completes on the frame the sum reaches the duration: 2.5 s at 60 fps is
                // about 150 frames.
                if (this.timer >= assignedTime)
                {
                    this.Complete();
                }
                break;
            case TimerState.Completed:
                break;
        }
    }
}
