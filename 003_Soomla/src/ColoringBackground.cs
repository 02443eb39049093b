/*
 * Each frame rescales this object to fill the game camera's view: its y scale is the view height,
 * and its x scale ends up at least the view width.
 */
using UnityEngine;

public class ColoringBackground : MonoBehaviour
{
	public Texture2D tex;
	public Camera gameCam;

	private void Update()
	{
		float width = gameCam.orthographicSize * 2 * gameCam.aspect;
		transform.localScale = new Vector3(width * (tex.width / (float)tex.height) / 100, gameCam.orthographicSize * 2, 1);

		if (width > transform.localScale.x)
		{
			float offset = width - transform.localScale.x;
			transform.localScale = new Vector3(transform.localScale.x + offset, transform.localScale.y, 1);
		}
	}
}
