/*
 * Moves an object back and forth along local x between minX and maxX. While it is off-screen and
 * its timer has run out, it picks a random duration and speed from the serialized lists. While
 * visible, it keeps its current speed. At a bound it reverses only if still heading outward, and
 * CheckOrientation flips the x scale to face the motion.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipMover : MonoBehaviour
{
	[SerializeField] private float minX;
	[SerializeField] private float maxX;
	[SerializeField] private List<float> switchSpeedAfterTime = new();
	[SerializeField] private List<float> speeds = new();
	
	private bool canSwapDirection = true;
	private float timeUntilSwitch;
	private float currentSpeed;

	private void OnBecameVisible() { canSwapDirection = false; }
	private void OnBecameInvisible() { canSwapDirection = true; }

	private void Update()
	{
		if ( timeUntilSwitch > 0 )
		{
			timeUntilSwitch -= Time.deltaTime;
		}

		// While visible, the timer stays at or below zero, so a new pick happens on the first
		// frame the object becomes invisible. If the speed list is empty, the speed stays 0 and
		// the object does not move.
		if ( timeUntilSwitch <= 0 && canSwapDirection )
		{
			ChooseNewTimer();
			ChooseNewSpeed();
			CheckOrientation();
		}

		if ( ( transform.localPosition.x >= maxX && currentSpeed > 0 ) || ( transform.localPosition.x <= minX && currentSpeed < 0 ) )
		{
			currentSpeed *= -1; 
			CheckOrientation();
		}

		// currentSpeed is added once per frame, so speeds are in units per frame.
		transform.localPosition += new Vector3( currentSpeed , 0 ,0 );
	}

	private void ChooseNewSpeed()
	{
		if ( speeds.Count > 0 )
		{
            currentSpeed = speeds[ Random.Range( 0 , speeds.Count ) ];
		}
	}

	private void ChooseNewTimer()
	{
		if ( switchSpeedAfterTime.Count > 0 )
		{
			timeUntilSwitch = switchSpeedAfterTime[ Random.Range( 0 , switchSpeedAfterTime.Count ) ];
		}
	}
	
	/// <summary>
	/// Uses a negative x scale when moving right and a positive one when moving left. A zero speed
	/// leaves the scale as it is.
	/// </summary>
	private void CheckOrientation()
	{
		Vector3 scale = transform.localScale;

		if ( currentSpeed > 0 )
		{
			if ( scale.x > 0 )
			{
				transform.localScale = new Vector3( -scale.x , scale.y , scale.z );
			}
		}
		else if ( currentSpeed < 0 )
		{
			if ( scale.x < 0 )
			{
				transform.localScale = new Vector3( -scale.x , scale.y , scale.z );
			}
		}
	}
}
