/*
 * Slides its RectTransform by one banner height while a banner is visible, and back when it isn't.
 * A Top-anchored element moves down only when the last banner was shown at the top. A
 * Bottom-anchored element moves up only when the banner was shown at the bottom. Each frame it
 * moves toward the target at a fixed speed and stops exactly on it. The x coordinate is always
 * reset to the value recorded in Awake.
 */
using UnityEngine;

public class TorvilorBannerAdRectTransformControl : MonoBehaviour 
{
	public AnchorType m_anchorType;

	protected RectTransform m_rectTransform;

	public Vector3 m_oldPos = Vector3.zero;



	// Use this for initialization
	void Awake () 
	{
		m_rectTransform = GetComponent<RectTransform> ();
		// Rest position, captured once in Awake; every target is measured from it.
		m_oldPos = m_rectTransform.anchoredPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool visible = Common.IsAdsReallyVisible ();
        Vector2 size = Common.GetAdsRealSize ();
        bool isAdsOnTop = Common.GetAdsLastPos () == Common.AdsPosition.Top;
		float moveTime = 0.2f;
		// Speed chosen so the full banner height is covered in 0.2 s. A 100-unit banner at 60 fps
		// moves about 8.3 units per frame. The banner size is used as-is, without BannerLogic's
		// canvas scaling.
		float moveStep = size.y / moveTime * Time.deltaTime;


		Vector2 posNow = m_rectTransform.anchoredPosition;
		if (m_anchorType == AnchorType.Top) 
		{
			// showlogo下移一个ads的高度
			float targetY = m_oldPos.y - size.y;
			if (!isAdsOnTop || !visible)
			{
				targetY = m_oldPos.y;
			}

			if (posNow.y != targetY) 
			{
				if (posNow.y > targetY) 
				{
					float nextY = posNow.y - moveStep;
					// Clamping keeps a step from passing the target, so the posNow.y != targetY
					// check ends the movement.
					if (nextY < targetY) 
					{
						nextY = targetY;
					}
					m_rectTransform.anchoredPosition = new Vector2(m_oldPos.x, nextY);
				} 
				else if (posNow.y < targetY) 
				{
					float nextY = posNow.y + moveStep;
					if (nextY > targetY) 
					{
						nextY = targetY;
					}
					m_rectTransform.anchoredPosition = new Vector2(m_oldPos.x, nextY);
				}
			}
		} 
		else 
		{
			// showlogo上移一个ads的高度
			float targetY = m_oldPos.y + size.y;
			// Mirrors the top case: a top banner or no banner leaves the element at rest.
			if (isAdsOnTop || !visible)
			{
				targetY = m_oldPos.y;
			}

			if (posNow.y != targetY) 
			{
				if (posNow.y > targetY) 
				{
					float nextY = posNow.y - moveStep;
					if (nextY < targetY) 
					{
						nextY = targetY;
					}
					m_rectTransform.anchoredPosition = new Vector2(m_oldPos.x, nextY);
				} 
				else if (posNow.y < targetY) 
				{
					float nextY = posNow.y + moveStep;
					if (nextY > targetY) 
					{
						nextY = targetY;
					}
					m_rectTransform.anchoredPosition = new Vector2(m_oldPos.x, nextY);
				}
			}
		}


	}



	public enum AnchorType
	{
		Top,
		Bottom
	}
}
