/*
 * Runs a two-pod breeding machine. Animals are snapped into pods, the pair is checked against
 * MatchingScheme, and the Spine skeleton shows a correct or wrong animation with the result egg as
 * an attachment. BeginMatching starts a timed run and saves the pod animal ids to PlayerPrefs, so
 * that Start can restore a run that was in progress. Each frame, Update polls both pods: it frees
 * a pod whose animal has left InPod, cancels if the result type has come to exist, and after
 * workingTime calls FinishMatchingSequence. FinishMatchingSequence ejects both animals with a hop
 * and spawns an egg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Machine : MonoBehaviour, ITouchable {

	public Timer timer;
	public Transform pod1Snap;
	public Transform pod2Snap;
	public Transform transformClouds;
	/// <summary>
	/// Occupants of the two pods; null means the pod is empty, and the isPod*Ocupied checks rely on
	/// that.
	/// </summary>
	private AnimalBehaviour animal1;
	private AnimalBehaviour animal2;
	private float workingTime = 2f;
	private float cooldownTime = 2f;
	/// <summary>
	/// Counts down while cooldown is set, blocking another finish for cooldownTime seconds after
	/// each egg.
	/// </summary>
	private float cooldownTimer = 2f;
	public AnimationReferenceAsset machineIdle;
	public AnimationReferenceAsset machineIdleQuestionMark;
	public AnimationReferenceAsset machineCorrect;
	public AnimationReferenceAsset machineWrong;
	public AnimationReferenceAsset machineProcessing;
	private SpineAni machineIdleAni;
	private SpineAni machineIdleQuestionMarkAni;
	private SpineAni machineCorrectAni;
	private SpineAni machineWrongAni;
	private SpineAni machineProcessingAni;
	public Spine.Unity.SkeletonAnimation machineSpineObj;
	private SpineAnimationsController animator;
	[HideInInspector]
	public MachineResults result;
	private AnimalTypes matchingResult;
	public Hint tapHint;
	public PopupMatchingHint matchingHint;
	public bool working;
	private float workingTimer;
	private bool cooldown;
	private void OnEnable() {
		timer.OnTouched += OnTimerTouch;
	}
	private void OnDisable() {
		timer.OnTouched -= OnTimerTouch;

	}
	void Start() {
		// Forces the machine onto y = 0 and keeps its scene x and z.
		Vector3 position = transform.position;
		position.y = 0f;
		transform.position = position;
		result = MachineResults.Waiting;
		machineSpineObj.Initialize(false);
		InitAnimations();
		transformClouds.gameObject.SetActive(false);
		// A flag of 1 means a run was saved mid-way; each stored id is resolved through World, and
		// an id it can't find leaves that pod empty.
		if (PlayerPrefs.GetInt("MatchingMachineActive", 0) == 1)
		{
			// Set before the pods are filled, so that SetMachineIdleAnim (reached through
			// displayResult and at the end of Start) returns early and leaves the result animation
			// playing.
			working = true;
			animal1 = World.instance.FindAnimalByID(PlayerPrefs.GetInt("MatchingAnimal1", 0));
			animal2 = World.instance.FindAnimalByID(PlayerPrefs.GetInt("MatchingAnimal2", 0));
			if (animal1 != null)
				putAnimalInPod1(animal1);
			if (animal2 != null)
				putAnimalInPod2(animal2);
			displayResult();
		}
		else
			timer.Hide();
		SetMachineIdleAnim();
	}

	void InitAnimations() {
		// Must run before anything plays an animation, since animator is created here.
		animator = new SpineAnimationsController(machineSpineObj);
		machineIdleAni = animator.AddRef(machineIdle);
		machineIdleQuestionMarkAni = animator.AddRef(machineIdleQuestionMark);
		machineCorrectAni = animator.AddRef(machineCorrect);
		machineWrongAni = animator.AddRef(machineWrong);
		machineProcessingAni = animator.AddRef(machineProcessing);
	}

	public Vector3 getPod1Pos() {
		return pod1Snap.transform.position;
	}

	public Vector3 getPod2Pos() {
		return pod2Snap.transform.position;
	}

	public bool isPod1Ocupied() {
		return animal1 != null;
	}

	public bool isPod2Ocupied() {
		return animal2 != null;
	}

	public void putAnimalInPod1(AnimalBehaviour animal) {
		animal1 = animal;
		animal.PutInside(getPod1Pos());
		displayResult();
		// The pod's collider stays off while occupied; Update and RemoveAnimalRoutine find it
		// again through machinePod and re-enable it.
		pod1Snap.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		animal.machinePod = pod1Snap.gameObject;
		SoundController.instance.PlaySound(Sounds.AnimalDrop, .1f * 10f, true, transform.position.x);
	}

	public void putAnimalInPod2(AnimalBehaviour animal) {
		// A kinematic rigidbody is not moved by physics, so the animal stays at the pod position.
		animal.rb.isKinematic = true;
		animal2 = animal;
		animal.PutInside(getPod2Pos());
		displayResult();
		pod2Snap.gameObject.GetComponent<BoxCollider2D>().enabled = false;
		animal.machinePod = pod2Snap.gameObject;
		SoundController.instance.PlaySound(Sounds.AnimalDrop, .1f * 10f, true, transform.position.x);
	}

	public void OnTouch(TouchInfo _touch) {}

	private void OnTimerTouch() {
		// Checks the machine registered in World; the skip popup is offered only while a run is
		// working.
		if (World.instance.machine != null && World.instance.machine.working) {
			World.instance.ShowPopup(Popups.AdToSkipMatching);
		}
	}

	private void displayResult()
	{
		// Example: if TryMatch finds an entry for the two types, its resultType is shown as the
		// "eggs" attachment named after the enum value. If that type already lives in the world,
		// or no entry matches (None), the result is Wrong. With either pod empty, the machine
		// clears the egg and goes idle.
		if (animal1 != null && animal2 != null)
		{
			matchingResult = MatchingScheme.instance.TryMatch(animal1.animalData.type, animal2.animalData.type);
			if (matchingResult != AnimalTypes.None && !World.instance.AnimalExists(matchingResult) )
			{
				machineSpineObj.skeleton.SetAttachment("eggs", matchingResult.ToString());
				SetResultCorrect();
			}
			else
				SetResultWrong();
		}
		else
		{
			machineSpineObj.skeleton.SetAttachment("eggs", null);
			SetMachineIdleAnim();
		}
	}

	public void SetMachineIdleAnim() {
		if (working)
			return;
		// The question-mark idle appears only when the hint reports no regular match but an
		// optional one.
		if (!matchingHint.CanMatch()) {
			if (matchingHint.CanMatchOptional())
				animator.PlayAnimation(machineIdleQuestionMarkAni, true);
			else
				animator.PlayAnimation(machineIdleAni, true);
		} else {
			animator.PlayAnimation(machineIdleAni, true);
		}
		machineSpineObj.skeleton.SetAttachment("eggs", null);
	}

	void SetResultWrong() {
		animator.PlayAnimation(machineWrongAni, true);
		result = MachineResults.Wrong;
		SoundController.instance.PlaySound(Sounds.MachineNegative, 1f);
		// On a wrong pair, a hint pops up only for the optional-hint popup type.
		if (matchingHint.popupType == PopupType.OptionalHint) {
			matchingHint.TryShowHint();
		}
	}

	void SetResultCorrect() {
		animator.PlayAnimation(machineCorrectAni, true);
		result = MachineResults.Correct;
		SoundController.instance.PlaySound(Sounds.MachineApprove, 1f);
	}

	public void BeginMatching()
	{
		if (working)
			return;
		if (animal1 != null && animal2 != null)
		{
			// Only a Correct pair starts a run, and both animals' touch colliders are disabled so
			// they can't be dragged out mid-run. Any other state re-arms the hint out of cooldown
			// and tries to show it.
			if (result == MachineResults.Correct)
			{
				animal1.touchableCollider.enabled = false;
				animal2.touchableCollider.enabled = false;
				StartTimer();
				// With result Waiting, Update's "result already exists" cancel no longer applies,
				// and the run finishes on the timer.
				result = MachineResults.Waiting;
				working = true;
				SoundController.instance.PlaySound(Sounds.MachineClick, 1f);
				SoundController.instance.PlaySound(Sounds.MachineWorking, 1f);
			}
			else
			{
				if (matchingHint.state == PopupState.CoolDown)
					matchingHint.state = PopupState.Inactive;
				matchingHint.TryShowHint();
			}
		}
		else
		{
			if (matchingHint.state == PopupState.CoolDown)
				matchingHint.state = PopupState.Inactive;
			matchingHint.TryShowHint();
		}
	}

	void StartTimer()
	{
		if (animal1 != null && animal2 != null)
		{
			animator.PlayAnimation(machineProcessingAni, true);
			PlayerPrefs.GetInt("MatchingCount", 0);
			// These three keys are what Start reads back to restore the run;
			// FinishMatchingSequence clears the active flag.
			PlayerPrefs.SetInt("MatchingMachineActive", 1);
			PlayerPrefs.SetInt("MatchingAnimal1", animal1.animalData.id);
			PlayerPrefs.SetInt("MatchingAnimal2", animal2.animalData.id);
			matchingHint.Hide();
		}
	}

	public void Remove()
	{
		animal1 = null;
	}

	private void Update()
	{
		if( cooldown )
		{
			// The timer is reset to cooldownTime as soon as it is spent, and is then decremented
			// in the same frame.
			if(cooldownTimer <= 0)
			{
				cooldown = false;
				cooldownTimer = cooldownTime;
			}
			cooldownTimer -= Time.deltaTime;
		}
		if (animal1 != null)
		{
			// An animal dragged out of its pod no longer reports InPod. The pod is reopened, the
			// slot cleared and the display refreshed.
			if (animal1.state != AnimalState.InPod)
			{
				animal1.machinePod.GetComponent<BoxCollider2D>().enabled = true;
				animal1 = null;
				displayResult();
			}
		}
		if (animal2 != null)
		{
			if (animal2.state != AnimalState.InPod)
			{
				animal2.machinePod.GetComponent<BoxCollider2D>().enabled = true;
				animal2 = null;
				displayResult();
			}
		}
		if (animal1 != null && animal2 != null)
		{
			// If the result animal appeared while the pair sat Correct, the machine switches to
			// Wrong and stops working.
			if (World.instance.AnimalExists(matchingResult) && result == MachineResults.Correct ){
				SetResultWrong();
				working = false;
				matchingHint.Hide();
			}
			else 
			{
				if( working )
					workingTimer += Time.deltaTime;
				// Example: with workingTime 2, about two seconds of frames after BeginMatching the
				// egg is produced, unless the post-finish cooldown is still running.
				if (working && workingTimer >= workingTime && cooldown == false) {
					FinishMatchingSequence();
					cooldown = true;
				}
			}
		}
	}

	void FinishMatchingSequence() {
		workingTimer = 0f;
		matchingHint.BeginCoolDown();
		// The coroutines capture the animal references before both fields are cleared below.
		StartCoroutine(RemoveAnimalRoutine(animal1));
		StartCoroutine(RemoveAnimalRoutine(animal2));
		animal1 = null;
		animal2 = null;
		Vector3 pos = transform.position;
		pos.x = World.instance.GetEggXPos(-1);
		// The egg lands at World's egg x, a random depth between -3 and 0, and the height World
		// derives from that depth.
		pos.z = Random.Range(-3f, 0f);
		pos.y = World.instance.GetYFromZ(pos.z);
		AnimalData data = new AnimalData();
		data.Init(matchingResult, AnimalLifeTypes.Egg);
		// Example: if animalId is 12, the egg gets id 12, "<Type>Number" stores 12 and "AnimalId"
		// is saved as 13.
		PlayerPrefs.SetInt(matchingResult + "Number", World.instance.animalId);
		data.id = World.instance.animalId++;
		PlayerPrefs.SetInt("AnimalId", World.instance.animalId);
		GameObject egg = Instantiate(World.instance.prefabAnimalBaby, pos, Quaternion.identity, World.instance.gameParent);
		AnimalBabyBehaviour animal = egg.GetComponent<AnimalBabyBehaviour>();
		animal.SetAnimalData(data);
		working = false;
		SetMachineIdleAnim();
		PlayerPrefs.SetInt("MatchingMachineActive", 0);
		// MatchingCount counts completed runs.
		PlayerPrefs.SetInt("MatchingCount", PlayerPrefs.GetInt("MatchingCount", 0) + 1);
		matchingHint.TryShowHint();
	}

	private IEnumerator RemoveAnimalRoutine(AnimalBehaviour animal) {
		WaitForEndOfFrame frame = new WaitForEndOfFrame();
		float aniTimer = 0f;
		Vector3 startPos = animal.transform.position;
		Vector3 endPos = startPos;
		endPos.x += Random.Range(-2f, 2f);
		// The landing point is a random sideways offset of up to 2 units, with depth clamped into
		// the walkable -3..0 band and height taken from depth.
		endPos.z = Mathf.Clamp(endPos.z, -3f, 0f);
		endPos.y = World.instance.GetYFromZ(endPos.z);
		animal.animController.ResetTrack(animal.animList.TrackEmotion);
		animal.animController.ResetTrack(animal.animList.TrackMovement);
		animal.animController.PlayAnimation(animal.animList.Idle, true);
		animal.animController.PlayRandomAnimation(animal.animList.actionClickEmotions, true);
		// The animal plays a random emotion for 0.75 to 1.25 s, then a squat for its exact length,
		// and only then the hop.
		yield return new WaitForSeconds(Random.Range(.75f, 1.25f));
		animal.animController.ResetTrack(animal.animList.TrackEmotion);
		animal.animController.PlayAnimation(animal.animList.Squat, false);
		yield return new WaitForSeconds(animal.animList.Squat.refAni.Animation.Duration);
		animal.animController.PlayAnimation(animal.animList.InTheAir, true);
		while (aniTimer < 1f) {
			aniTimer += Time.deltaTime;
			// The timer is clamped so the last step samples the parabola at exactly t = 1.
			if (aniTimer > 1f) {
				aniTimer = 1f;
			}
			animal.transform.position = World.Parabola(startPos, endPos, 1f, aniTimer / 1f);
			yield return frame;
		}
		// After landing, the pod, touch and physics state are restored and the animal walks again.
		animal.machinePod.GetComponent<BoxCollider2D>().enabled = true;
		animal.touchableCollider.enabled = true;
		animal.SetState(AnimalState.Walking);
		animal.sphereCollider.enabled = true;
		animal.rb.useGravity = true;
		animal.rb.isKinematic = false;
		animal.machinePod = null;
	}

}
