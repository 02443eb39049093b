// Stand-in for the publisher's ad/platform SDK: WJUtils. Reward videos are always ready and close rewarded on the
// next frame; purchases answer not purchased; banners and interstitials record their state and raise their events;
// the more-game dialog raises its show event, and its hide event on the next frame; links, dialogs and reports print
// one line. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using TORVILOR;
using UnityEngine;

public static class WJUtils
{
    static bool s_BannerShown, s_AdsRemoved;

    public static event Action<string, int> OnGetFreeRewardVideoClose;
    public static event Action OnBannerShow, OnBannerHide, OnInterstitialStart, OnInterstitialStop, OnMoreGameShow, OnMoreGameHide;

    public static void Start(string appId, string appSecret) => SdkSettings.Say("started " + appId);
    public static void SetTorvilorNativeAndroidVersion(int version) { }
    public static bool IsUseNewAndroidAdRule() => false;
    public static string GetChannelName() => SdkSettings.Get("CHANNEL", "GOOGLE_PLAY");
    public static bool IsNetworkAvailable() => SdkSettings.Get("NETWORK", "1") != "0";
    public static void SetIapDisabled(bool disabled) { }
    public static void SetAdsRemoved(bool removed) => s_AdsRemoved = removed;
    public static bool IsAdsRemoved() => s_AdsRemoved;
    public static string GetThisAppVerName() => SdkSettings.Get("VERSION", "1.0");
    public static string GetAppBundleID() => SdkSettings.Get("BUNDLE_ID", "com.example.petgame");
    public static string GetDeviceUID() => SdkSettings.Get("DEVICE_ID", "player-device");

    static readonly Dictionary<int, string> s_Actions = new Dictionary<int, string>
    {
        [(int)WJCommon.WJCallActionEnum.WJCallAction_InitializeServices] = "services initialised",
        [2] = "feedback mail",
        [16] = "exit dialog",
        [7000] = "more exciting",
    };

    public static void CallAction_Void(int id, string arg)
        => SdkSettings.Say((s_Actions.TryGetValue(id, out string what) ? what : "action " + id) + (string.IsNullOrEmpty(arg) ? "" : " " + arg));

    /// <summary>148: the rate-us reward settings as JSON.</summary>
    public static string CallAction_Retstr(int id, string arg) => id == 148 ? "{\"ifButtShow\":true,\"buttCloseCountdown\":5}" : "";

    /// <summary>Ready unless offline (PLAYER_NETWORK=0), when no video can load.</summary>
    public static bool IsGetFreeRewardVideoReady(bool isCheckVideo = true, string key = "") => IsNetworkAvailable();

    /// <summary>Plays the video: on the next frame the key is unlocked and the close event says rewarded.</summary>
    public static void PlayGetFreeRewardVideo(string key, bool isVideo = false)
    {
        SdkSettings.Say("reward video " + key);
        NextFrame(() =>
        {
            SetGetFreeUnlocked(key, true);
            OnGetFreeRewardVideoClose?.Invoke(key, 1);
        });
    }

    /// <summary>Runs an action once, after the next frame's updates.</summary>
    static void NextFrame(Action action)
    {
        int frame = Time.frameCount;
        void Run()
        {
            if (Time.frameCount == frame) return;
            Host.AfterUpdate -= Run;
            action();
        }
        Host.AfterUpdate += Run;
    }

    public static bool IsGetFreeUnlocked(string key) => SdkSettings.Unlocks.TryGetValue(key, out bool v) && v;

    public static void SetGetFreeUnlocked(string key, bool unlocked)
    {
        var all = SdkSettings.Unlocks;
        all[key] = unlocked;
        SdkSettings.Unlocks = all;
    }

    /// <summary>The store stand-in: nothing is ever purchased.</summary>
    public static bool IsInAppPurchased(string iapId, string getAllId) => false;

    public static object GetProductInfoList() => new List<object>();

    public static void ShowAds(string id, char type, int x, int y)
    {
        SdkSettings.Say("banner shown at " + y);
        s_BannerShown = true;
        OnBannerShow?.Invoke();
    }

    public static void HideAds()
    {
        if (s_BannerShown) SdkSettings.Say("banner hidden");
        s_BannerShown = false;
        OnBannerHide?.Invoke();
    }

    /// <summary>An interstitial shows: the start event now, the stop event on the next frame (it is closed at once).</summary>
    internal static void ShowInterstitial(string where)
    {
        SdkSettings.Say("interstitial " + where);
        OnInterstitialStart?.Invoke();
        NextFrame(() => OnInterstitialStop?.Invoke());
    }

    public static bool IsAdsReallyVisible() => s_BannerShown;
    public static Vector2 GetAdsRealSize(char type) => s_BannerShown ? new Vector2(640f, 100f) : Vector2.zero;

    public static void OpenURL(string url, bool inApp = false) => SdkSettings.Say("OpenURL " + url);
    public static void ShowForParentDialog(string appId, string url) => SdkSettings.Say("for-parents dialog " + url);
    public static void ShowMessageBox(string message) => SdkSettings.Say("message " + message);
    public static bool IsMoreGameEnabled() => true;
    public static void InitPromote() => SdkSettings.Say("promote initialised");
    public static void ReportMoreGameShow(string where) => SdkSettings.Say("more-game shown " + where);
    public static void ReportMoreGameClick(string where) => SdkSettings.Say("more-game click " + where);
    /// <summary>The more-game dialog shows: the show event now, the hide event on the next frame (it is closed at once).</summary>
    public static void ShowMoreGameDialog()
    {
        SdkSettings.Say("more-game dialog");
        OnMoreGameShow?.Invoke();
        NextFrame(() => OnMoreGameHide?.Invoke());
    }
    public static void Native_Callback(string message) => SdkSettings.Say("native " + message);
}
