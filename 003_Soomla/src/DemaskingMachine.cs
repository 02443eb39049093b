/*
 * Takes the hat off an animal in a pod and then lets the animal go. PutAnimalInPod snaps a hatted
 * animal into the pod and copies its hat onto the machine's own hat renderer. BeginMatching then
 * starts HatRemovalRoutine, which shrinks the hat away over workingTime. FinishMatchingSequence
 * starts RemoveAnimalRoutine, which plays a reaction, shows a coin and throws the animal back into
 * the room before ReleaseAnimal clears it. The animal field marks the pod as occupied from
 * PutAnimalInPod until ReleaseAnimal, and working blocks a second start only while the hat is
 * being removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemaskingMachine : MonoBehaviour
{
    public MeshRenderer hat;
    public GameObject poofFx;
    public ParticleSystem smokeFx;
    public float removeAnimalTimer = 1f;
    public float workingTime = 3f;
    public Transform podSnap;
    public bool working = false;
    /// <summary>
    /// Local offset from the machine where the coin is spawned, converted to world space with
    /// TransformPoint.
    /// </summary>
    public Vector3 initialLocalCoinPosition;
    public Vector3 finalMaskPosition;
    public Vector3 smokeFXPosition;
    public AnimationCurve interpolationCurve;
    AnimalBehaviour animal;
    DemaskingMachineAnimationsList animList;
    GameObject coin = null;
    SpineAnimationsController animController;
    ParticleSystem smoke;

    Vector3 initialMaskPosition;
    Vector3 initialMaskScale;
    Vector3 initialMaskRotation;

    void Awake()
    {
        // The smoke is spawned as a child and stopped at once, so it only shows while the hat
        // comes off.
        smoke = Instantiate(smokeFx, Vector3.zero, Quaternion.identity, transform);
        smoke.transform.localPosition = smokeFXPosition;
        smoke.Stop();

        // The hat's starting local transform is cached here so HideHat can put the hat back for
        // the next animal.
        initialMaskPosition = hat.transform.localPosition;
        initialMaskRotation = hat.transform.localEulerAngles;
        initialMaskScale = hat.transform.localScale;
    }

    void OnDisable(){
        if (animal != null) {
            Vector3 newpos = animal.transform.position;
            newpos.x += Random.Range(-2f,2f);
            // The landing spot is picked the same way as in RemoveAnimalRoutine: x shifts by up to
            // 2 either way, z is clamped to [-3, 0], and y is taken from the floor height at that
            // z.
            newpos.z = Mathf.Clamp(newpos.z, -3f, 0);
            newpos.y = World.instance.GetYFromZ(newpos.z);
            // Disabling stops the routines, so the animal is let out here as RemoveAnimalRoutine
            // would; stopped before the hat came off, it keeps its hat and the machine goes idle.
            if (working)
            {
                StopToyAnimation();
                smoke.Stop();
                hat.gameObject.SetActive(false);
                animal.hat.SetActive(true);
            }
            animal.transform.position = newpos;
            ReleaseAnimal();
            working = false;
        }
    }

    void Start()
    {
        animList = GetComponent<DemaskingMachineAnimationsList>();
        animList.skeleton.Initialize(false);
        animController = animList.Init();

        StopToyAnimation();
    }

    void StopToyAnimation()
    {
        // Clearing the movement track first lets the looped Idle replace whatever was playing,
        // with normal speed restored.
        animController.ClearTrack(animList.TrackMovement);
        animController.PlayAnimation(animList.Idle, true, Direction.Neutral);
        animList.TrackMovement.setTimeScale(1f);
    }

    void BeginToyAnimation()
    {
        animController.ClearTrack(animList.TrackMovement);
        animController.PlayAnimation(animList.Active, true, Direction.Neutral);
        animList.TrackMovement.setTimeScale(1f);
    }

    public Vector3 GetPodPos()
    {
        return podSnap.transform.position;
    }

    public bool IsPodOcupied()
    {
        if (animal != null)
            return true;
        return false;
    }

    public void PutAnimalInPod(AnimalBehaviour animal)
    {
        // An animal without a hat is ignored, so the pod stays free.
        if (!animal.DoesHatExist())
            return;

        this.animal = animal;
        this.animal.PutInside(GetPodPos());
        this.animal.PlayAnimation(animal.animList.EyesClose);
        // The pod's collider stays off while the pod is in use; ReleaseAnimal turns it back on
        // through animal.machinePod, which is set on the next line.
        podSnap.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        animal.machinePod = podSnap.gameObject;

        SoundController.instance.PlaySound(Sounds.AnimalDrop, 1, true, transform.position.x);

        // The machine's hat takes the place and material of the animal's hat, and the animal's own
        // hat is hidden so only one hat shows.
        hat.transform.position = animal.hat.transform.position;
        hat.sharedMaterial = animal.hatMaterial;
        hat.gameObject.SetActive(true);
        animal.hat.SetActive(false);

        BeginMatching();
    }

    IEnumerator HatRemovalRoutine()
    {
        WaitForEndOfFrame frame = new WaitForEndOfFrame();

        working = true;
        float workingTimer = 0;
        
        smoke.Play();

        while (workingTimer < workingTime) {
            workingTimer += Time.deltaTime;

            // Clamping makes the last frame evaluate the curve at exactly 1, so the hat ends at
            // finalMaskPosition with zero scale. For example, with workingTime 3, at 1.5 s the
            // curve is evaluated at 0.5.
            if (workingTimer > workingTime)
                workingTimer = workingTime;

            hat.transform.localPosition = Vector3.Lerp(initialMaskPosition, finalMaskPosition, interpolationCurve.Evaluate(workingTimer/workingTime));
			hat.transform.localScale = Vector3.Lerp(initialMaskScale, Vector3.zero, interpolationCurve.Evaluate(workingTimer/workingTime));

            yield return frame;
        }

        FinishMatchingSequence();
    }

    public void BeginMatching()
    {
        // The guard keeps a second HatRemovalRoutine from starting while one is running.
        if (working)
            return;
        if (animal != null)
        {
            // The animal can't be touched during the process; ReleaseAnimal turns its collider
            // back on.
            animal.touchableCollider.enabled = false;
            BeginToyAnimation();
            StartCoroutine(HatRemovalRoutine());

            SoundController.instance.PlaySound(Sounds.MachineClick, 1f);
            SoundController.instance.PlaySound(Sounds.DemaskingMachine, 1);
        }
    }

    void FinishMatchingSequence()
    {
        // The coroutine runs up to its first yield at once, so the coin is spawned and the start
        // position is taken before HideHat runs and working is cleared.
        StartCoroutine(RemoveAnimalRoutine());
        StopToyAnimation();
        HideHat();
        working = false;
    }

    void HideHat()
    {
        // The hat's material is cleared and its transform restored to the cached values, ready for
        // the next animal, before the animal's hat is removed for good.
        hat.sharedMaterial = null;
        hat.gameObject.SetActive(false);
        hat.transform.localPosition = initialMaskPosition;
        hat.transform.localEulerAngles = initialMaskRotation;
        hat.transform.localScale = initialMaskScale;

        animal.RemoveHat();
    }

    IEnumerator RemoveAnimalRoutine()
    {
        WaitForEndOfFrame frame = new WaitForEndOfFrame();

        coin = World.instance.CreateCoinInstance(transform.TransformPoint(initialLocalCoinPosition));
        // The coin is created hidden and only shown, with a poof, when the animal jumps out.
        coin.SetActive(false);
        smoke.Stop();

        float timer = 0f;

        Vector3 startPos = animal.transform.position;
        Vector3 endPos = startPos;

        endPos.x += Random.Range(-2f, 2f);
        endPos.z = Mathf.Clamp(endPos.z, -3f, 0);
        endPos.y = World.instance.GetYFromZ(endPos.z);

        animal.animController.ResetTrack(animal.animList.TrackEmotion);
        animal.animController.ResetTrack(animal.animList.TrackMovement);
        animal.animController.PlayAnimation(animal.animList.Idle, true, Direction.Neutral);
        animal.animController.PlayRandomAnimation(animal.animList.actionClickEmotions, true, Direction.Neutral);

        // The animal shows a random click emotion for 2 s, then squats for the length of its Squat
        // animation before leaping.
        yield return new WaitForSeconds(2f);

        animal.animController.ResetTrack(animal.animList.TrackEmotion);
        animal.animController.PlayAnimation(animal.animList.Squat, false);

        yield return new WaitForSeconds(animal.animList.Squat.refAni.Animation.Duration);

        animal.animController.PlayAnimation(animal.animList.InTheAir, true, Direction.Neutral);

        coin.SetActive(true);
        GameObject poof = GameObject.Instantiate(poofFx);
        poof.transform.position = coin.transform.position;

        while (timer < removeAnimalTimer) {
            timer += Time.deltaTime;

            if (timer > removeAnimalTimer)
                timer = removeAnimalTimer;

            // The animal follows a parabola from its pod position to endPos over removeAnimalTimer
            // seconds. Clamping the timer makes the last frame land it exactly on endPos.
            animal.transform.position = World.Parabola(startPos, endPos, 1f, timer/removeAnimalTimer);

            yield return frame;
        }

        ReleaseAnimal();
    }

    // Gives the animal back to the room: its pod and colliders on, walking under physics again.
    void ReleaseAnimal()
    {
        animal.machinePod.GetComponent<BoxCollider2D>().enabled = true;
        animal.touchableCollider.enabled = true;
        animal.SetState (AnimalState.Walking);
        animal.sphereCollider.enabled = true;
        animal.rb.useGravity = true;
        animal.rb.isKinematic = false;
        animal.machinePod = null;
        animal = null;
    }
}
