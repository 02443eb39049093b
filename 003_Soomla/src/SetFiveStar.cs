/*
 * Points the rating script at Common.RATE_URL; when rating finishes, it adds 30 coins at this
 * object's position and hides the object.
 */
using UnityEngine;

public class SetFiveStar : MonoBehaviour {
	public FiveStarRateScript fiveStar;

	void Awake()
	{
		if (fiveStar != null) 
		{
			fiveStar.url = Common.RATE_URL;
			fiveStar.OnFinishRate = delegate() 
			{
                World.coinsBar.AddCoins(30, transform.position);
				gameObject.SetActive(false);
			};
		}
	}
}
