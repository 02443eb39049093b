/*
 * Turns off the claim button's component every time this object becomes enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonCheck : MonoBehaviour
{
	public Button claimButton;
	public int id;
	
	private void OnEnable()
	{
		claimButton.enabled = false;
	}
}
