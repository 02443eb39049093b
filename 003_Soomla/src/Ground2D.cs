/*
 * When an animal hits this ground, sets its active toy's start point to the animal's position
 * shifted 0.25 right, with y recomputed from z by the world, and begins removing the toy.
 */
using UnityEngine;

public class Ground2D : MonoBehaviour
{

    private void OnCollisionEnter2D(Collision2D collision)
    {
        AnimalBehaviour animal = collision.collider.GetComponent<AnimalBehaviour>();
        if (animal != null)
        {
            animal.activeToy.beginPos = animal.transform.position+new Vector3(0.25f,0,0); //Add offset
            animal.activeToy.beginPos.y = World.instance.GetYFromZ(animal.activeToy.beginPos.z);
            animal.activeToy.BeginRemove();
        }
    }
}
