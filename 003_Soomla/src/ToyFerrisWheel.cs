/*
 * Spins a Ferris wheel from swipes and keeps a minimum idle speed. Update turns each touch
 * movement into signed momentum in dragDistance, and LateUpdate turns that momentum into rotation
 * and decays it. The seat count and the speed thresholds control seat ride timers, a latched
 * max-speed flag, and a looping ride sound that plays while every seat is occupied.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToyFerrisWheel : MonoBehaviour, ITouchable 
{
    #region Fields
    [SerializeField]
    private Transform transformToRotate;

    [SerializeField]
    private List<FerrisWheelSeatBase> seats;

    [SerializeField]
    private float swipingSpeed = 0.1f;

    [SerializeField]
    private float damping = 2;

    [SerializeField]
    private float minDefaultSpeed = 1;
    [SerializeField]
    private float minFullySeatedSpeed = 10;

    private Vector2 firstPos = Vector2.zero;
    private Vector2 secondPos = Vector2.zero;
    /// <summary>
    /// Signed spin momentum: swipes add to it, LateUpdate turns it into degrees and decays it, and
    /// its absolute value is compared with the speed thresholds.
    /// </summary>
    private float dragDistance;
    private TouchInfo touch;
    private Vector3 rotationScreenPoint;
    private Camera cam;
    private int seated;
    private float resetTimer;

    private AudioSource audioSource;
    #endregion

    #region Properties

    public float CurrentSpeed
    {
        get { return Mathf.Abs(dragDistance); }
    }

    public float MinFullySeatedSpeed
    {
        get { return minFullySeatedSpeed; }
    }

    public bool MaxSpeedWasPassed { get; private set; }
    #endregion

    private void Awake()
    {
        cam = Camera.main;
    }


    #region Methods

    /// <summary>
    /// The loop sound and lower music start only when this seat fills the last empty place.
    /// </summary>
    public void SeatEquipped(FerrisWheelSeatBase seat)
    {
        DetermineSeatedCount();
        if(seated == seats.Count)
        {
            audioSource = SoundController.instance.PlayLoopSound(Sounds.ToyCarousel, true, transform.position.x, 1);
            MusicController.instance.mainMusic.DecreaseBeachMusicVolume();
        }
    }

    /// <summary>
    /// Stops the ride sound and restores the music as soon as any seat is empty. The null check
    /// keeps the sound from being stopped twice.
    /// </summary>
    public void SeatUnequipped(FerrisWheelSeatBase seat)
    {
        DetermineSeatedCount();
        if (seated != seats.Count)
        {
            if(audioSource != null)
            {
                SoundController.instance.StopLoopSound(audioSource);
                audioSource = null;
            }
            MusicController.instance.mainMusic.ResetBeachMusicVolume();
        }
    }

    private void Update()
    {
        // The seat count is refreshed first, because the timer and max-speed checks below depend
        // on it.
        DetermineSeatedCount();
        ResetEquippedTimers();
        ResolveMaxSpeedState();

        if (touch != null)
        {
            if (touch.touch.phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
            {
                touch = null;
            }
            else
            {
                secondPos = touch.screenPos;

                float x = firstPos.x - secondPos.x;
                float y = firstPos.y - secondPos.y;

                rotationScreenPoint = cam.WorldToScreenPoint(transformToRotate.position);

                // The signs make circular drags add up the same way. Dragging 10 px down on the
                // right of the centre and dragging 10 px up on its left both add -10, which is a
                // negative z rotation.
                if (firstPos.x >= rotationScreenPoint.x)
                {
                    y *= -1;
                }

                if (firstPos.y < rotationScreenPoint.y)
                {
                    x *= -1;
                }

                dragDistance += x + y;

                firstPos = secondPos;
            }
        }
    }

    private void LateUpdate()
    {
        ResolveDefaultSpeed();

        if (dragDistance != 0)
        {
            // Example: dragDistance 100, swipingSpeed 0.1 and a 0.02 s frame give 0.2 degrees.
            // With damping 2, momentum drops by 0.4 to 99.6, so it decays smoothly over time.
            float degrees = dragDistance * swipingSpeed * Time.deltaTime;

            while (degrees >= 360)
            {
                degrees -= 360;
            }

            while (degrees <= -360)
            {
                degrees += 360;
            }
            transformToRotate.Rotate(new Vector3(0, 0, degrees), Space.Self);

            dragDistance -= degrees * damping;
            if (Mathf.Abs(dragDistance) <= degrees * damping)
                dragDistance = 0;
        }
    }

    /// <summary>
    /// At 20 above minFullySeatedSpeed, for example 30 with the default, every seat's timer is held
    /// at 0. Between the two speeds, once max speed has been passed, each timer is set to within
    /// 0.5 of timeInToy, which staggers the seats.
    /// </summary>
    private void ResetEquippedTimers()
    {
        if (Mathf.Abs(dragDistance) >= minFullySeatedSpeed + 20)
        {
            for (int i = 0; i < seats.Count; i++)
            {
                seats[i].equipedTimer = 0;
            } 
        }
        else if (Mathf.Abs(dragDistance) >= minFullySeatedSpeed && MaxSpeedWasPassed)
        {
            for (int i = 0; i < seats.Count; i++)
            {
                seats[i].equipedTimer = seats[i].timeInToy - UnityEngine.Random.Range(0,0.5f);
            }
        }
    }

    /// <summary>
    /// MaxSpeedWasPassed latches when speed reaches the top threshold. It clears only after the
    /// wheel has had no animals for 2 seconds in a row, and any seated animal restarts that count.
    /// </summary>
    private void ResolveMaxSpeedState()
    {
        if (Mathf.Abs(dragDistance) >= minFullySeatedSpeed + 20)
        {
            MaxSpeedWasPassed = true;
        }

        if (MaxSpeedWasPassed && seated == 0)
        {
            if (resetTimer < 2)
            {
                resetTimer += Time.deltaTime;
            }
            else
            {
                MaxSpeedWasPassed = false;
                resetTimer = 0;
            }
        }
        else
        {
            resetTimer = 0;
        }
    }

    public void OnTouch(TouchInfo touch)
    {
        // Setting secondPos to the same point makes the first frame's delta zero, so the wheel
        // does not jump.
        this.touch = touch;
        firstPos = touch.screenPos;
        secondPos = firstPos;
    }

    private void DetermineSeatedCount()
    {
        this.seated = 0;

        // With no seats the count stays 0, which equals seats.Count, so the wheel is treated as
        // fully seated.
        if (this.seats.Count == 0) return;

        for (int i = 0; i < this.seats.Count; ++i)
        {
            if (this.seats[i].HasAnimal) seated++;
        }
    }

    /// <summary>
    /// Adds a little speed each frame until the signed momentum reaches the floor. The floor is
    /// minDefaultSpeed while any seat is empty and minFullySeatedSpeed when all seats are full.
    /// </summary>
    private void ResolveDefaultSpeed()
    {
        if (seated != seats.Count)
        {
            if (dragDistance < minDefaultSpeed)
            {
                dragDistance += minDefaultSpeed * Time.deltaTime;
            }
        }
        else
        {
            if (dragDistance < minFullySeatedSpeed)
            {
                dragDistance += minFullySeatedSpeed * Time.deltaTime;
            }
        }
    }
    #endregion
}
