/*
 * Holds app-wide constants and the static checks that gate ads and purchases. Purchase checks turn
 * a store key into a product id through StoreTemplate and ask WJUtils, passing the GetAll product
 * id as a second id. The DEBUG flag makes these checks report true. Ad calls first consult
 * IsAdsRemoved, which depends on the GetAll purchase. ShowAds stores the last banner position for
 * GetAdsLastPos, ShowAdsLastPos and the banner-following components, and prices are read from the
 * product list that WJUtils returns.
 */
using System.Collections.Generic;
using UnityEngine;
using LBLibraryUnityUGUI;

/// URL
public partial class Common{ 

	// App URL
	public const string URL_LIKE_US 		= "https://v.douyin.com/Example/";
	public const string URL_FOR_PARENTS 	= "https://www.kidsstudio.example/for_parents_android_zh.html"; 
	public const string FACEBOOK_APPID 		= "YOUR_FACEBOOK_APP_ID";
	public const string FACEBOOK_SHARE 	    = "";
	public const string SAVETO_ALBUM_FOLDER = "Fluvsies";

	// App setting 	
	public const string PACKAGE_NAME  		= "com.kidsstudio.fluvsies.cn";
	public const string DESCRIPTION_NAME    = "萌宠总动员";
	public const string THIS_APP_ID 		= "YOUR_APP_ID"; // 100000000 -- 999999999 
	public const string THIS_APP_STORE_URL    = "market://details?id=com.kidsstudio.fluvsies.cn";
	public const string THIS_APP_STORE_URL_LONG  = "market://details?id=com.kidsstudio.fluvsies.cn";
    public const string GOOGLE_ADS_ID = "YOUR_ADMOB_BANNER_ID";
	public const string GOODLE_ADS_ID_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_ID";
	/// <summary>
	/// Fields are separated by '|'; ContactUs appends the app version name, so the text ending in "
	/// V" is followed directly by the version.
	/// </summary>
	public const string EMAIL_FEEDBACK 	    = "contact@kidsstudio.example|关于萌宠总动员!(安卓)的反馈 V";
	/// <summary>
	/// Pipe-separated fields, starting with an empty first field.
	/// </summary>
	public const string EMAIL_SHARE 		= "|萌宠总动员!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: market://details?id=com.kidsstudio.fluvsies.cn|";
	public const string RATE_TITLE 		    = "";
	public const string RATE_MESSAGE 		= "If you like this game please rate it to keep free updates coming. Thanks!";
	public const string RATE_URL 			= "market://details?id=com.kidsstudio.fluvsies.cn"; 
	// Android	
	public const bool RATE_NEW_VERSION_RATE_AGAIN 		= false; // rate again after updated
	public const string URL_MOREGAME_DEF = "market://search?q=kidsstudio&c=apps";
}



public partial class Common{
	/// <summary>
	/// When true, ShowAds does nothing and GetAdsRealSize reports zero, which makes BannerLogic
	/// return its elements to their start positions.
	/// </summary>
	public static bool CHANNEL_TEST = false;

	/// <summary>
	/// Makes every purchase check below report true, except IsInAppPurchased.
	/// </summary>
	public static bool DEBUG = false;

	/// <summary>
	/// 决定物品是否可免费获得
	/// </summary>
	private static bool sIsGetFreeType1 = true;

	/// <summary>
	/// 购买了所有道具，包含广告移除
	/// </summary>
	/// <returns><c>true</c>, if in app purchased was ised, <c>false</c> otherwise.</returns>
	public static bool IsInAppPurchased(){
		return WJUtils.IsInAppPurchased (StoreTemplate.Tem ("GetAll").IapId, null);
	}

	/// <summary>
	/// 判断游戏是否解锁
	/// </summary>
	/// <returns><c>true</c>, if is game purchased was ised, <c>false</c> otherwise.</returns>
	public static bool IsGamePurchased(){
		if (Common.DEBUG) {
			return true;
		}
		// Every check but IsInAppPurchased passes the GetAll product id as the second argument to
		// WJUtils.
		return WJUtils.IsInAppPurchased (StoreTemplate.Tem ("Game").IapId, StoreTemplate.Tem ("GetAll").IapId);
	}

	public static bool IsGamePurchased(StoreTemplate tp, string storeKey = null){
		if (Common.DEBUG) {
			return true;
		}

		// A passed template takes priority, and storeKey is looked up only when the template is
		// null.
		if (tp == null && !string.IsNullOrEmpty (storeKey)) {
			tp = StoreTemplate.Tem (storeKey);
		}

		// A template that can't be found counts as purchased, so an unknown key unlocks its
		// content.
		return (tp == null) ? true : WJUtils.IsInAppPurchased (tp.IapId, StoreTemplate.Tem ("GetAll").IapId);
	}

	/// <summary>
	/// 判断组件或游戏是否解锁
	/// </summary>
	/// <returns><c>true</c>, if purchased was ised, <c>false</c> otherwise.</returns>
	public static bool IsPurchased(string storeKey = null){
		if (Common.DEBUG) {
			return true;
		}

		StoreTemplate tp = null;
		if (!string.IsNullOrEmpty (storeKey)) {
			tp = StoreTemplate.Tem (storeKey);
		}
		// An empty or null key also leaves tp null and returns true.
		return (tp == null) ? true : WJUtils.IsInAppPurchased (tp.IapId, StoreTemplate.Tem ("GetAll").IapId);
	}

