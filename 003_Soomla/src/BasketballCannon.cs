using UnityEngine;

/// <summary>
/// The basketball cannon. Like ToyCannon, but for BasketballAnimal: its trigger (own or through a
/// CollisionDetector) takes the ready animal standing at the first waiting spot, which jumps in and
/// waits at the snap point. During gameplay a touch turns the barrel to the arc that drops the shot
/// through the touched point, and releasing it fires the animal.
/// </summary>
public class BasketballCannon : MonoBehaviour
{
	public ToyState state;

	public Transform toySnapPosition;
	public Transform pivotRotTransform;
	public Transform fakePivot;

	public float shootForce = 14f;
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
		// A restart sends the row walking again: the cannon lets its animal go and waits for the next one.
		if (animal.state != BasketballAnimalState.Ready)
		{
			animal = null;
			state = ToyState.Empty;
			return;
		}
		animal.transform.position = toySnapPosition.position;
		animal.transform.rotation = toySnapPosition.rotation;

		if (BasketballGameController.instance.state != BasketballGameState.Gameplay || Input.touchCount == 0)
			return;

		Touch _touch = Input.touches[0];
		if (_touch.phase == TouchPhase.Began)
			aiming = true;
		if (!aiming)
			return;

		Vector2 _dir = (Vector2)Camera.main.ScreenToWorldPoint(_touch.position) - (Vector2)toySnapPosition.position;
		fakePivot.eulerAngles = new Vector3(0f, 0f, LaunchAngle(_dir) - 90f);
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

	/// <summary>
	/// Degrees above the horizon of the high arc that, at the shot's speed, falls through the point (so it drops into
	/// the basket from above); 45 (the farthest shot) when the point is out of reach.
	/// </summary>
	private float LaunchAngle(Vector2 _to)
	{
		float _g = -Physics.gravity.y, _v2 = shootForce * shootForce / (animal.rb.mass * animal.rb.mass);
		float _x = Mathf.Max(_to.x, 0.5f);
		float _disc = _v2 * _v2 - _g * (_g * _x * _x + 2f * _to.y * _v2);
		if (_disc < 0f)
			return 45f;
		return Mathf.Clamp(System.MathF.Atan2(_v2 + System.MathF.Sqrt(_disc), _g * _x) * Mathf.Rad2Deg, 20f, 85f);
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
