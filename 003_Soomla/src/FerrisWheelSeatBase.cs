/*
 * A ferris-wheel seat toy. Equipping parents the animal to the snap point, and EquipedUpdate holds
 * it there until timeInToy seconds pass, then starts removal. The seat's collideable collider is
 * off while an animal is seated, and the wheel is told about each seating and unseating. An animal
 * that leaves after the wheel has passed its maximum speed becomes dizzy.
 */
using UnityEngine;

public class FerrisWheelSeatBase : ToyBase
{
    [SerializeField] private Collider2D collideableCol;
    [SerializeField] private ToyFerrisWheel ferrisWheel;

    public bool HasAnimal { get; private set; }

    public override void Update()
    {
        base.Update();
    }

    public override void BeginEquip(GameObject obj)
    {
        base.BeginEquip(obj);
        animalGameObject.transform.SetParent(toySnapPosition);
        animal.SetState(AnimalState.InToy);
        equipedTimer = 0f;
    }

    public override void EquipedUpdate()
    {
        equipedTimer += Time.deltaTime;
        animalGameObject.transform.position = toySnapPosition.transform.position;
        animalGameObject.transform.rotation = toySnapPosition.transform.rotation;
        if (equipedTimer >= timeInToy)
        {
            BeginRemove();
            equipedTimer = 0;
        }
    }

    public override void OnTouch(TouchInfo _touch)
    {
        //Disable for now
    }

    public override void EndEquip()
    {
        collideableCol.enabled = false;
        
        base.EndEquip();
        HasAnimal = true;
        ferrisWheel.SeatEquipped(this);
    }

    public override void BeginRemove()
    {
        collideableCol.enabled = true;

        base.BeginRemove();
        // Handing the animal back to the world's game parent stops it riding along with the seat.
        animalGameObject.transform.SetParent(World.instance.gameParent);
        HasAnimal = false;
        ferrisWheel.SeatUnequipped(this);
    }

    public override void EndRemove()
    {
        // Read before base.EndRemove so that the Dizzy state goes to the animal that was in this
        // seat.
        AnimalBehaviour _animal = animal;
        base.EndRemove();
        if (ferrisWheel.MaxSpeedWasPassed)
        {
            _animal.SetState(AnimalState.Dizzy);
        }
    }
}
