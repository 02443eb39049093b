/*
 * Treadmill toy whose speed the player raises by tapping while an animal runs on it. An auto equip
 * only seats the animal on the idle treadmill. The first touch, or a forced equip, starts the run
 * animations and loop sound, and a touch also switches the ride to EquipType.Force. Each touch
 * goes through IncreaseSpeed, which steps up the treadmill and animal speeds for clicks one to
 * four, reaching max speed with smoke on the fourth. The next click flings the animal off with a
 * physics impulse. Without touches the stay ends after timeInToy: auto equips leave at once,
 * forced ones only when a run cycle completes.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System;
using World3D = World;

public class ToyTreadmill : ToyBase{
    
    private AnimationListTreadmill animList;
    /// <summary>
    /// Set on the fourth click; the next IncreaseSpeed throws the animal off instead of speeding
    /// up.
    /// </summary>
    private bool isMaxSpeed;
    /// <summary>
    /// Gate checked by BeginRemove. It is set by EquipedUpdate for auto equips, or by the animation
    /// Complete handler once the stay time is up.
    /// </summary>
    private bool canRemove;
    /// <summary>
    /// Ensures the Complete handler is attached to the animation state only once across rides.
    /// </summary>
    private bool completeHooked;
    public int clickLimit = 4;
    public ParticleSystem smoke;
    private ParticleSystem smokeObj;

		AudioSource treadmillIdle;
    AudioSource preLoop;

    public override void Awake(){
        base.Awake();
        clickCounter = 0;
        isMaxSpeed = false;
    }
    
    public override void Start(){
        base.Start();

        animList = (AnimationListTreadmill) GetComponent(typeof(AnimationListTreadmill));
        animList.skeleton.Initialize(false);

        animController = animList.Init ();

        StopToyAnimation();
    }
    
    public override void BeginEquip(GameObject obj) {
        
        base.BeginEquip(obj);
        
        //start idle vol based on equip type
        if (equipType == EquipType.Force)
			preLoop = 	SoundController.instance.PlaySound(Sounds.TreadmillPreLoop, 1.0f, true, transform.position.x, 0.0f);
    }

    public override void EndEquip(){

        base.EndEquip();
        if (equipType == EquipType.Force)
        {
				clickCounter = 0;
				isMaxSpeed = false;

				BeginToyAnimation();
				BeginAnimalAnimation();
                // A forced equip counts as the first click.
                IncreaseSpeed();
        }

        // Each ride begins unable to leave until the timer or the animation allows it.
        canRemove = false;
    }

    public override void EndRemove(){
        base.EndRemove();
        StopToyAnimation();
    }

    public override void BeginToyAnimation()
    {
        animController.PlayAnimation(animList.RunNormal, true, Direction.Neutral);
		animList.TrackMovement.setTimeScale(1.0f);

        if(preLoop != null){
            preLoop.Stop();
        }
        
        treadmillIdle = SoundController.instance.PlayLoopSound(Sounds.TreadmillRun, true, transform.position.x, 1.0f);
    }

    private void BeginAnimalAnimation()
    {
        animal.animController.PlayAnimation(animal.animList.WalkLeft, true, Direction.Right);
        animController.PlayAnimation(animList.RunNormal, true, Direction.Neutral);

        if (!completeHooked)
        {
            completeHooked = true;
            // The handler checks the timer at each completed animation cycle, so a forced ride
            // that has run out of time ends at a cycle boundary.
            animController.skeletonAnimation.AnimationState.Complete += delegate
            {
                if(equipedTimer >= timeInToy){
                    canRemove = true;
                }
            };
        }
		animList.TrackMovement.setTimeScale(1.0f);
    }

    public override void StopToyAnimation()
    {
        animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
    }

    private void RemoveWithForce()
    {
        
        hoverFeedback.canHover = true;
        hoverFeedback.GetComponent<Collider2D>().enabled = true;

        animalGameObject.GetComponent<AnimalBehaviour>().enabled = true;
        // Reparenting with the world position kept lets the animal fly off from where it stands.
        animalGameObject.transform.SetParent(World.instance.gameParent, true);
        animalGameObject.GetComponent<SphereCollider>().enabled = true;

        animal.rb.isKinematic = false;
        animal.rb.useGravity = true;
        animal.rb.freezeRotation = true;
        
        // After the scaling by 6 below, the impulse is (-9, 6.6, -2.4).
        Vector3 force = new Vector3(-1.5f, 1.1f, -0.4f);

        animal.rb.AddForce(force * 6.0f, ForceMode.Impulse);
        // Collision with the treadmill is ignored during the throw and restored in the delayed
        // action.
        Physics.IgnoreCollision(animal.sphereCollider, toyCollider);
        // The state is set straight to Removed, bypassing BeginRemove and its canRemove gate.
        state = ToyState.Removed;

        animal.animList.TrackMovement.setTimeScale(1.0f);
        StopToyAnimation();
        animal.animController.PlayAnimation(animal.animList.EyesClose, false, Direction.Neutral);
        animal.animController.PlayAnimation(animal.animList.InTheAir, true, Direction.Neutral);
        
        clickCounter = 0;
        isMaxSpeed = false;

        if (smokeObj != null){
            smokeObj.Stop();
            smokeObj.GetComponent<DestroyTimer>().DestroyIn(1f);
        }

        SoundController.instance.PlaySound(Sounds.TreadmillBreakdown, 1f, true, transform.position.x, 0.0f);
        SoundController.instance.StopLoopSound(Sounds.TreadmillRun);

		// A local copy is captured because the fields are cleared below, before the delayed action
		// runs 0.6 seconds later.
		AnimalBehaviour flung = animal;
		flung.coolDownTimer.StartTimer(gameObject, coolDownTime);
		StartCoroutine(DelayAction(0.6f, () => {
			flung.ResetTrack(flung.animList.TrackEmotion);
			flung.DisableRotation();
			flung.transform.rotation = Quaternion.identity;
			flung.SetState(AnimalState.Dizzy);
			Physics.IgnoreCollision(flung.sphereCollider, toyCollider, false);
		}));
		animalGameObject = null;
		animal = null;
    }

		IEnumerator DelayAction(float timer, Action action){
			yield return new WaitForSeconds (timer);
			action?.Invoke ();
		}

    public override void BeginRemove()
    {
        // EquipedUpdate calls this every frame once time is up, so removal begins on the first
        // frame canRemove is true.
        if (!canRemove)
            return;

        SoundController.instance.StopLoopSound(Sounds.TreadmillRun);
        base.BeginRemove();

        if (smokeObj != null)
        {
            smokeObj.Stop();
            smokeObj.GetComponent<DestroyTimer>().DestroyIn(1f);
        }

        animal.animList.TrackMovement.setTimeScale(1.0f);

        StopToyAnimation();
        clickCounter = 0;
        equipedTimer = 0.0f;
    }

    public override void EquipedUpdate()
    {
        equipedTimer += Time.deltaTime;

        if(equipedTimer >= timeInToy){
            if(equipType == EquipType.Auto){
                canRemove = true;
            }
            BeginRemove();
        }
    }

    private void IncreaseSpeed()
    {
        clickCounter++;

		if(animList != null && animList.TrackMovement != null){
			// The offset grows with clicks: with clickLimit at 4, each click adds 0.3. The second
			// click therefore sets both treadmill and animal to 1.5 + 0.6 = 2.1.
			float offset = ((1.2f / clickLimit) * clickCounter);
			// Every click restarts the stay timer, so steady tapping keeps the animal on.
			equipedTimer = 0.0f;
			
			// isMaxSpeed reflects the previous click, so the fling happens on the click after case
			// 4, which is the fifth.
			if(isMaxSpeed){
				RemoveWithForce();
			}else{
				switch (clickCounter)
					{
					case 1:
						animal.animList.TrackMovement.setTimeScale(1.5f);
						break;

					case 2:
						animList.TrackMovement.setTimeScale(1.5f + offset);
                        animal.animList.TrackMovement.setTimeScale(1.5f + offset);
						animal.animController.PlayAnimation(animal.animList.ToungeOut, true, Direction.Right);

						break;

					case 3:
						animList.TrackMovement.setTimeScale(2.0f);
						animController.AddToPlaySequence(animList.RunCrazy, true, 0, Direction.Neutral);
						animal.animList.TrackMovement.setTimeScale(1.0f);
						animal.animController.PlayAnimation(animal.animList.GalopRun, true, Direction.Right);
						break;

					case 4:
						animal.animController.PlayAnimation(animal.animList.GalopRun, true, Direction.Right).TimeScale = 1.5f;
						animal.animController.PlayAnimation(animal.animList.TongueEyes, true, Direction.Neutral);
						isMaxSpeed = true;

						// Smoke is parented to the treadmill and placed at z 1, 0.35 above its
						// spawn point. It is stopped and destroyed one second after the ride ends.
						smokeObj = GameObject.Instantiate(smoke, this.gameObject.transform);
						Vector3 pos = smokeObj.transform.position;
						pos.z = 1;
						pos.y += 0.35f;
						smokeObj.transform.position = pos;
						break;
					}
				}
			}
    }

    public override void OnTouch(TouchInfo _touch){
        base.OnTouch(_touch);

        if(state == ToyState.Equipped){
            // An auto-equipped animal sits idle, so the first touch starts the run and converts
            // the ride to forced before counting as a click.
            if(equipType == EquipType.Auto){
                
                clickCounter = 0;
                isMaxSpeed = false;
                BeginToyAnimation();
                BeginAnimalAnimation();
                equipedTimer = 0.0f;

                equipType = EquipType.Force;
			}

			// Pitch uses the count before this click is added, so at three clicks the sounds play
			// at 1.3.
			float pitchOffset = clickCounter / 10.0f;

            SoundController.instance.PlaySoundCustomPitch(Sounds.TreadmillTurnOn, 1.0f + pitchOffset);

			if (treadmillIdle != null) {
				treadmillIdle.pitch = 1.0f + pitchOffset;
			}

            IncreaseSpeed();
        }
    }
}
