/*
 * Sets the image's height to the canvas height and its width from the sprite's aspect ratio. If
 * that leaves it narrower than the canvas, it widens it to the canvas width without changing the
 * height. For example, a 1000x500 texture on an 800x600 canvas becomes 1200x600; on a 1600-wide
 * canvas it becomes 1600x600.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundUI : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform canvasTransform;
    public Image img;

    void Update()
    {
        rectTransform.sizeDelta
            = new Vector2(canvasTransform.sizeDelta.y * img.sprite.texture.width / img.sprite.texture.height
            , canvasTransform.sizeDelta.y);

        if (canvasTransform.sizeDelta.x > rectTransform.sizeDelta.x)
        {
            float expand = canvasTransform.sizeDelta.x - rectTransform.sizeDelta.x;
            rectTransform.sizeDelta
                = new Vector2(rectTransform.sizeDelta.x + expand
                , rectTransform.sizeDelta.y);
        }
    }
}
