/*
 * A seesaw seat that holds its seesaw, index and collider. Its snap, update and touch methods are
 * empty.
 */
using UnityEngine;

public class SeesawSeat : MonoBehaviour
{
    public ToySeesaw seesaw;
    public int index;
    public BoxCollider2D myCollider;

    public void SnapAnimal(AnimalBehaviour animal)
    {

    }

    void Update()
    {

    }

    public void OnTouch(TouchInfo touch)
    {
        
    }
}
