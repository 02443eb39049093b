/*
 * Pushes a list of UI elements clear of the advertising banner and back again. Start records each
 * element's original anchored y. While showAds is set, Update eases each element up for a bottom
 * banner or down for a top one, by the banner height in canvas units. When no banner size or
 * visibility is reported, it snaps the elements back instead. ShowBanner finds the scene's
 * instance, asks Common to show the ad, and then either switches the easing on or resets the
 * elements through ResetMoveObj.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BannerLogic : MonoBehaviour 
{
    public bool showAds;
	public List<RectTransform> moveObjs;
    public Common.AdsPosition adPos;

    /// <summary>
    /// Original y of each element, indexed like moveObjs and filled once in Start, so an element
    /// added later has no entry.
    /// </summary>
    List<float> _startY = new List<float>();

    // Use this for initialization
    void Start () 
	{
		if (moveObjs.Count > 0) 
		{
			for (int i = 0; i < moveObjs.Count; i++) 
			{
				_startY.Add (moveObjs [i].anchoredPosition.y);	
			}
		}
	}
	
	void Update () 
	{
		if (moveObjs.Count > 0 && showAds) 
		{
			Vector2 size = Common.GetAdsRealSize ();
			if (size == Vector2.zero || !WJUtils.IsAdsReallyVisible ()) 
			{
				// move to start position
				for (int i = 0; i < moveObjs.Count; i++) 
				{
					// A single item being dragged or returning ends the whole frame, so the
					// elements after it are not moved either.
					if(moveObjs[i].GetComponent<ItemBehaviour>() != null){
						if(moveObjs[i].GetComponent<ItemBehaviour>().state == ItemState.Dragging || moveObjs[i].GetComponent<ItemBehaviour>().state == ItemState.Returning){
							return ;
						}
					}
					moveObjs [i].anchoredPosition = new Vector2(moveObjs [i].anchoredPosition.x, _startY[i]);
				}
				return;
			}

            for (int i = 0; i < moveObjs.Count; i++)
            {
                if (moveObjs[i].GetComponent<ItemBehaviour>() != null)
                {
                    if (moveObjs[i].GetComponent<ItemBehaviour>().state == ItemState.Dragging || moveObjs[i].GetComponent<ItemBehaviour>().state == ItemState.Returning)
                    {
                        return;
                    }
                }
                
                CanvasScaler scaler = moveObjs[i].GetComponentInParent<CanvasScaler>();
                // Converts the banner's pixel height into canvas reference units: a 150 px banner
                // on a 1500 px screen with reference height 1536 gives 153.6.
                float offset = size.y / Screen.height * scaler.referenceResolution.y;
				if (adPos == Common.AdsPosition.Bottom) 
				{
					// move up
					if (moveObjs [i].anchoredPosition.y < _startY [i] + offset) 
					{
						// Each frame adds 6% of the offset, so the element reaches its target in
						// about 17 frames.
						moveObjs [i].anchoredPosition = new Vector3 (moveObjs [i].anchoredPosition.x, moveObjs [i].anchoredPosition.y + 0.06f * offset);
					}
				} 
				else 
				{
					// move down
					if (moveObjs [i].anchoredPosition.y > _startY [i] - offset) 
					{
						moveObjs [i].anchoredPosition = new Vector3 (moveObjs [i].anchoredPosition.x, moveObjs [i].anchoredPosition.y - 0.06f * offset);
					}
				}
			}
		}
	}

	/// <summary>
	/// Without a BannerLogic in the scene nothing happens, and the ad is not requested either.
	/// </summary>
	public static void ShowBanner(Common.AdsPosition adsPosition, bool resetMoveObj = false)
    {
		BannerLogic banner = GameObject.FindObjectOfType<BannerLogic> ();
		if (banner != null) 
		{
			Common.ShowAds (adsPosition);
			Debug.LogError(adsPosition+"------->>");
			if (!resetMoveObj) 
			{
				banner.showAds = true;
			}
			else
			{
				banner.ResetMoveObj();
			}
           
		}
	}

	/// <summary>
	/// Clears showAds so Update stops easing, then snaps every element to the y recorded in Start.
	/// </summary>
	public void ResetMoveObj()
	{
		showAds = false;
        for (int i = 0; i < moveObjs.Count; i++)
        {
            moveObjs[i].anchoredPosition = new Vector2(moveObjs[i].anchoredPosition.x, _startY[i]);
        }
		
	}
}
