/*
 * Runs a bed with several seats, where the same index picks the seat in timers, animalPositions
 * and animals. An animal that touches the bed takes the first empty seat through BeginEquip.
 * Update then moves each seated animal through three states: Equipping (a parabolic jump in),
 * Equipped (asleep until the seat's timer is done) and Removing (a jump back out). PerformJump
 * steps the jump animation states, and FinalizeEquip or FinalizeRemove closes each phase.
 * FinalizeEquip saves the seat's state and target time to PlayerPrefs. Start reads them back to
 * reseat animals still asleep without a jump, or to release animals whose time has passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BedBehaviour : MonoBehaviour, ITouchable
{
    public HoverFeedback hoverFeedback;

    /// <summary>
    /// Indexed by seat; every seat loop runs to timers.Length, so animalPositions and animals need
    /// at least that many entries.
    /// </summary>
    public Timer[] timers;
    public Transform[] animalPositions;
    /// <summary>
    /// A null entry marks an empty seat. BeginEquip fills it and FinalizeRemove clears it.
    /// </summary>
    public AnimalBehaviour[] animals;

    public float smoothTime = 0.1f;

    /// <summary>
    /// Appended to every PlayerPrefs key, so beds with different bedType values keep separate saved
    /// seats.
    /// </summary>
    public int bedType;

    public float jumpHeight;

    /// <summary>
    /// Looping sleep sounds, one added per animal that is seated or restored; BeginRemove stops
    /// them oldest first.
    /// </summary>
    List<AudioSource> sleepingSources = new List<AudioSource>();

    void Start()
    {
        for (int bedSeat = 0; bedSeat < timers.Length; bedSeat++)
        {
            // Each seat saves four keys, all ending in bedType: an Active flag, a target time
            // string, an Animal id and a Self flag. For seat 1 and bedType 2 the Active key is
            // BedSeat1Active2.
            if (PlayerPrefs.GetInt("BedSeat" + bedSeat + "Active" + bedType, 0) == 1)
            {
                DateTime parsed = PlayerDataManager.Instance.GetDateTimeSetting("BedSeat" + bedSeat + bedType);

                // Sleep ended while the game was closed, or no end time was saved (a seat without a
                // timer saves none, and parsed is DateTime.MinValue). The flag is
                // cleared and the animal is released without being seated. A cooldown of 60 on
                // this bed is started, which OnTriggerEnter checks before letting it back in.
                if (DateTime.Now > parsed)
                {
                    timers[bedSeat].Hide();
                    PlayerPrefs.SetInt("BedSeat" + bedSeat + "Active" + bedType, 0);
                    AnimalBehaviour animal = World.instance.FindAnimalByID(PlayerPrefs.GetInt("BedSeat" + bedSeat + "Animal" + bedType, 0));
                    if (animal == null)
                    {
                        // A missing animal leaves nothing to release; the later seats are still
                        // restored.
                        continue;
                    }

                    animal.selfSleep = PlayerPrefs.GetInt("BedSeat" + bedSeat + "Self" + bedType, 0) == 1;
                    animal.coolDownTimer.StartTimer(gameObject, 60);
                }
                else
                {
                    timers[bedSeat].Show();
                    // Restores the countdown from the saved target time and the start time kept by
                    // PlayerDataManager.
                    timers[bedSeat].SetTime(parsed, PlayerDataManager.Instance.GetBedSeatStartTime(bedSeat, bedType));

                    AnimalBehaviour animal = World.instance.FindAnimalByID(PlayerPrefs.GetInt("BedSeat" + bedSeat + "Animal" + bedType, 0));
                    if (animal == null)
                    {
                        // The saved animal is gone, so the seat is freed as if its sleep had ended.
                        timers[bedSeat].Hide();
                        PlayerPrefs.SetInt("BedSeat" + bedSeat + "Active" + bedType, 0);
                        continue;
                    }

                    for (int j = 0; j < timers.Length; j++)
                    {
                        if (IsSeatEmpty(j))
                        {
                            // equipLoad true makes BeginEquip set the state straight to Equipped,
                            // so Update skips the jump and only watches the timer.
                            animal.InitBedSeatData(bedSeat, true, false);
                            BeginEquip(animal, true);
                            animal.animController.PlayAnimation(animal.animList.Lay, true, Direction.Left);
                            animal.animController.PlayAnimation(animal.animList.EyesClose, false, Direction.Left);
                            sleepingSources.Add(SoundController.instance.PlayLoopSound(Sounds.AnimalSleeping, true, animal.transform.position.x));
                            // Marks the jump as already finished.
                            animal.jumpTime = 1;
                            animal.transform.position = animalPositions[animal.bedSeat].position;
                            break;
                        }
                    }
                }
            }
            else
            {
                timers[bedSeat].Hide();
            }
        }

        TryEnableHoverFeedback();
    }

    public void OnTriggerEnter(Collider other)
    {
        AnimalBehaviour animal = other.gameObject.GetComponent<AnimalBehaviour>();

        if (animal == null)
        {
            return;
        }

        // Ignores animals that are busy with food or a toy, flung by a strong swipe, being
        // dragged, or still cooling down from this bed.
        if (animal.state == AnimalState.WaitingForFood || animal.state == AnimalState.InToy)
        {
            return;
        }

        if (animal.interact_type == InteractionTypes.StrongSwipe
            || animal.state == AnimalState.Dragging)
        {
            return;
        }

        if (!animal.coolDownTimer.IsCoolDownCompleteForObject(gameObject))
        {
            return;
        }

        // Takes the lowest-numbered empty seat and ignores the animal if all seats are full.
        // BeginEquip can still refuse it.
        for (int i = 0; i < timers.Length; i++)
        {
            if (IsSeatEmpty(i))
            {
                animal.InitBedSeatData(i, true, true);
                BeginEquip(animal);
                break;
            }
        }
    }

    /// <summary>
    /// Advances a jump by one frame. Start waits for the squat track to finish, then switches to
    /// InAir. InAir moves along the parabola and queues a landing squat. End waits for that squat,
    /// lays the animal down, sets _finalState and calls FinalizeEquip or FinalizeRemove.
    /// </summary>
    void PerformJump(AnimalBehaviour _animal, Vector3 _from, Vector3 _to, AnimalBedState _finalState)
    {
        switch (_animal.jumpState)
        {
            case AnimalJumpState.Start:
                if (_animal.trackEntry != null && _animal.trackEntry.IsComplete)
                {
                    _animal.jumpState = AnimalJumpState.InAir;
                    _animal.trackEntry = null;
                    _animal.animController.PlayAnimation(_animal.animList.InTheAir, false, Direction.Neutral);
                }
                break;
            case AnimalJumpState.InAir:
                // Once the jump is 85% done, the squat starts a single time (trackEntry is then
                // non-null), so it plays as the landing.
                if (_animal.trackEntry == null && _animal.jumpTime >= 0.85f)
                {
                    _animal.trackEntry = _animal.animController.PlayAnimation(_animal.animList.Squat, false, Direction.Neutral);
                }
                if (AnimateFromTo(_animal, _from, _to, 0))
                {
                    _animal.jumpState = AnimalJumpState.End;
                    // Snaps to the exact end point, because jumpTime can overshoot 1 on the last
                    // frame.
                    _animal.transform.position = _to;
                }
                break;
            case AnimalJumpState.End:
                if (_animal.trackEntry != null)
                {
                    if (_animal.trackEntry.IsComplete)
                    {
                        _animal.trackEntry = null;
                        _animal.animController.PlayAnimation(_animal.animList.Lay, true, Direction.Left);
                        _animal.animController.PlayAnimation(_animal.animList.EyesClose, false, Direction.Left);
                        _animal.animalBedState = _finalState;

                        if (_finalState == AnimalBedState.Equipped)
                        {
                            FinalizeEquip(_animal);
                        }

                        if (_finalState == AnimalBedState.Removed)
                        {
                            FinalizeRemove(_animal);
                        }

                    }
                }
                else
                {
                    // No landing squat was tracked, so the animal lies down and the phase finishes
                    // in this same frame.
                    _animal.animController.PlayAnimation(_animal.animList.Lay, true, Direction.Left);
                    _animal.animController.PlayAnimation(_animal.animList.EyesClose, false, Direction.Left);
                    _animal.animalBedState = _finalState;

                    if (_finalState == AnimalBedState.Equipped)
                    {
                        FinalizeEquip(_animal);
                    }

                    if (_finalState == AnimalBedState.Removed)
                    {
                        FinalizeRemove(_animal);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Seats an animal whose bedData.seat was already set through InitBedSeatData. If any guard
    /// fails, the animal and the seat stay unchanged.
    /// </summary>
    public void BeginEquip(AnimalBehaviour _animal, bool equipLoad = false)
    {
        if (_animal == null)
        {
            return;
        }

        if (!_animal.CanInteract())
        {
            return;
        }

        if (!_animal.CanUseObject(gameObject))
        {
            return;
        }

        if (_animal.state == AnimalState.InToy
            || _animal.state == AnimalState.InBed)
        {
            return;
        }

        if (_animal.animalBedState != AnimalBedState.Empty)
        {
            return;
        }

        // Doubles the movement track speed for the bed jump; FinalizeRemove sets it back to 1.
        _animal.animList.TrackMovement.setTimeScale(2);

        _animal.SetState(AnimalState.InBed);
        // The seat is taken here, before the jump ends, so other animals cannot claim it.
        animals[_animal.bedData.seat] = _animal;

        _animal.bedSeat = _animal.bedData.seat;

        // A trigger collider and a kinematic body keep physics from fighting the scripted jump;
        // FinalizeRemove restores both.
        _animal.sphereCollider.isTrigger = true;
        _animal.rb.isKinematic = true;
        _animal.jumpState = AnimalJumpState.InAir;
        _animal.beginPos = _animal.transform.position;
        // The return point keeps z between -3 and 2 and takes y from GetYFromZ for that z. An
        // animal that enters at z 5 later lands back at z 2.
        _animal.beginPos = new Vector3(_animal.beginPos.x, _animal.beginPos.y, Mathf.Clamp(_animal.beginPos.z, -3, 2));
        _animal.beginPos.y = World.instance.GetYFromZ(_animal.beginPos.z);

        // startPos keeps each animal's own jump start, so a second animal's entry or exit does
        // not move a jump already under way.
        startPos[_animal] = _animal.transform.position;

        // Parenting to the bed keeps the animal with it; worldPositionStays true leaves its world
        // position unchanged.
        _animal.transform.SetParent(transform, true);
        _animal.jumpTime = 0;
        // Entries by collision squat first and start in AnimalJumpState.Start; other entries go
        // straight to InAir.
        if (_animal.bedData.enterOnCollision)
        {
            _animal.jumpState = AnimalJumpState.Start;
            _animal.trackEntry = _animal.animController.PlayAnimation(_animal.animList.Squat, false, Direction.Neutral);
        }

        _animal.animalBedState = equipLoad ? AnimalBedState.Equipped : AnimalBedState.Equipping;
    }

    /// <summary>
    /// When the seat's timer reports done, hides it and starts the jump out.
    /// </summary>
    private void UpdateEquiped(AnimalBehaviour _animal)
    {
        if (timers[_animal.bedSeat].IsDone())
        {
            timers[_animal.bedSeat].Hide();
            BeginRemove(_animal);
        }
    }

    private void BeginRemove(AnimalBehaviour _animal)
    {
        _animal.jumpTime = 0;
        startPos[_animal] = _animal.transform.position;
        // The cooldown starts here and again in FinalizeRemove, so OnTriggerEnter cannot reseat
        // the animal during the jump out.
        _animal.coolDownTimer.StartTimer(gameObject, 60);
        _animal.trackEntry = _animal.animController.PlayAnimation(_animal.animList.Squat, false, Direction.Neutral);
        _animal.animController.PlayAnimation(_animal.animList.Neutral, false, Direction.Neutral);
        _animal.jumpState = AnimalJumpState.Start;
        _animal.animalBedState = AnimalBedState.Removing;
        // Stops the oldest sleep loop in the list, which is not tied to this particular animal.
        if (sleepingSources.Count > 0)
        {
            SoundController.instance.StopLoopSound(sleepingSources[0]);
            sleepingSources.RemoveAt(0);
        }
    }

    private void FinalizeEquip(AnimalBehaviour _animal)
    {
        // Saves the seat so Start can restore it after a restart.
        _animal.Sleep();

        PlayerPrefs.SetInt("BedSeat" + _animal.bedSeat + "Self" + bedType, _animal.bedData.enterOnCollision ? 1 : 0);
        PlayerPrefs.SetInt("BedSeat" + _animal.bedSeat + "Active" + bedType, 1);
        PlayerPrefs.SetInt("BedSeat" + _animal.bedSeat + "Animal" + bedType, _animal.animalData.id);

        if (_animal.bedData.showTimer)
        {
            // Sleep length in seconds is the square of the animal count, rounded down to a
            // multiple of 10, plus 10. For example, 7 animals give 49, then 40 + 10 = 50; 10
            // animals give 110; no animals give 10.
            int sleepingTime = World.instance.animals.Count * World.instance.animals.Count;
            sleepingTime = sleepingTime - sleepingTime % 10 + 10;
            if (sleepingTime < 10)
            {
                sleepingTime = 10;
            }

            timers[_animal.bedSeat].Show();

            PlayerDataManager.Instance.SetBedSeatStartTime(_animal.bedSeat, bedType, DateTime.Now);

            timers[_animal.bedSeat].SetTime(DateTime.Now.AddSeconds(sleepingTime), DateTime.Now);
            // The target time is saved as text and read back with GetDateTimeSetting in Start.
            PlayerPrefs.SetString("BedSeat" + _animal.bedSeat + bedType, timers[_animal.bedSeat].targetTime.ToString(CultureInfo.InvariantCulture));
        }

        TryEnableHoverFeedback();

        sleepingSources.Add(SoundController.instance.PlayLoopSound(Sounds.AnimalSleeping, true, _animal.transform.position.x));
    }

    /// <summary>
    /// Returns the animal to walking in the world. It undoes BeginEquip's physics, parenting and
    /// speed changes, clears the saved Active flag and frees the seat.
    /// </summary>
    private void FinalizeRemove(AnimalBehaviour _animal)
    {
        _animal.jumpTime = 0;

        _animal.animList.TrackMovement.setTimeScale(1);

        _animal.coolDownTimer.StartTimer(gameObject, 60);
        _animal.SetState(AnimalState.Walking);

        _animal.sphereCollider.isTrigger = false;
        _animal.rb.isKinematic = false;

        _animal.transform.SetParent(World.instance.gameParent, true);
        _animal.animalBedState = AnimalBedState.Empty;
        timers[_animal.bedSeat].Hide();
        PlayerPrefs.SetInt("BedSeat" + _animal.bedSeat + "Active" + bedType, 0);

        animals[_animal.bedSeat] = null;
        _animal.CreateTrash(false, true);

        TryEnableHoverFeedback();
    }

    /// <summary>
    /// Moves the animal one frame along a parabola of height jumpHeight and returns true once
    /// jumpTime reaches 1.
    /// </summary>
    public bool AnimateFromTo(AnimalBehaviour _animal, Vector3 _startPos, Vector3 _endPos, float rotation = 0)
    {
        // jumpTime is 0 on the first frame of a jump, so the jump sound plays once at the start.
        if (_animal.jumpTime <= 0)
        {
            SoundController.instance.PlaySound(Sounds.AnimalJump, 2, true, transform.position.x);
        }

        // At 1.5 per second, a jump lasts about 0.67 seconds.
        _animal.jumpTime += Time.deltaTime * 1.5f;
        _animal.transform.position = World.Parabola(_startPos, _endPos, jumpHeight, _animal.jumpTime);
        // Eases the z rotation toward rotation. smoothAngleVelocity is one field shared by all
        // seats of this bed.
        _animal.transform.eulerAngles = new Vector3(0, 0, Mathf.SmoothDampAngle(_animal.transform.eulerAngles.z, rotation, ref smoothAngleVelocity, smoothTime));

        if (_animal.jumpTime >= 1)
        {
            SoundController.instance.PlaySound(Sounds.AnimalDropOnBed, 1, true, transform.position.x);
        }

        return _animal.jumpTime >= 1;
    }

    public bool IsSeatEmpty(int seat)
    {
        return animals[seat] == null;
    }

    Vector3 smoothVelocity;
    float smoothAngleVelocity;

    /// <summary>
    /// Hovering is allowed only while every seat is empty; a single occupied seat turns it off.
    /// </summary>
    private void TryEnableHoverFeedback()
    {
        bool anyFree = true;
        for (int i = 0; i < timers.Length; i++)
        {
            if (!IsSeatEmpty(i))
            {
                anyFree = false;
                break;
            }
        }

        hoverFeedback.canHover = anyFree;
    }

    readonly Dictionary<AnimalBehaviour, Vector3> startPos = new Dictionary<AnimalBehaviour, Vector3>();
    bool beginEquip;
    /// <summary>
    /// Advances each seated animal by its bed state. Equipping jumps from startPos to the seat, and
    /// Removing jumps from the seat back to the animal's beginPos.
    /// </summary>
    private void Update()
    {
        foreach (AnimalBehaviour _animal in animals)
        {
            if (_animal == null)
            {
                continue;
            }

            switch (_animal.animalBedState)
            {
                case AnimalBedState.Equipping:
                    PerformJump(_animal, startPos[_animal], animalPositions[_animal.bedSeat].position, AnimalBedState.Equipped);
                    continue;
                case AnimalBedState.Equipped:
                    UpdateEquiped(_animal);
                    continue;
                case AnimalBedState.Removing:
                    PerformJump(_animal, animalPositions[_animal.bedSeat].position, _animal.beginPos, AnimalBedState.Removed);
                    continue;
            }
        }
    }

    /// <summary>
    /// Touches on the bed do nothing.
    /// </summary>
    public void OnTouch(TouchInfo _touch)
    {

    }
}
