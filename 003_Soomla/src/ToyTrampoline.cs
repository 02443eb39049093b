/*
 * Trampoline that keeps an equipped animal hopping in place on the snap point, then starts removal
 * once the hop count reaches jumpCount. EquipedUpdate advances each hop through AnimateJump and
 * calls StartJump on landing. StartJump plays the sounds and the squat and in-air clips, and
 * applies any trick queued by a touch. A trick adds bonusJumpHeight to the hop, spins the animal
 * by the angle paired with it in bonusPairs, and resets the hop count, so touches lengthen the
 * stay. While equipped, the animal's pivot is raised 0.6 and its collisions with the toy collider
 * are ignored.
 */
using UnityEngine;

using System.Collections.Generic;

using World3D = World;

public class ToyTrampoline : ToyBase{

    public  int jumpCount = 5;
    
    public 	float trampolineJumpSpeed 	= 1.5f;
    public 	float trampolineJumpHeight = 1.5f;
    /// <summary>
    /// Height for the current hop: trampolineJumpHeight, plus bonusJumpHeight when a trick starts.
    /// </summary>
    private float finalJumpHeight;
    private float bonusJumpHeight = 1.0f;

	
    /// <summary>
    /// Spin in degrees for the current trick, taken from bonusPairs. currentRotation is the angle
    /// the spin starts from.
    /// </summary>
    private float bonusRotation;

    private float currentRotation;
    /// <summary>
    /// Hop progress from 0 to 1. With trampolineJumpSpeed at 1.5, a hop takes about 0.67 seconds.
    /// </summary>
    private float jumpAnimPhase;
    private int jumpCounter;

    public AnimationClip trampolineAnimation;


    private BonusAction bonusAction;
    private bool rotate;

    public List<KeyValuePair<BonusAction, int>> bonusPairs;

    /// <summary>
    /// Records the last trick so a 180-degree turn can be followed by a second one.
    /// </summary>
    private BonusAction prevBonusAction;

    public override void Awake() 
    {
        base.Awake();

        bonusPairs = new List<KeyValuePair<BonusAction, int>>
        {
            new KeyValuePair<BonusAction, int>(BonusAction.Rotate180, 180),
            new KeyValuePair<BonusAction, int>(BonusAction.Rotate360, 360),
            new KeyValuePair<BonusAction, int>(BonusAction.RotateNegative360, -360),
            new KeyValuePair<BonusAction, int>(BonusAction.Rotate720, 720),
        };

        bonusAction = BonusAction.None;
    }

    public bool AnimateJump(Vector3 _startPos, Vector3 _endPos)
    {
        jumpAnimPhase += Time.deltaTime * trampolineJumpSpeed;
        animalGameObject.transform.position = World.Parabola(_startPos, _endPos, finalJumpHeight, jumpAnimPhase) + Vector3.up * 0.6f;
        
        if(rotate){
            Quaternion rot = Quaternion.Euler(new Vector3(0, 0, (jumpAnimPhase * bonusRotation) + currentRotation));
            // The Slerp fraction is twice the phase, so it reaches 1 halfway through the hop. From
            // then on the animal follows the target angle exactly.
            animal.transform.rotation = Quaternion.Slerp(animal.transform.rotation, rot, (jumpAnimPhase * 2.0f));
        }
        
        if (jumpAnimPhase >= 1.0f)
        {
            // Snapping to the end point removes any overshoot from the last step.
            animalGameObject.transform.position = _endPos + Vector3.up * 0.6f;
            return true;
        }

        return false;
    }

    public override void EndEquip()
    {
        base.EndEquip();

        // Collisions between the animal's sphere collider and the toy are ignored for the whole
        // stay and restored in EndRemove.
        Physics.IgnoreCollision(animal.sphereCollider, toyCollider, true);
        
        animalGameObject.GetComponent<SphereCollider>().enabled = true;

        animal.animList.TrackMovement.setTimeScale(2f);
        animal.animList.TrackEmotion.setTimeScale(2f);

        animal.transform.position += transform.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.up * -0.6f;
        
        StartJump();
    }
    
    private void StartJump()
    {
		SoundController.instance.PlaySound(Sounds.TrampolineHit, 1f, true, transform.position.x, 0.0f);

        finalJumpHeight = trampolineJumpHeight;

        rotate = false;
        currentRotation = 0;

        // A 180 turn leaves the animal upside down, so the next hop forces another 180 that spins
        // from -180 to 0 and lands it upright. prevBonusAction is then cleared, so this happens
        // only once.
        if(prevBonusAction == BonusAction.Rotate180){
            currentRotation = -180.0f;
            bonusAction = BonusAction.Rotate180;
        }

        // bonusRotation keeps its old value when no pair matches.
        foreach (var pair in bonusPairs)
        {
            if(bonusAction == pair.Key){
                bonusRotation = pair.Value;
            }
        }

        if(bonusAction != BonusAction.None){
            SoundController.instance.PlaySound(Sounds.AnimalYaaYY, 1f, true, animal.transform.position.x, 0.0f);
            
            if(prevBonusAction == BonusAction.Rotate180){
                prevBonusAction = BonusAction.None;
            }else{
                prevBonusAction = bonusAction;
            }

			animal.EnableRotation();
            finalJumpHeight += bonusJumpHeight;
            bonusAction = BonusAction.None;

            rotate = true;

            // Resetting the count on a trick gives the animal a fresh run of hops before removal.
            jumpCounter = 0;
        }

        if (animator != null && trampolineAnimation != null)
        {
            animator.Play(trampolineAnimation.name);
        }

        animal.animController.PlayAnimation(animal.animList.Squat, false, Direction.Neutral);
        animal.animController.AddToPlaySequence(animal.animList.InTheAir, true, 0.0f, Direction.Neutral);
        
        // The counter rises once per hop, after this check.
        if(jumpCounter >= jumpCount){
            BeginRemove();
            jumpCounter = 0;
        }

        jumpCounter++;
    }

    public override void BeginRemove()
    {
        base.BeginRemove();

        jumpAnimPhase = 0.0f;

        animal.transform.position -= transform.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.zero;

		animal.DisableRotation();
    }
    
    public override void EndRemove()
    {
		Physics.IgnoreCollision(animal.sphereCollider, toyCollider, false);
        base.EndRemove();
    }

    public override void EquipedUpdate()
    {
        if (AnimateJump(toySnapPosition.transform.position, toySnapPosition.transform.position))
        {
            jumpAnimPhase = 0.0f;
            StartJump();

            // After a trick the rotation is left as it ended, so a first 180 stays upside down
            // until the corrective hop.
            if(!rotate)
                animalGameObject.transform.rotation = Quaternion.identity;
        }
    }
    
    public override void OnTouch(TouchInfo _touch){
        base.OnTouch(_touch);
        
        // Integer Random.Range gives 0 to 3, which is cast to BonusAction and consumed by the next
        // StartJump.
        bonusAction = (BonusAction)Random.Range(0, 4);
    }
}
