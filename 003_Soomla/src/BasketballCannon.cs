using UnityEngine;

/// <summary>
/// The basketball cannon. Like ToyCannon, but for BasketballAnimal: its trigger (own or through a
/// CollisionDetector) takes the ready animal standing at the first waiting spot, which jumps in and
/// waits at the snap point. During gameplay a touch aims the barrel at the finger and releasing it
/// fires the animal at the basket.
/// </summary>
public class BasketballCannon : MonoBehaviour
{
	public ToyState state;

	public Transform toySnapPosition;
	public Transform pivotRotTransform;
	public Transform fakePivot;

	public float shootForce = 12f;
	public float smoothTime = 0.05f;
	public float equipTime = 0.3f;

	private BasketballAnimal animal;
	private Vector3 equipStart;
	private float equipTimer;
	private float rotationVelocity;
	private bool aiming;

	public void OnTriggerEnter(Collider other)
	{
		if (state != ToyState.Empty)
			return;

		BasketballAnimal _animal = other.GetComponentInParent<BasketballAnimal>();
		BasketballGameController _game = BasketballGameController.instance;
		if (_animal == null || _game == null || _game.waitingSpots.Count == 0)
			return;
		if (_animal.state != BasketballAnimalState.Ready || _animal.target != _game.waitingSpots[0])
			return;

		animal = _animal;
		animal.rb.isKinematic = true;
		animal.rb.useGravity = false;
		animal.rb.velocity = Vector3.zero;
		animal.CannonMode();
		equipStart = animal.transform.position;
		equipTimer = 0f;
		state = ToyState.Equipping;
	}

	private void Update()
	{
		switch (state)
		{
			case ToyState.Equipping:
				equipTimer += Time.deltaTime;
				animal.transform.position = Vector3.Lerp(equipStart, toySnapPosition.position, equipTimer / equipTime);
				if (equipTimer >= equipTime)
					state = ToyState.Equipped;
				break;
			case ToyState.Equipped:
				EquippedUpdate();
				break;
		}
	}

	private void EquippedUpdate()
	{
		animal.transform.position = toySnapPosition.position;
		animal.transform.rotation = toySnapPosition.rotation;

		if (BasketballGameController.instance.state != BasketballGameState.Gameplay || Input.touchCount == 0)
			return;

		Touch _touch = Input.touches[0];
		if (_touch.phase == TouchPhase.Began)
			aiming = true;
		if (!aiming)
			return;

		Vector2 _dir = (Vector2)Camera.main.ScreenToWorldPoint(_touch.position) - (Vector2)pivotRotTransform.position;
		fakePivot.up = new Vector2(Mathf.Clamp(_dir.x, -1f, 5f), Mathf.Clamp(_dir.y, 0.8f, 5f));
		float _angle = _touch.phase == TouchPhase.Ended
			? fakePivot.eulerAngles.z
			: Mathf.SmoothDampAngle(pivotRotTransform.eulerAngles.z, fakePivot.eulerAngles.z, ref rotationVelocity, smoothTime);
		pivotRotTransform.eulerAngles = new Vector3(0f, 0f, _angle);

		if (_touch.phase == TouchPhase.Ended)
		{
			aiming = false;
			Shoot();
		}
	}

	private void Shoot()
	{
		animal.SetBallMaterial();
		animal.rb.isKinematic = false;
		animal.rb.useGravity = true;
		animal.rb.AddForce(pivotRotTransform.up * shootForce, ForceMode.Impulse);
		animal.shadow.SetActive(false);
		animal.ShootFromCannon();

		if (BasketballGameController.instance.cannonShotFX != null)
			Instantiate(BasketballGameController.instance.cannonShotFX, toySnapPosition.position, Quaternion.identity);
		SoundController.instance.PlaySound(Sounds.CannonShoot, 1f);

		animal = null;
		state = ToyState.Empty;
	}
}
