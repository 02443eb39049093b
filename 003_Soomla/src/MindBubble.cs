/*
 * Shows an icon bubble that grows from zero to maxScale with SmoothDamp and shrinks back when
 * hidden. Show picks the icon by index, and that index also sets the bubble type. Communicate and
 * AdultFeed bubbles hide after customTime, Feed and GrowUp stay until Hide, and GrowUp pulsates.
 * Touches are passed on to the baby animal and to the parent touchable.
 */
using UnityEngine;

public class MindBubble : MonoBehaviour, ITouchable {

	public Sprite[] icons;
	public Sprite[] communicateIcons;
	public SpriteRenderer iconPlaceholder;
	public GameObject goPostcard;
	public float displayTime;
	private float displayTimer;
	private float customTime;
	public MindBubbleType bubleType;
	private MindBubbleState state;
	private MindBubbleDisplayState displayState;
	public float smoothTime = 0.2f;
	public float maxScale = 2f;
	private float scale;
	private float velocity;
	public float pulsateScale = 0.25f;
	public float pulsateFrequency = 4f;
	public AnimalBabyBehaviour animalBaby;
	public AnimalBehaviour animal;
	public BoxCollider2D boxCollider2D;

	void Start() {
		// A Show issued before Start is kept; otherwise the bubble starts hidden.
		if (displayState != MindBubbleDisplayState.Show) {
			Hide();
		}
	}

	void Awake() {
		transform.localScale = Vector3.zero;
	}

	public void ShowRandomEmoji(float _customTime = 0f) {
		customTime = displayTime;
		// Zero means "use displayTime".
		if (_customTime != 0f) {
			customTime = _customTime;
		}
		displayTimer = 0f;
		SetImage(communicateIcons[Random.Range(0, communicateIcons.Length)]);
		bubleType = MindBubbleType.Communicate;
		displayState = MindBubbleDisplayState.Show;
	}
    private const float CONST_MAX_SIZE = 90f;
    private void SetImage(Sprite _sprite)
    {
		// Fits the texture so its longer side maps to 90. Example: a 180-wide, 90-high texture
		// gives factors 1 (height) and 0.5 (width), and the smaller, 0.5, is applied.
		float height = CONST_MAX_SIZE / _sprite.texture.height;
		float width = CONST_MAX_SIZE / _sprite.texture.width;
        float scale = height;
		if(height > width )
			scale = width;		
        iconPlaceholder.sprite = _sprite;
        iconPlaceholder.transform.localScale = Vector2.one;
        iconPlaceholder.transform.localScale = new Vector2(iconPlaceholder.transform.localScale.x * scale, iconPlaceholder.transform.localScale.y * scale);
    }

	public void Show(int _state, float _customTime = 0f, bool postcard = false) {
		customTime = displayTime;
		if (_customTime != 0f) {
			customTime = _customTime;
		}
		displayTimer = 0f;
		iconPlaceholder.sprite = icons[_state];
		iconPlaceholder.transform.localScale = Vector3.one;
        // A postcard replaces the icon; the postcard object and its sound are handled only when an
        // adult animal is attached.
        iconPlaceholder.gameObject.SetActive(!postcard);
        if (animal != null) {
            goPostcard.SetActive(postcard);
            if (postcard)
            {
                SoundController.instance.PlaySound(Sounds.AnimalYaaYY, 1f);
            }
		}
		SetBubbleType(_state);
		displayState = MindBubbleDisplayState.Show;
	}

	private void SetBubbleType(int _state) {
		// Indices not listed here, such as 2, leave the previous bubble type unchanged.
		if (_state == 0) {
			bubleType = MindBubbleType.Feed;
		} else if (_state == 1) {
			bubleType = MindBubbleType.AdultFeed;
		} else if (_state == 3) {
			bubleType = MindBubbleType.GrowUp;
		} else if (_state == 6 || _state == 5 || _state == 4) {
			bubleType = MindBubbleType.Communicate;
		}
	}

    private ITouchable parenTouchable;


    public void SetParrentTouchable(ITouchable _parent)
    {
		parenTouchable = _parent;
    }

	public void OnTouch(TouchInfo _touch) {
		animalBaby?.OnTouch(_touch);
        parenTouchable?.OnTouch(_touch);
	}

	public void Hide() {
		displayState = MindBubbleDisplayState.Hide;
		displayTimer = 0f;
	}

	public bool IsShowing() {
		return displayState == MindBubbleDisplayState.Show;
	}

	public bool CanGrowUp() {
		return bubleType == MindBubbleType.GrowUp;
	}

	private void Update() {
		// Only GrowUp bubbles pulse, by up to ±pulsateScale around maxScale.
		float pulsateVal = bubleType == MindBubbleType.GrowUp ? Mathf.Sin(Time.time * pulsateFrequency) * pulsateScale : 0f;
		float targetScale = displayState == MindBubbleDisplayState.Show ? maxScale + pulsateVal : 0f;
		// The bubble takes touches only while shown, even as it is still shrinking.
		boxCollider2D.enabled = displayState == MindBubbleDisplayState.Show;
		scale = Mathf.SmoothDamp(scale, targetScale, ref velocity, smoothTime);
		transform.localScale = Vector3.one * scale;
		switch (displayState) {
			case MindBubbleDisplayState.Show:
			switch (bubleType) {
				case MindBubbleType.Feed:
				case MindBubbleType.GrowUp:
				break;
				case MindBubbleType.Communicate:
				displayTimer += Time.deltaTime;
				if (displayTimer >= customTime) {
					Hide();
				}
				break;
				case MindBubbleType.AdultFeed:
				displayTimer += Time.deltaTime;
				if (displayTimer >= customTime) {
					Hide();
				}
				break;
			}
			break;
		}
	}

}
