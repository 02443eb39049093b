/*
 * Runs a two-seat seesaw. Once both seats hold animals, FixedUpdate tilts the pivot back and forth
 * between plus and minus rotationLimit. Each time a limit is hit, the animal on the seat chosen by
 * side does a one-second hop, spinning by a queued trick angle if there is one. Then side flips
 * and tilting resumes. OnTouch is reached from either seat: it lets a touch hover over the nearest
 * free seat or, when no seat is free, queues a random trick for the next hop. Animal positions and
 * rotations are rewritten on every physics step.
 */
using System.Linq;

using UnityEngine;

public class ToySeesaw : MonoBehaviour, ITouchable {
    public Transform pivotTransform;

    /// <summary>
    /// Sign of the tilt direction, +1 or -1. It also picks the hopping seat: index 1 when positive,
    /// 0 otherwise.
    /// </summary>
    public int side = 1;
    public float rotationLimit = 15.0f;
    public float speedMultiplier = 2.0f;
    public float jumpVelocity = 5.0f;

    /// <summary>
    /// Current pivot angle in degrees around z.
    /// </summary>
    private float rot;
    
    private int jumps;
    private float gravity = -9.81f;
    public float jumpHeight = 2.0f;
    private float midairY;
    private bool midair;
    private float jumpTimer = 0.0f;

    public float noInteractionTimer;

    public ToySeesawBase[] seats;

    public float[] trickRotations;
    private float trickRotation;
    private float queuedTrickRotation;
    private float animalRotation;

    // Use this for initialization
    void Start () {
        // Starting at the negative limit means the first sweep runs toward the positive side while
        // side is 1.
        rot = -rotationLimit;
        pivotTransform.eulerAngles = new Vector3(0, 0, rot);
    }

    public void OnTouch(TouchInfo touch)
    {
        // start w/ reseting random timers
        for(int i = 0; i < 2; i++){
            if(seats[i].state == ToyState.Equipped){
                seats[i].equipedTimer = Random.Range(0.0f, 1.0f);
            }
        }

        // Picks the unoccupied seat nearest to where the touch started. The result is null when
        // every seat is occupied.
        ToySeesawBase seat = seats
            .Where(s => s.state != ToyState.Equipped)
            .OrderBy(s => Vector3.Distance(s.transform.position, touch.startPos))
            .FirstOrDefault();
        
        if(seat != null){
            seat.hoverFeedback.hoverTouch = touch;
            seat.hoverFeedback.hovering = true;
            seat.hoverFeedback.hoveringTouch = true;
        }else{
            // With both seats full, the touch picks a trick angle instead. The angle is used and
            // cleared when the next hop starts.
            queuedTrickRotation = trickRotations[Random.Range(0, trickRotations.Length)];
        }
    }

    public void FixedUpdate() 
    {
        bool allEquipped = true;
        for (int i = 0; i < 2; i++)
        {
            if (seats[i].state != ToyState.Equipped)
            {
                allEquipped = false;
                break;
            }
        }
        // Index of the seat that hops at the next limit. The whole update waits until that seat is
        // occupied.
        int equippedItsId = side > 0 ? 1 : 0;

        // check for item one state to
        // avoid animation errors pre equip
        if (seats[equippedItsId].state != ToyState.Equipped)
        {
            return;
        }

        if (midair)
        {
            jumpTimer += Time.deltaTime;
            // jumpTimer serves as a phase from 0 to 1, so a hop lasts about one second. Zero start
            // and end points make the result a pure vertical offset.
            midairY = World.Parabola(Vector3.zero, Vector3.zero, jumpHeight, jumpTimer).y;

            // The spin grows linearly with the phase, so a 360 trick completes one full turn
            // exactly at landing.
            animalRotation = trickRotation * jumpTimer;

            if (jumpTimer >= 1.0f)
            {
                animalRotation = 0;
                midairY = 0;
                midair = false;
                // Landing flips the direction, so the other seat hops at the opposite limit next
                // time.
                side = -side;

                if (side > 0)
                {
                    seats[equippedItsId].animal.animController.PlayAnimation(seats[equippedItsId].animal.animList.SwingLeft, true, Direction.Right);
                }
                else
                {
                    seats[equippedItsId].animal.animController.PlayAnimation(seats[equippedItsId].animal.animList.SwingLeft, true, Direction.Left);
                }
            }
        }
        else if (allEquipped)
        {
            pivotTransform.eulerAngles = new Vector3(0, 0, rot);
            // The tilt speed is speedMultiplier degrees per second. With a limit of 15 and a
            // multiplier of 2, a sweep from -15 to 15 takes 15 seconds. The pivot receives the
            // angle from before this increment because it is written first.
            rot += Time.deltaTime * speedMultiplier * side;
            if (Mathf.Abs(rot) > rotationLimit)
            {
                // Clamping to the limit on the side being approached keeps rot in range. The pivot
                // holds still during the hop because this branch is skipped while midair.
                rot = rotationLimit * side;
                midairY = 0;
                midair = true;
                jumpTimer = 0.0f;

                trickRotation = queuedTrickRotation;
                queuedTrickRotation = 0;

                SoundController.instance.PlaySound(Sounds.AnimalJump, 2f, true, transform.position.x, 0f);
                SoundController.instance.PlaySound(Sounds.SeesawSwings, 2f, true, transform.position.x, 0f);
            }
        }

        for(int i = 0; i < 2; i++){
            if(seats[i].state == ToyState.Equipped){
                // Both animals sit 0.6 above their seats. Only the hopping one gets the hop height
                // and spin; the other is kept upright.
                seats[i].animal.transform.position = seats[i].transform.position + ((equippedItsId == i) ? Vector3.up * midairY : Vector3.zero) + Vector3.up * 0.6f;
                seats[i].animal.transform.rotation =  equippedItsId == i? Quaternion.Euler(0f, 0f, animalRotation) : Quaternion.identity;
            }
        }
    }
}
