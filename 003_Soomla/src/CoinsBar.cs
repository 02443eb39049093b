/*
 * Keeps the player's coin total and animates earned coins. AddCoins spawns a coin prefab through
 * whichever minigame controllers exist and queues it. Update flies each queued coin to the bar
 * over half a second, then credits its amount, saves the total under the "Coins" PlayerPrefs key
 * and refreshes the shop and hat views. RemoveCoins deducts at once, and CoinsNotEnough only plays
 * the colour and scale feedback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsBar : MonoBehaviour {
	public Button addCoinsButton;
	public LerpColor lerpColor;
	public LerpScale lerpScale;
	public Text text;
	public int value;
	/// <summary>
	/// Coins still in flight; AddCoins adds to this list and Update removes each coin once it
	/// lands.
	/// </summary>
	private List<Coin> coins;
	private Vector3 EndPoint;

	// Use this for initialization
	private void Start () {
		coins = new List<Coin>();
	}

	// Update is called once per frame
	private void Update () {

		if (BasketballGameController.instance == null)
		{
			// The coin's flight target is offset 7 units along x from the bar, except during a
			// basketball game, when it is the bar's own position.
			EndPoint = new Vector3(7, 0, 0) + transform.position;
		}
		else
		{
			EndPoint = new Vector3(0, 0, 0) + transform.position;
		}

		for (int i = 0; i < coins.Count; i++)
		{
			float timeDelta = Time.time - coins[i].time;
			// The lerp factor is elapsed time over 0.5 s: a coin spawned at t=10 is halfway at
			// t=10.25 and arrives at t=10.5. Lerp clamps any factor above 1.
			coins[i].gameObject.transform.position = Vector3.Lerp(coins[i].origin, EndPoint, timeDelta / 0.5f);

			if (timeDelta >= 0.5f)
			{
				value += coins[i].amount;
				text.text = value.ToString();

				SoundController.instance.PlaySound(Sounds.EarnCoin);

				PlayerPrefs.SetInt("Coins", value);

				if (World.instance != null)
				{
					World.instance.CheckForItemsToBuy();
					World.instance.RefreshShop();
				}

				if (PostcardController.instance != null)
				{
					PostcardController.instance.InitHats();
				}

				Destroy(coins[i].gameObject);
				// After RemoveAt the next coin slides into index i, so the decrement keeps it from
				// being skipped.
				coins.RemoveAt(i);
				i--;
			}
		}
	}
	
	public void RemoveCoins(int amount)
	{
		value -= amount;
		text.text = value.ToString();

		PlayerPrefs.SetInt("Coins", value);
	}

	public void CoinsNotEnough()
	{
		lerpColor.StartLerp();
		lerpScale.StartLerp();
	}

	public void AddCoins(int amount, Vector3 pos)
	{
		// The world point is converted to screen pixels because the first three branches parent
		// the coin to a UI canvas. The basketball and postcard branches use the world point
		// unchanged.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);

		if(JumperControllerV2.instance != null)
        {
			GameObject go = Instantiate(JumperControllerV2.instance.prefabFXCoin, screenPos, Quaternion.identity);
			go.transform.SetParent(JumperControllerV2.instance.canvas.transform);
			go.transform.localScale = new Vector3(1F, 1F, 1F);
			Coin coin = go.GetComponent(typeof(Coin)) as Coin;
			coin.amount = amount;
			coin.origin = go.transform.position;
			coin.time = Time.time;
			coins.Add(coin);
			return;
		}

		if (SequenceController.instance != null)
		{
			GameObject go = Instantiate(SequenceController.instance.prefabCoin,screenPos, Quaternion.identity);
			go.transform.SetParent(SequenceController.instance.canvas.transform);
			go.transform.localScale = new Vector3(1F, 1F, 1F);
			Coin coin = go.GetComponent(typeof(Coin)) as Coin;
			coin.amount = amount;
			coin.origin = go.transform.position;
			coin.time = Time.time;
			coins.Add(coin);
			return;
		}

		// The first two branches return after spawning, but this one and the two below do not.
		// Each of these three controllers that exists therefore spawns its own coin, and each coin
		// is credited separately.
		if (World.instance != null)
		{
			GameObject go = Instantiate(World.instance.prefabCoin,screenPos, Quaternion.identity);
			go.transform.SetParent(World.uiContainer.transform);
			go.transform.localScale = new Vector3(1F, 1F, 1F);
			Coin coin = go.GetComponent(typeof(Coin)) as Coin;
			coin.amount = amount;
			coin.origin = go.transform.position;
			coin.time = Time.time;
			coins.Add(coin);
		}

		if(BasketballGameController.instance != null)
        {
			screenPos = pos;
			GameObject go = Instantiate(BasketballGameController.instance.prefabCoin, screenPos,Quaternion.identity);
			go.transform.SetParent(BasketballGameController.instance.canvas.transform,true);
			go.transform.localScale = new Vector3(1F, 1F, 1F);
			Coin coin = go.GetComponent(typeof(Coin)) as Coin;
			coin.amount = amount;
			coin.origin = go.transform.position;
			coin.time = Time.time;
			coins.Add(coin);
		}

		if (PostcardController.instance != null)
		{
			screenPos = pos;
			GameObject go = Instantiate(PostcardController.instance.prefabCoin, screenPos, Quaternion.identity);
			go.transform.SetParent(PostcardController.instance.canvas.transform);
			go.transform.localScale = new Vector3(1F, 1F, 1F);
			Coin coin = go.GetComponent(typeof(Coin)) as Coin;
			coin.amount = amount;
			coin.origin = go.transform.position;
			coin.time = Time.time;
			coins.Add(coin);
		}

	}
}
