using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Traceback.Singletons;

namespace Soomla.Traceback {

	/// <summary>
	/// This class handles all the communication with Android's native code.
	/// You can use this class to change the behavior of the native code according
	/// to your needs.
	///
	/// IMPORTANT - Before doing anything here you should know how C# communicates with Java 
	/// through JNI look it up, it is very simple
	/// We have attempted here to create a simple interface to it
	/// </summary>
	public class SoomlaTraceback : CodeGeneratedSingleton {

		private static readonly GameObject soomlaGameObject = new GameObject("SoomlaTraceback");

		/* Private Members */
		private const string TAG = "SOOMLA Traceback";

		private const bool DEBUG = false;

		private static ISoomlaAdsCustomDataWrapper adsCustomDataWrapper;

		public static void setAdsCustomData(ISoomlaAdsCustomData customDataCallback)
		{
			adsCustomDataWrapper = new AndroidAdsCustomDataWrapper();
			adsCustomDataWrapper.setAdsCustomData(customDataCallback);
		}

		protected override bool DontDestroySingleton {
			get {
				return true;
			}
		}

		protected override void InitAfterRegisteringAsSingleInstance() {
			base.InitAfterRegisteringAsSingleInstance();
		}

		/// <summary>
		/// Initializes Soomla Traceback with a basic configuration
		/// </summary>
		public static void Initialize(string appKey) {
#pragma warning disable 618
			Initialize(appKey, false);
#pragma warning restore 618
		}

		[Obsolete("Initialize(string appKey, bool testMode) is deprecated, please use Initialize(string appKey, SoomlaConfig soomlaConfig) instead.")]
		public static void Initialize(string appKey, bool testMode) {
#pragma warning disable 618
			Initialize(appKey, testMode, true);
#pragma warning restore 618
		}

		[Obsolete("Initialize(string appKey, bool testMode, bool validateVersions) is deprecated, please use Initialize(string appKey, SoomlaConfig soomlaConfig) instead.")]
		public static void Initialize(string appKey, bool testMode, bool validateVersions) {
			Initialize(appKey, null, false, testMode, validateVersions, true, true, null, null, false, SoomlaLogLevel.INFO);
		}

		[Obsolete("InitializeWithUserId(string appKey, string userId) is deprecated, please use InitializeWithUserId(string appKey, SoomlaConfig soomlaConfig) instead.")]
		public static void InitializeWithUserId(string appKey, string userId) {
#pragma warning disable 618
			InitializeWithUserId(appKey, userId, false);
#pragma warning restore 618
		}

		[Obsolete("InitializeWithUserId(string appKey, string userId, bool testMode) is deprecated, please use InitializeWithUserId(string appKey, SoomlaConfig soomlaConfig) instead.")]
		public static void InitializeWithUserId(string appKey, string userId, bool testMode) {
#pragma warning disable 618
			InitializeWithUserId(appKey, userId, testMode, true);
#pragma warning restore 618
		}

		[Obsolete("InitializeWithUserId(string appKey, string userId, bool testMode) is deprecated, please use InitializeWithUserId(string appKey, SoomlaConfig soomlaConfig, bool validateVersions) instead.")]
		public static void InitializeWithUserId(string appKey, string userId, bool testMode, bool validateVersions) {
			Initialize(appKey, userId, true, testMode, validateVersions, true, true, null, null, false, SoomlaLogLevel.INFO);
		}

		/// <summary>
		/// Initializes Soomla Traceback according to a configuration given by soomlaConfig.
		/// The init result will be received via "initCallback" of soomlaConfig
		/// </summary>
		public static void Initialize(string appKey, SoomlaConfig soomlaConfig) {
			Initialize(appKey,
					   soomlaConfig.UserId, soomlaConfig.UserIdSet,
					   soomlaConfig.TestMode, soomlaConfig.ValidateVersions,
					   soomlaConfig.CollectAdvertisingId, soomlaConfig.SendAttributionData,
					   soomlaConfig.InitCallback, soomlaConfig.SdkConfigCallback,
					   soomlaConfig.LoadConnectorsAfterConfig, soomlaConfig.LogLevel);
		}

