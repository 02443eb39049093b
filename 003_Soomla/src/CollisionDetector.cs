/*
 * Forwards 3D trigger events to a linked cannon, toy or bed. A cannon takes precedence and gets
 * both stay and enter events through its OnTriggerEnter; otherwise only entries go to the toy, or
 * to the bed when there is no toy.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {

	public ToyBase toy;
	public BedBehaviour bed;
	public BasketballCannon basketballCannon;

	private void OnTriggerStay(Collider other)
	{
		if (basketballCannon != null)
		{
			basketballCannon.OnTriggerEnter(other);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (basketballCannon != null)
        {
			basketballCannon.OnTriggerEnter(other);
			return;
		}

		if (toy != null)
		{
			toy.OnTriggerEnter(other);
		}
		else if(bed != null)
		{
			bed.OnTriggerEnter(other);
		}
	}
}