	public static bool IsPurchasedIapId (string iapId)
	{
		if (Common.DEBUG) {
			return true;
		}
		// A null id counts as purchased.
		return (iapId == null) ? true : WJUtils.IsInAppPurchased (iapId, StoreTemplate.Tem ("GetAll").IapId);
	}
	public static bool IsItemsPurchased()
	{
		if (Common.DEBUG) {
			return true;
		}
		StoreTemplate tp = StoreTemplate.Tem ("Items");
		return (tp == null) ? true : WJUtils.IsInAppPurchased (tp.IapId, StoreTemplate.Tem ("GetAll").IapId);
	}

	public static bool IsGetFreeType1 ()
	{
		return sIsGetFreeType1;
	}

	/// <summary>
	/// Gets the iap price.
	/// </summary>
	/// <returns>The iap price.</returns>
	public static string GetIapGetAllPrice(){
		return GetProductPriceByIapId(StoreTemplate.Tem("GetAll").IapId);
	}
	public static string GetIapPrice(string storeKey){
		return GetProductPriceByIapId(StoreTemplate.Tem(storeKey).IapId);
	}

	public static bool IsGetFreeRewardVideoReady()
    {
		// Returns false only when no reward video is ready, forced free items are off or the
		// network is down, and the channel is neither of the two named ones. For example, with no
		// video ready, forcing off and another channel, the result is false; with a video ready,
		// the result is always true.
		if(!WJUtils.IsGetFreeRewardVideoReady (false, "")){
			if (!TORVILOR.WJChannelUtils.IsForceGetFreeItem () || !WJUtils.IsNetworkAvailable ()) {
				if (WJUtils.GetChannelName () != "HUAWEI" && WJUtils.GetChannelName () != "HUAWEI_GAME") {
					return false;
				}
			}
		}
        return true;
    }

    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="adPos"></param>
    public static void ShowAds(AdsPosition adPos)
    {
        if (CHANNEL_TEST) 
			return;

        if (Common.IsAdsRemoved())
        {
            return;
        }
        // The position is recorded only when an ad is actually requested, so removed ads or test
        // mode leave the previous value.
        s_lastAdPos = adPos;
        // Top maps to -1 and Bottom to -2 in the last argument.
        int adLevel = (adPos == AdsPosition.Top) ? -1 : -2;
        WJUtils.ShowAds("", '5', -2, adLevel);
    }
	/// <summary>
	/// Bottom until the first ShowAds call.
	/// </summary>
	static AdsPosition s_lastAdPos = AdsPosition.Bottom;

	public static AdsPosition GetAdsLastPos()
    {
		return s_lastAdPos;
	}

	public static void ShowAdsLastPos(){
		ShowAds (s_lastAdPos);
	}

	/// <summary>
	/// A zero size is how BannerLogic recognises that there is no banner.
	/// </summary>
	public static Vector2 GetAdsRealSize()
    {
		if (CHANNEL_TEST) 
			return Vector2.zero;

        if (Common.IsAdsRemoved())
        {
            return Vector2.zero;
        }
        return WJUtils.GetAdsRealSize('5');
    }

	public enum AdsPosition{
		Top,
		Bottom
	}

	public static bool IsAdsRemoved()
    {
        // Ads count as removed either when the library reports it, or when GetAll is bought and
        // the channel allows a purchase to remove ads.
        return WJUtils.IsAdsRemoved() || (IsInAppPurchased() && TORVILOR.WJChannelUtils.IsAllowIapRemoveAds());
    }
    public static bool IsAdsReallyVisible()
    {
        return WJUtils.IsAdsReallyVisible();
    }

    /// <summary>
    /// The three ShowChartBoost methods differ only in the level they pass, and each skips the call
    /// when ads are removed.
    /// </summary>
    public static void ShowChartBoostOutGame()
    {
        if (!Common.IsAdsRemoved())
        {
            TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.outGame);
        }
    }

    public static void ShowChartBoostInGame()
    {
        if (!Common.IsAdsRemoved())
        {
            TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.inGame);
        }
    }

    public static void ShowChartBoostResume()
    {
        if (!Common.IsAdsRemoved())
        {
            TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.resume);
        }
    }

    /// <summary>
    /// Gets the iap price.
    /// </summary>
    /// <returns>The iap price.</returns>
    /// <param name="productInfoList">Product info list.</param>
    /// <param name="iapId">Iap identifier.</param>
    public static string GetProductPriceByIapId(List<object> productInfoList, string iapId)
    {
        // Linear scan in which each entry must be a dictionary with "productID" and
        // "productPrice". The first match wins, and the scan returns "unknown" when no entry
        // matches. An entry without these keys throws KeyNotFoundException.
        for (int i = 0; i < productInfoList.Count; i++)
        {
            Dictionary<string, object> info = (Dictionary<string, object>)productInfoList[i];
            if ((string)info["productID"] == iapId)
            {
                return (string)info["productPrice"];
            }
        }
        return "unknown";
    }

    /// <summary>
    /// Gets the iap price by iap identifier.
    /// </summary>
    /// <returns>The iap price by iap identifier.</returns>
    /// <param name="iapId">Iap identifier.</param>
    public static string GetProductPriceByIapId(string iapId)
    {
        return GetProductPriceByIapId((List<object>)WJUtils.GetProductInfoList(), iapId);
    }
    //是否新安卓规则
    public static bool IsNewAndroidRule()
    {
        // False when the library doesn't use the new rule or the channel is one named value, true
        // otherwise.
        if (!WJUtils.IsUseNewAndroidAdRule() || WJUtils.GetChannelName() == "HUAWEI")
        {
            return false;
        }
        return true;
    }
}
