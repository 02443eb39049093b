/*
 * Moves an equipped animal through a tunnel in two halves, with a jump in place at the midpoint.
 * Progress comes from equipedTimer: the first half lerps from the snap point to midPoint, a jump
 * lasting midPointAnimationTimer seconds follows, and then the second half lerps to endSnap.
 * Removal skips any removing animation and at once gives the animal back its walking state,
 * cooldown and physics.
 */
using UnityEngine;

public class ToyTunnel : ToyBase
{
    [SerializeField]
    private Transform endSnap;

    [SerializeField]
    private Transform midPoint;
    bool midpointReached;


    [SerializeField]
    private float midPointAnimationTimer = 1;
    public int jumpCount = 1;

    float midPointAnimTimer;

    public float trampolineJumpSpeed = 1.5f;
    public float trampolineJumpHeight = 1.5f;

    float finalJumpHeight;
    float jumpAnimPhase = 0;

    public override void OnTouch(TouchInfo _touch)
    {
        base.OnTouch(_touch);
    }

    public override void BeginEquip(GameObject obj)
    {
        midpointReached = false;

        base.BeginEquip(obj);
    }

    public override void EndEquip()
    {
        base.EndEquip();
        animal.animController.PlayAnimation(animal.animList.TunnelWalk, true, Direction.Left);
        SoundController.instance.PlaySound(Sounds.ToyTunnel, 1, true, transform.position.x, 1.15f);
    }

    public override void EquipedUpdate()
    {
        base.EquipedUpdate();

        // Movement runs only while an animal is held and the toy is not being removed.
        if(animalGameObject != null && state != ToyState.Removing && state != ToyState.Removed)
        {
            if (midpointReached)
            {
                if(midPointAnimTimer < midPointAnimationTimer)
                {
                    if (midPointAnimTimer == 0)
                    {
                        // Runs on the first midpoint frame. Example: with timeInToy 10 and
                        // midPointAnimationTimer 1, equipedTimer drops from 5 to 4. The
                        // second-half t, (4 - 5) / 5 = -0.2, is clamped by Lerp to 0, which holds
                        // the animal at midPoint while it jumps.
                        equipedTimer -= midPointAnimationTimer;

                        StartJump();
                        jumpAnimPhase = 0;
                    } 
                    midPointAnimTimer += Time.deltaTime;
                    // When the jump time runs out, the animal goes back to walking, and later
                    // frames take the lerp branch.
                    if(midPointAnimTimer >= midPointAnimationTimer)
                    {
                        animal.animController.PlayAnimation(animal.animList.TunnelWalk, true, Direction.Left);
                    }
                    else
                    {
                        AnimateJump(midPoint.position, midPoint.position);
                        
                    }
                }
                else
                {
                    // t runs from 0 at half of timeInToy to 1 at the full timeInToy.
                    animalGameObject.transform.position = Vector3.Lerp(midPoint.position, endSnap.position, ((equipedTimer - timeInToy / 2) / (timeInToy / 2)));
                }
                
            }
            else
            {
                // t reaches 1 at half of timeInToy, the same point at which the check below marks
                // the midpoint as reached.
                animalGameObject.transform.position = Vector3.Lerp(toySnapPosition.position, midPoint.position, equipedTimer / (timeInToy / 2));

                if (equipedTimer / timeInToy >= 0.5f)
                {
                    midpointReached = true;
                    midPointAnimTimer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Does not call the base method. It resets the animal's tracks and goes straight to EndRemove.
    /// </summary>
    public override void BeginRemove()
    {

        animPhase = 0;
        animal.animController.ResetTrack(animal.animList.TrackEmotion);
        animal.animController.ResetTrack(animal.animList.TrackMovement);

        EndRemove();
    }

    public override void Removing()
    {
       
    }

    public override void RemovedUpdate()
    {

    }

    public override void EndRemove()
    {
        hoverFeedback.GetComponent<Collider2D>().enabled = true;
        jump = false;

        state = ToyState.Removed;

        // animalGameObject must still be set here, because it is used without a null check in this
        // method.
        animal = animalGameObject.GetComponent<AnimalBehaviour>();
        animalGameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        if (animal != null)
        {
            animal.SetState(AnimalState.Walking);
            animal.coolDownTimer.StartTimer(gameObject, coolDownTime);
        }

        // Gives the animal back its collider, gravity and non-kinematic physics before the
        // references are cleared.
        animalGameObject.GetComponent<SphereCollider>().enabled = true;
        animalGameObject.GetComponent<Rigidbody>().useGravity = true;
        animalGameObject.GetComponent<Rigidbody>().isKinematic = false;

        animalGameObject = null;
        animal = null;

        if (hoverFeedback != null)
        {
            hoverFeedback.canHover = true;
        }

        SetEmpty();
    }

    void StartJump()
    {
        finalJumpHeight = trampolineJumpHeight;

        animal.animController.PlayAnimation(animal.animList.Squat, false, Direction.Neutral);
        animal.animController.AddToPlaySequence(animal.animList.TunnelJump, true, 0, Direction.Neutral);


    }

    /// <summary>
    /// Phase grows at trampolineJumpSpeed per second. For the first 0.3 the animal stays still
    /// while it squats, then it follows the parabola. At 1.5 per second the parabola starts at 0.2
    /// s, and at 1.3, about 0.87 s, the animal snaps to _endPos and the method returns true.
    /// </summary>
    public bool AnimateJump(Vector3 _startPos, Vector3 _endPos)
    {
        jumpAnimPhase += Time.deltaTime * trampolineJumpSpeed;


        if (jumpAnimPhase >= 0.3f)
            animalGameObject.transform.position = World.Parabola(_startPos, _endPos, finalJumpHeight, jumpAnimPhase - 0.3f);

        if (jumpAnimPhase >= 1.3f)
        {
            animalGameObject.transform.position = _endPos;
            return true;
        }


        return false;
    }
}