		private static void Initialize(string appKey, string userId, bool userIdSet, bool testMode,
									   bool validateVersions, bool collectAdvertisingId, bool sendAttributionData,
									   ISoomlaInitCallback initCallback, ISoomlaSdkConfigCallback sdkConfigCallback,
									   bool loadConnectorsAfterConfig, SoomlaLogLevel logLevel)
		{
			UnitySingleton.GetSynchronousCodeGeneratedInstance<SoomlaTraceback>();

			var initCallbackWrapper = soomlaGameObject.AddComponent<SoomlaInitCallbackWrapper>();
			initCallbackWrapper.InitCallback = initCallback;
			var sdkConfigCallbackWrapper = soomlaGameObject.AddComponent<SoomlaSdkConfigCallbackWrapper>();
			sdkConfigCallbackWrapper.SdkConfigCallback = sdkConfigCallback;

			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.LogUtils")) {
				soomla.SetStatic ("logDebug", DEBUG);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
			TracebackUtils.LogDebug (TAG, "SOOMLA/UNITY Initializing Traceback");

			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				var activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				var androidLogLevel = new AndroidJavaClass("com.soomla.traceback.SoomlaLogLevel").CallStatic<AndroidJavaObject>("fromInt", (int) logLevel);
				soomla.CallStatic ("initialize", activity, appKey, userId, userIdSet, testMode, validateVersions, collectAdvertisingId, sendAttributionData, loadConnectorsAfterConfig, androidLogLevel);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		/// Changes the user ID.
		/// </summary>
		/// <param name="userId">The new user ID to set.</param>
		public static void ChangeUserId(string userId) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic("changeUserId", userId);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		/// Set an extra user ID to the device.
		/// </summary>
		/// <param name="userId">The extra user id to add to this device</param>
		public static void AddExtraUserId(string userId) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic("addExtraUserId", userId);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		/// Set user consent status
		/// </summary>
		/// <param name="userConsent">User's consent permission (true = consent, false = don't consent) </param>
		public static void SetUserConsent(bool userConsent) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic ("setUserConsent", userConsent);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		///  Add tags
		/// </summary>
		public static void AddTags(List<string> tags) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic("addTags", jsonStringFromList(tags));
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		///  Remove tags
		/// </summary>
		public static void RemoveTags(List<string> tags) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic("removeTags", jsonStringFromList(tags));
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		/// <summary>
		/// Notify Traceback that an in-app purchase event has completed in your game
		/// </summary>
		public static void OnInAppPurchaseCompleted(string itemId, double amount, string currency) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				soomla.CallStatic ("onInAppPurchaseCompleted", itemId, amount, currency);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		#region Bring your own ads
		
		/// <summary>
		/// Call this function when you are displaying an ad in your game.
		/// </summary>
		/// <param name="adNetwork">Ad network name</param>
		/// <param name="adType">Ad type</param>
		/// <param name="extraFields">Extra ad display related custom data</param>
		public static void OnAdDisplayed(string adNetwork, AdvertisingAdType adType, JSONObject extraFields) {
			if (!isValidAdNetworkName(adNetwork)) {
				TracebackUtils.LogError(TAG, "Ad network can not be null or empty.");
				return;
			}
			initJsonIfNull(ref extraFields);
			callBringYourOwnAdsAndroidMethod("onAdDisplayed", adNetwork, adType, extraFields);
		}

		/// <summary>
		/// Call this function when your ad is clicked by a player
		/// </summary>
		/// <param name="adNetwork">Ad network name</param>
		/// <param name="adType">Ad type</param>
		/// <param name="extraFields">Extra ad display related custom data</param>
		public static void OnAdClicked(string adNetwork, AdvertisingAdType adType, JSONObject extraFields) {
			if (!isValidAdNetworkName(adNetwork)) {
				TracebackUtils.LogError(TAG, "Ad network can not be null or empty.");
				return;
			}
			TracebackUtils.LogDebug(TAG, "AdNetwork - OK");
			initJsonIfNull(ref extraFields);
			callBringYourOwnAdsAndroidMethod("onAdClicked", adNetwork, adType, extraFields);
		}

		/// <summary>
		/// [Use only with a video AdType] Call this function whenever player completes a video ad without skipping.
		/// </summary>
		/// <param name="adNetwork">Ad network name</param>
		/// <param name="adType">Ad type</param>
		/// <param name="extraFields">Extra ad display related custom data</param>
		public static void OnVideoCompleted(string adNetwork, AdvertisingAdType adType, JSONObject extraFields) {
			if (!isValidAdNetworkName(adNetwork)) {
				TracebackUtils.LogError(TAG, "Ad network can not be null or empty.");
				return;
			}
			initJsonIfNull(ref extraFields);
			callBringYourOwnAdsAndroidMethod("onVideoCompleted", adNetwork, adType, extraFields);
		}

		/// <summary>
		/// Call this function when a player exits an ad.
		/// </summary>
		/// <param name="adNetwork">Ad network name</param>
		/// <param name="adType">Ad type</param>
		/// <param name="extraFields">Extra ad display related custom data</param>
		public static void OnAdClosed(string adNetwork, AdvertisingAdType adType, JSONObject extraFields) {
			if (!isValidAdNetworkName(adNetwork)) {
				TracebackUtils.LogError(TAG, "Ad network can not be null or empty.");
				return;
			}
			initJsonIfNull(ref extraFields);
			callBringYourOwnAdsAndroidMethod("onAdClosed", adNetwork, adType, extraFields);
		}

		private static void callBringYourOwnAdsAndroidMethod(string method, string adNetwork, AdvertisingAdType adType, JSONObject extraFields) {
			AndroidJNI.PushLocalFrame (100);
			using (var soomla = new AndroidJavaClass ("com.soomla.traceback.unity.SoomlaTraceback")) {
				var extraFieldsJavaObject = new AndroidJavaObject("org.json.JSONObject", extraFields.ToString());
				var adTypeAndroid = new AndroidJavaClass("com.soomla.traceback.Advertising$AdType").CallStatic<AndroidJavaObject>("fromInt", (int) adType);

				soomla.CallStatic(method, adNetwork, adTypeAndroid, extraFieldsJavaObject);
			}
			AndroidJNI.PopLocalFrame (IntPtr.Zero);
		}

		private static void initJsonIfNull(ref JSONObject json) {
			if (json == null) {
				json = new JSONObject(JSONObject.Type.OBJECT);
			}
		}
		#endregion

		private static bool isValidAdNetworkName(string adNetworkName) {
			return !string.IsNullOrEmpty(adNetworkName);
		}

		private static string jsonStringFromList(List<string> list) {
			if (list == null || list.Count == 0) {
				return "";
			}

			var json = new JSONObject();
			foreach (var listItem in list) {
				json.Add(listItem);
			}

			return json.ToString();
		}
	}
}
