/*
 * Skateboard toy that keeps an animal riding until a counted number of animation cycles finishes.
 * A ToyAnimationEventSkate on the spine object counts the cycles. Update stops the board animation
 * after one cycle for automatic equips, or after five once a touch switches the equip to Force.
 * EquipedUpdate starts removal when the event flags a completed cycle. Touches also pick a random
 * trick number for the animator. While equipped, the animal is pinned 0.6 above the snap point
 * along the board's up axis.
 */
using UnityEngine;

public class ToySkate : ToyBase {
    
		private ToyAnimationEventSkate animationEvent;
    [HideInInspector]
    public AnimationListSkate animList;

    public Transform skateboard;

    public AnimationClip defaultIdle;
    public AnimationClip[] tricks;
    public int currentTrick;

    /// <summary>
    /// Cycle limits, compared against animationEvent.cyclesCompleted in Update.
    /// </summary>
    int maxCyclesForced = 5;
    int maxCyclesAuto = 1;

    public override void Awake(){
        base.Awake();
				animationEvent = spineObject.GetComponent<ToyAnimationEventSkate> ();
    }

    public override void Start(){
        base.Start();
        
        animList = (AnimationListSkate) GetComponent(typeof(AnimationListSkate));
        animList.skeleton.Initialize(false);
        
        animController = animList.Init ();
        animController.PlayAnimation(animList.Idle, false, Direction.Left);
    }

		void OnEnable(){
			// Re-enabling the object mid-ride restarts the board and ride animations.
			if (state == ToyState.Equipped) {
				BeginToyAnimation ();
			}
		}

    public override void BeginEquip(GameObject obj){

        if(animationEvent != null){
            // Clearing the cycle counts before the base equip stops counts from an earlier ride
            // from ending this one early.
            animationEvent.Reset();
        }

    	base.BeginEquip (obj);
    }

    public override void BeginToyAnimation()
    {
        if(animator != null){
            animator.Play("skate_begin");
        }

        animController.PlayAnimation(animList.RideLeft, false, Direction.Left);
    }

    public override void StopToyAnimation(){
        if (animator != null)
        {
            animator.Play("skate_end");
        }

        animController.PlayAnimation(animList.Idle, false, Direction.Left);
    }

    public override void OnTouch(TouchInfo _touch){
        base.OnTouch(_touch);

        if(state == ToyState.Equipped){
            equipType = EquipType.Force;
        }

        // Integer Random.Range excludes the upper bound, so this yields 1 to tricks.Length - 1 and
        // never index 0. With three clips the result is 1 or 2.
        currentTrick = Random.Range(1, tricks.Length);
        animator.SetInteger("trickNum", currentTrick);
        // Resetting the count gives the chosen trick the full cycle allowance again.
        animationEvent.cyclesCompleted = 0;
    }

    public override void EndEquip()
    {
        base.EndEquip();
        RaiseAnimalPivot();
        BeginToyAnimation();
        BeginAnimalAnimation();
    }

    public void BeginAnimalAnimation()
    {
        animal.animController.PlayAnimation(animal.animList.ToungeOut, true, Direction.Neutral);
    }

    void RaiseAnimalPivot(){
        // Moves the root up along the toy's up axis and the first child down by the same amount.
        // The animal looks unmoved but pivots from a higher point; LowerAnimalPivot reverses both.
        animal.transform.position += transform.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.up * -0.6f;
    }

    void LowerAnimalPivot(){
        animal.transform.position -= transform.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.zero;
    }

    void IsAnimCycleCompleted(int _maxCycles){
        if (animationEvent != null)
        {
            if (animationEvent.cyclesCompleted >= _maxCycles)
            {
                // Clearing the count means the stop runs once per reached limit.
                animationEvent.cyclesCompleted = 0;
                StopToyAnimation();
            }
        }
    }

    public override void BeginRemove()
    {
        LowerAnimalPivot();
        base.BeginRemove();
        StopToyAnimation();

        if(animationEvent != null){
            animationEvent.Reset();
        }
    }
    
    public override void Update()
    {
        base.Update();

        switch (equipType)
        {
            case EquipType.Auto:
                IsAnimCycleCompleted(maxCyclesAuto);
                break;
            case EquipType.Force:
                IsAnimCycleCompleted(maxCyclesForced);
                break;
        }
    }

		public override void EquipedUpdate(){
            // Written every frame, which overrides any other movement of the animal while it
            // rides.
            animalGameObject.transform.position = toySnapPosition.transform.position + skateboard.up * 0.6f;
            animalGameObject.transform.rotation = toySnapPosition.transform.rotation;

			if (animationEvent.isCycleCompleted) {
				// The flag is cleared after use, so removal starts once per completed cycle.
				BeginRemove ();
				animationEvent.isCycleCompleted = false;
			}
		}
}
