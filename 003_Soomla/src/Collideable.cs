/*
 * Links a 2D collider to the toy or bed it belongs to.
 */
using UnityEngine;

public class Collideable : MonoBehaviour {

	public Collider2D myCollider;
	public ToyBase toy;
	public BedBehaviour bed;
}
