/*
 * Drags the object by the pointer's movement since the touch began, with screen height read as
 * floor depth. Each frame the position is clamped to the room, and its height is taken from its
 * depth, until the touch ends.
 */
using UnityEngine;

public class DecorateObject : MonoBehaviour, ITouchable
{
	bool dragging;

	TouchInfo touch;

	Vector3 startMousePos;

	Vector3 startPos;

	public Transform originalTransform;

	void Update ()
	{
		if (dragging) {
			Vector3 mousePos = World.instance.gameCamera.ScreenToWorldPoint (Input.mousePosition);
			// Screen up/down becomes floor depth, and y is zeroed just as it is for startMousePos.
			mousePos.z = mousePos.y;
			mousePos.y = 0;
            
			// Only the offset from the start is added, so the object keeps its grab point instead
			// of jumping to the finger.
			Vector3 pos = startPos + (mousePos - startMousePos);
			pos.x = Mathf.Clamp (pos.x, -World.instance.roomWidthLeft, World.instance.roomWidthRight);
			pos.z = Mathf.Clamp (pos.z, 0.4f, 2.8f);
			pos.y = World.instance.GetYFromZ (pos.z);
            
            transform.position = pos;

			// This is checked after moving, so the final frame's position still applies.
			if (touch.touch.phase == TouchPhase.Ended) {
				dragging = false;
			}
		}
	}
    
	public void OnTouch (TouchInfo _touch)
	{
		dragging = true;
		touch = _touch;

		startPos = transform.position;
		startMousePos = World.instance.gameCamera.ScreenToWorldPoint (Input.mousePosition);
		startMousePos.z = startMousePos.y;
		startMousePos.y = 0;
	}
}
