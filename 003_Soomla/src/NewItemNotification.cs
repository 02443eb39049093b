/*
 * Pops up a UI notification icon, grows it to endScale, and then hands off to a LerpScale effect.
 * After enabledTime it hides. After disabledTime of being hidden, it becomes CanBeEnabled and asks
 * World to retry the shop and games notifications. HidePermanent also records the icon's sprite
 * name under a "notif_" key in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewItemNotification : MonoBehaviour {

	public GameObject objGroup;
	public Image placeholder;
	public LerpScale lerpScale;

	public float smoothTime = 0.2f;
	private float scale;
	private float velocity;
	public float endScale = 1f;
	private NotificationType notificationType;
	public float enabledTime = 10f;
	public float enabledTimer;
	public float disabledTimer;
	public float disabledTime = 60f;
	public NotificationState state;
	private Sprite sprite;
	private const int CONST_MAX_SIZE = 135;

	void Awake() {
		state = NotificationState.CanBeEnabled;
		Hide();
	}

	public void Show(NotificationType _type, Sprite _sprite) {
		notificationType = _type;
		sprite = _sprite;
		SetImage();
		ResetScale();
		enabledTimer = 0f;
		state = NotificationState.Enabled;
	}

	private void SetImage () {
		// Fits the sprite into a 135-pixel box and keeps its aspect. Example: a 270×135 rect gives
		// factors 0.5 and 1, the smaller is used, and the size becomes 135×67 after truncation.
		float height = CONST_MAX_SIZE / sprite.rect.height;
		float width = CONST_MAX_SIZE / sprite.rect.width;
		float scale = height;
		if (height > width) {
			scale = width;
		}
		placeholder.sprite = sprite;
		placeholder.rectTransform.sizeDelta = new Vector2((int)(sprite.rect.width * scale), (int)(sprite.rect.height * scale));
	}

	public void Hide() {
		sprite = null;
		// Hide keeps disabledTimer's current value; the timed path in Update and HidePermanent
		// zero it first.
		lerpScale.EndLerp();
		state = NotificationState.Disabled;
	}

	public void HidePermanent() {
		if (placeholder.sprite != null) {
			PlayerPrefs.SetInt("notif_" + placeholder.sprite.name, 1);
		}
		sprite = null;
		lerpScale.EndLerp();
		disabledTimer = 0f;
		state = NotificationState.Disabled;
	}

	public void ResetScale() {
		scale = 0f;
		transform.localScale = Vector3.one * scale;
	}

	private void Update() {
		switch (state) {
		case NotificationState.Disabled:
			scale = Mathf.SmoothDamp(scale, 0f, ref velocity, smoothTime);
			transform.localScale = Vector3.one * scale;
			disabledTimer += Time.deltaTime;
			if (disabledTimer >= disabledTime) {
				state = NotificationState.CanBeEnabled;
				// Only notifications other than NewGame retry the shop notification. The games
				// notification is retried only when it is free to show.
				if (notificationType != NotificationType.NewGame) {
					World.instance.TryShowShopNotification();
				}
				if (World.instance.gamesManager.gamesNotification.state == NotificationState.CanBeEnabled) {
					World.instance.gamesManager.TryShowNotification();
				}
				disabledTimer = 0f;
			}
			break;

		case NotificationState.Enabled:
			enabledTimer += Time.deltaTime;
			if (enabledTimer >= enabledTime) {
				disabledTimer = 0f;
				Hide();
				return;
			}

			// SmoothDamp drives the scale only while the LerpScale effect is idle. Once within
			// 0.01 of endScale, the effect takes over.
			if (lerpScale.lerpState != LerpState.Lerp) {
				scale = Mathf.SmoothDamp(scale, endScale, ref velocity, smoothTime);
				transform.localScale = Vector3.one * scale;
			}
			if (scale >= endScale - .01 && lerpScale.lerpState != LerpState.Lerp) {
				lerpScale.StartLerp();
			}
			break;
		}
	}

}
