/*
 * Runs a space shooter. Enemies spawn at random spawn points and projectiles fire from the fire
 * point, each on its own timer. The player moves with an on-screen joystick that is grabbed by
 * pressing on a UI element tagged "Joystick". The player's position is clamped to x within ±10 and
 * y within ±7.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpaceController : MonoBehaviour {
	public Transform playerTransform;
	public Transform playerFirePoint;
	public Transform transformJoystick;
	public GraphicRaycaster uiRaycaster;
	public EventSystem uiEventSystem;
	public float playerSpeed;
	public float joystickDistance = 128.0f;

	private bool joystickClicked;

	public GameObject prefabProjectile;
	public GameObject prefabEnemy;

	public float fireRate = 0.5f;
	public float enemyRate = 1.0f;
	private float fireTimer;
	private float enemyTimer;

	public Transform[] enemySpawns;

	void Update()
	{
		enemyTimer += Time.deltaTime;

		if (enemyTimer >= enemyRate)
		{
			// Subtracting the rate instead of resetting keeps the leftover time, so the average
			// interval holds even with uneven frames.
			enemyTimer -= enemyRate;

			Instantiate(prefabEnemy, enemySpawns[Random.Range(0, enemySpawns.Length)].position, Quaternion.Euler(0.0f, 0.0f, 90.0f));
		}

		fireTimer += Time.deltaTime;

		if (fireTimer >= fireRate)
		{
			fireTimer -= fireRate;

			Instantiate(prefabProjectile, playerFirePoint.position, Quaternion.identity);
		}

		if (Input.GetMouseButtonDown(0))
		{
			PointerEventData pointerEventData = new PointerEventData(uiEventSystem);
			pointerEventData.position = Input.mousePosition;

			var results = new List<RaycastResult>();
			uiRaycaster.Raycast(pointerEventData, results);

			if (results.Count > 0)
			{
				// Only the topmost UI hit counts as grabbing the joystick.
				if (results[0].gameObject.CompareTag("Joystick"))
				{
					joystickClicked = true;
				}
			}
		}
		// Releasing anywhere ends the drag, and the knob snaps back to the centre.
		if (Input.GetMouseButtonUp(0))
		{
			joystickClicked = false;
		}
		if (joystickClicked)
		{
			transformJoystick.position = Input.mousePosition;
			// The knob follows the pointer, capped at joystickDistance from the centre. For
			// example, a 200-pixel drag with distance 128 stops the knob at 128.
			transformJoystick.localPosition = transformJoystick.localPosition.normalized * Mathf.Min(joystickDistance, transformJoystick.localPosition.magnitude);
		}
		else
		{
			transformJoystick.localPosition = Vector3.zero;
		}

		if (transformJoystick.localPosition.magnitude > 0.0f)
		{
			Vector3 newpos = playerTransform.position;
			// The offset divided by joystickDistance gives 0 to 1, so speed runs from 0 up to
			// playerSpeed units per second.
			newpos += (transformJoystick.localPosition / joystickDistance) * Time.deltaTime * playerSpeed;
			newpos.x = Mathf.Clamp(newpos.x, -10.0f, 10.0f);
			newpos.y = Mathf.Clamp(newpos.y, -7.0f, 7.0f);
			playerTransform.position = newpos;
		}
	}
}
