/*
 * Seat of a ToySeesaw. It pauses its own timed removal while it is the seat on the seesaw's
 * current side and both seats are full, and it forwards touches to the seesaw. While equipped it
 * shifts the animal's pivot up 0.6, so the seesaw can place and spin the animal around a raised
 * point.
 */
using UnityEngine;


using World3D = World;

public class ToySeesawBase : ToyBase {
    
    public ToySeesaw seesaw;
    public int side;
    public Collider2D colidableColl;
    
    public override void EquipedUpdate(){
				// Otherwise the timer runs, and removal starts once it reaches timeInToy.
				if (seesaw.side == side && System.Array.TrueForAll(seesaw.seats, s => s.state == ToyState.Equipped))
					return;

        equipedTimer += Time.deltaTime;
        if(equipedTimer >= timeInToy){
            BeginRemove();
            equipedTimer = 0.0f;
        }
    }

    public override void OnTouch(TouchInfo _touch){
        seesaw.OnTouch(_touch);
    }

    public override void BeginEquip(GameObject obj) 
    {
        base.BeginEquip(obj);
    }

    public override void EndEquip()
    {
        colidableColl.enabled = false;
        base.EndEquip();

        // Raising the root while lowering its first child by the same amount keeps the visual in
        // place but moves the rotation point up. BeginRemove undoes both.
        animal.transform.position += Vector3.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.up * -0.6f;

        if(side > 0){
            animal.PlayAnimation(animal.animList.SwingLeft, Direction.Left);
        }else{
            animal.PlayAnimation(animal.animList.SwingLeft, Direction.Right);
        }
    }

    public override void BeginRemove(){
        colidableColl.enabled = true;
        base.BeginRemove();

        animal.transform.position -= Vector3.up * 0.6f;
        animal.transform.GetChild(0).localPosition = Vector3.zero;
    }
}
