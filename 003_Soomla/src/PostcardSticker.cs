/*
 * A sticker button in the scrolling list that tells taps from drags by summing the absolute touch
 * movement on each axis. A tap, with both sums under 40 pixels at release, unlocks an ad-locked
 * sticker or drops a stamp at the screen centre. On an unlocked sticker, moving more than 40
 * vertically while staying under 40 horizontally hands the touch to a new stamp. A vertical pull
 * therefore lifts the sticker out, while horizontal movement is left to the scroll view. Ad-locked
 * stickers never start a drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostcardSticker : MonoBehaviour, ITouchable
{
    public int index;
    public Image img;
    public Button btn;
    public GameObject adLock;
    public TouchInfo touch;

    float maxDiff = 40;
    float diffX = 0;
    float diffY = 0;

    /// <summary>
    /// Widens the image rect for landscape sprites and grows the button by half the extra width, or
    /// stretches the image rect for portrait sprites. It then sizes a BoxCollider2D to the button
    /// so the touch system can hit it.
    /// </summary>
    private void Start()
    {
        if (img.mainTexture.width > img.mainTexture.height)
        {
            img.GetComponent<RectTransform>().sizeDelta *= new Vector2((float)img.mainTexture.width / img.mainTexture.height, 1);
            GetComponent<RectTransform>().sizeDelta += new Vector2((img.mainTexture.width - img.mainTexture.height) / 2f, 0);
        }
        else if (img.mainTexture.height > img.mainTexture.width)
        {
            img.GetComponent<RectTransform>().sizeDelta *= new Vector2(1, (float)img.mainTexture.height / img.mainTexture.width);
        }
        gameObject.AddComponent<BoxCollider2D>().size = GetComponent<RectTransform>().sizeDelta;
        maxDiff = 40;
    }

    public void OnTouch(TouchInfo _touch)
    {
        diffX = 0;
        diffY = 0;
        touch = _touch;
    }

    private void Update()
    {
        if (adLock.activeSelf)
        {
            if (touch != null)
            {
                diffX += Mathf.Abs(touch.touch.deltaPosition.x);
                diffY += Mathf.Abs(touch.touch.deltaPosition.y);
                if (touch.touch.phase == TouchPhase.Ended)
                {
                    if (diffX < maxDiff && diffY < maxDiff)
                    {
                        PostcardController.instance.StickerUnlock(index);
                        PostcardController.instance.DisableScroll();
                    }
                    touch = null;
                }
            }
        }
        else
        {
            if (touch != null)
            {
                diffX += Mathf.Abs(touch.touch.deltaPosition.x);
                diffY += Mathf.Abs(touch.touch.deltaPosition.y);
                if (touch.touch.phase == TouchPhase.Ended)
                {
                    if (diffX < maxDiff && diffY < maxDiff)
                    {
                        PostcardController.instance.CreateStamp(index, new Vector3(Screen.width / 2, Screen.height / 2, -6));
                    }
                    touch = null;
                }
                else if (diffY > maxDiff && diffX < maxDiff)
                {
                    PostcardController.instance.CreateStamp(index, touch);
                    touch = null;
                }
            }
        }
    }
}
