/*
 * Slide toy with a fixed-length ride. Equipping restores the snap pivot's starting local pose. The
 * animal then plays its slide clip followed by idle, while the toy animator runs the slide-down
 * state. After slideFor seconds of equipped updates, the toy removes the animal with no separate
 * removal phase. Throughout the ride the animal is pinned to the snap point's position and angles.
 */
using UnityEngine;

using World3D = World;

public class ToySlide : ToyBase {
    

    // PRV

    [SerializeField]
    private Transform toySnapPivot;

    /// <summary>
    /// Local pose captured in Start and restored at each BeginEquip, so every ride begins from the
    /// same snap pivot pose.
    /// </summary>
    private Vector3 toySnapInitialLocalPosition;
    private Vector3 toySnapInitialLocalEulerAngles;
    private float timer;

    public float slideFor = 1.0f;
    
    public override void Awake() 
    {
        base.Awake();
    }
    public override void Start() 
    {
        base.Start();
        
        toySnapInitialLocalPosition = toySnapPivot.localPosition;
        toySnapInitialLocalEulerAngles = toySnapPivot.localEulerAngles;
    }

    public override void EndRemove() 
    {
        base.EndRemove();
    }

    public override void BeginRemove() 
    {
        state = ToyState.Removing;
        // Removal completes immediately within this same call.
        EndRemove();
    }

    public override void BeginEquip(GameObject obj) 
    {
        timer = 0.0f;
        state = ToyState.Equipping;

        toySnapPivot.localPosition = toySnapInitialLocalPosition;
        toySnapPivot.localEulerAngles = toySnapInitialLocalEulerAngles;
        
        base.BeginEquip(obj);
    }

    public override void OnTouch(TouchInfo _touch)
    {
        base.OnTouch(_touch);
    }

    public override void EndEquip() 
    {
        base.EndEquip();

        animal.PlayAnimation(animal.animList.Slide, Direction.Left);
        animal.animController.AddToPlaySequence(animal.animList.Idle, false, 0f, Direction.Neutral);

        animator.Play("toy_slide_slideDown");
        state = ToyState.Equipped;
        
        SoundController.instance.PlaySound(Sounds.SlideDown, 0.7f, true, transform.position.x, 0f);
    }

    public override void Update()
    {
        base.Update();
    }

    public override void EquipedUpdate()
    {
        // The timer grows only until the limit. With slideFor at 1, removal starts on the first
        // update after about one second, and the state check keeps it from repeating.
        if(timer >= slideFor){
            if(state == ToyState.Equipped){
                BeginRemove();
            }
        }else{
            timer += Time.deltaTime;
        }

        if(animalGameObject != null){
            animalGameObject.transform.position = toySnapPosition.transform.position;
            animalGameObject.transform.eulerAngles = toySnapPosition.transform.eulerAngles;
        }
    }
}
