/*
 * Sets up one colour swatch. Clicking it makes its colour the controller's drawing colour and
 * moves the shared palette mark onto it. The button's state colours are tinted from the same
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColoringPalette : MonoBehaviour
{
	public Button btn;
	public Color color;
	public int index;

	private void Start()
	{
		btn.onClick.AddListener(() =>
		{
			ColoringController.instance.drawColor = color;
			ColoringController.instance.paletteMark.SetParent(transform);
			ColoringController.instance.paletteMark.localPosition = Vector3.zero;
			SoundController.instance.PlaySound(Sounds.ButtonClick);
		});

		if(index == 7)
        {
			ColoringController.instance.paletteMark.SetParent(transform);
			ColoringController.instance.paletteMark.localPosition = Vector3.zero;
		}

		ColorBlock cb = btn.colors;
		cb.normalColor = color;
		cb.selectedColor = color;
		// Multiplying a Color also scales its alpha, so opaque red times 0.8 gives (0.8, 0, 0,
		// 0.8).
		cb.disabledColor = (color * 0.8f);
		cb.highlightedColor = (color * 1.1f);
		cb.pressedColor = (color * 0.9f);
		btn.colors = cb;
	}
}
