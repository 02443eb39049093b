/*
 * Platform that can fall apart piece by piece while an animal stands on it. Over collapseTime
 * seconds its parts turn dynamic one after another. When time runs out, it fails the run if the
 * player is still standing on it and not mid-jump.
 */
using UnityEngine;

public class JumperPlatformV2 : MonoBehaviour 
{
	public bool isCorrectPath;
	public bool isTrampoline;
	public bool isBroken;
	public bool isFake;
	public bool isCollapsing;
	public float collapseTime;
	public Rigidbody2D[] brokenParts;
	public SpriteRenderer spriteRend;
	private float collapseTimeStart;
	private bool broken;
	private bool[] isPartBroken;
	public float breakTorque = 10;
	public float breakImpulse = 1;

	public GameObject gift;
	public GameObject coin;
	public bool hasAnimal;

	// Use this for initialization
	void Start () 
	{
		isPartBroken = new bool[brokenParts.Length];
		// Keeps the full duration so that Update can spread the part breaks evenly across it.
		collapseTimeStart = collapseTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isCollapsing && hasAnimal) 
		{
			collapseTime -= Time.deltaTime;

			for (int i = 0; i < brokenParts.Length; i++) 
			{
				// Part i breaks once the remaining time drops below (n-1-i)/n of the duration.
				// With 4 parts and 2 s, the thresholds are 1.5, 1.0, 0.5 and 0 s, so the last part
				// breaks only once the time goes negative.
				if (!isPartBroken[i] && collapseTime < (brokenParts.Length - 1 - i) * collapseTimeStart / brokenParts.Length) 
				{
					BreakPart (i);
				}
			}

			if (collapseTime <= 0) 
			{
				if (JumperControllerV2.instance.currentPlatform.gameObject.GetInstanceID() == gameObject.GetInstanceID() && !JumperControllerV2.instance.jumping) 
				{
					JumperControllerV2.instance.Failed (true);
					hasAnimal = false;
				}

				Break ();
			}
		}
	}

	public void BreakPart(int index)
	{
		if (hasAnimal) 
		{
			SoundController.instance.PlaySound (Sounds.GroundBreak);
		}

		isPartBroken [index] = true;
		brokenParts [index].isKinematic = false;
		brokenParts [index].AddForce (Vector2.down * breakImpulse, ForceMode2D.Impulse);
		// Even-indexed parts spin one way and odd-indexed parts the other, so neighbouring pieces
		// tumble apart.
		brokenParts [index].AddTorque (breakTorque * (index % 2 == 0 ? -1 : 1) , ForceMode2D.Impulse);
	}

	public void Break()
	{
		broken = true;
	}
}
