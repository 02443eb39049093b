/*
 * Coordinates in-house promotional UI with the app's ads through static state. On the GOOGLE_PLAY
 * channel, InitCallback subscribes to banner, interstitial and more-game show/hide events. Each
 * event updates a flag and calls CheckAdStatus, which rescans the visible big more-game buttons
 * and counts everything on screen. When more than one item is showing, every visible big button is
 * hidden, and the hidden ones are restored once nothing is showing. isMoreGameCanShow reads that
 * count, while ShowAds and ShowInterstitial choose between the local interstitial prefab and the
 * other ad call.
 */
using TORVILOR;
using ContainerCoreMain;
using System.Collections.Generic;
using UnityEngine;

namespace MoreGame
{
    public class PromoteUIManager
    {
        /// <summary>
        /// Buttons hidden by CheckAdStatus; they are re-activated and the list cleared once the
        /// count reaches zero.
        /// </summary>
        private static List<MoreGameBigButton> closedScripts = new List<MoreGameBigButton>();

        /// <summary>
        /// Holds the spawned interstitial; while it exists ShowInterstitial returns false.
        /// </summary>
        private static GameObject instertitialObject;

        private static bool isBannerShow;
        private static bool isMoreGameShow;
        private static bool isBigMoreGameShow;
        private static bool isInterstitialShow;
        private static bool isRewardShow;
        private static MoreGameBigButton[] moregameScripts;
        /// <summary>
        /// The result of the last CheckAdStatus; it stays 0 until one of the handlers has run.
        /// </summary>
        private static int showCount;

        /// <summary>
        /// Each call adds another set of handlers, and on other channels nothing is subscribed.
        /// </summary>
        public static void InitCallback()
        {
            if (WJUtils.GetChannelName() == "GOOGLE_PLAY")
            {
                WJUtils.OnBannerShow += delegate
                {
                    Debug.Log("PROMOTE: OnBannerShow");
                    isBannerShow = true;
                    CheckAdStatus();
                };
                WJUtils.OnBannerHide += delegate
                {
                    Debug.Log("PROMOTE: OnBannerHide");
                    isBannerShow = false;
                    CheckAdStatus();
                };
                WJUtils.OnInterstitialStart += delegate
                {
                    Debug.Log("PROMOTE: OnInterstitialStart");
                    isInterstitialShow = true;
                    CheckAdStatus();
                };
                WJUtils.OnInterstitialStop += delegate
                {
                    Debug.Log("PROMOTE: OnInterstitialStop");
                    isInterstitialShow = false;
                    CheckAdStatus();
                };
                WJUtils.OnMoreGameShow += delegate
                {
                    Debug.Log("PROMOTE: OnMoreGameShow");
                    isMoreGameShow = true;
                    CheckAdStatus();
                };
                WJUtils.OnMoreGameHide += delegate
                {
                    Debug.Log("PROMOTE: OnMoreGameHide");
                    isMoreGameShow = false;
                    CheckAdStatus();
                };
                return;
            }
        }

        private static void CheckMoreGameStatus()
        {

            // FindObjectsOfType skips inactive objects, so buttons already hidden here are not
            // found again and not counted.
            moregameScripts = EmbededMoreGameScript.GetAllVisibleBigMoreGame(null);
            isBigMoreGameShow = moregameScripts.IsNotEmpty<MoreGameBigButton>();
        }

        private static void CheckAdStatus()
        {
            CheckMoreGameStatus();
            // Convert.ToInt16 turns each flag into 1 or 0; a banner plus one visible big button
            // gives 2.
            showCount = System.Convert.ToInt16(isMoreGameShow)+ System.Convert.ToInt16(isBigMoreGameShow) + System.Convert.ToInt16(isBannerShow) + System.Convert.ToInt16(isInterstitialShow);
            Debug.Log("PROMOTE: showing count = " + showCount);

            // A count of exactly one changes nothing. Example: with a banner and a big button the
            // count is 2 and the button is hidden. When the banner hides, the rescan finds no
            // visible button, the count is 0, and the button is restored.
            if (showCount > 1)
            {
                foreach (var moregameScript in moregameScripts)
                {
                    if (moregameScript && moregameScript.gameObject)
                    {
                        Debug.Log("PROMOTE: close " + moregameScript.gameObject.name);
                        moregameScript.gameObject.SetActive(false);
                        closedScripts.Add(moregameScript);
                    }
                }
                return;
            } else if (showCount <= 0 && closedScripts.IsNotEmpty<MoreGameBigButton>())
            {
                foreach (var moregameScript in closedScripts)
                {
                    if (moregameScript && moregameScript.gameObject)
                    {
                        Debug.Log("PROMOTE: open " + moregameScript.gameObject.name);
                        moregameScript.gameObject.SetActive(true);
                    }
                }
                closedScripts.Clear();

            }
        }

        /// <summary>
        /// On GOOGLE_PLAY this also requires that nothing was showing at the last check.
        /// </summary>
        public static bool isMoreGameCanShow
        {
            get
            {
                if (WJUtils.GetChannelName() == "GOOGLE_PLAY")
                {
                    return PromoteManager.Instance.isMoreGameEnabled && showCount <= 0;
                }else
                    return PromoteManager.Instance.isMoreGameEnabled;
            }
        }

        /// <summary>
        /// 展示广告
        /// </summary>
        public static void ShowAds(WJAdUtils.ChartboostLevel location)
        {
            // Random.Range with integers excludes the maximum, so values 0–3 give a one-in-four
            // chance of trying the local interstitial first, falling back to the other ad call if
            // it cannot show.
            if (Random.Range(0, 4) == 0)
            {
                if (ShowInterstitial())
                {
                    return;
                }else
                {
                    WJAdUtils.ShowChartboost(location);
                }
            }else
            {
                WJAdUtils.ShowChartboost(location);
            }
        }

        public static bool ShowInterstitial()
        {
            if (instertitialObject)
            {
                return false;
            }
            if (!PromoteManager.Instance.isInterstitialReady)
            {
                Debug.Log("INTERSTITIAL: failed to show interstitial <--- Not data or cached ready");
                return false;
            }
            // Produces names such as "InterstitialPanelVid_L" for a video in landscape or
            // "InterstitialPanelPic_P" for a picture in portrait.
            string pathFormat = "InterstitialPanel{0}_{1}";
            var isLandscape = Screen.width > Screen.height;
            var isVideo = PromoteManager.Instance.isIntertitialVideo;
            instertitialObject = GameObject.Instantiate(Resources.Load<GameObject>(string.Format(pathFormat, isVideo ? "Vid" : "Pic",
                isLandscape ? "L" : "P")));
            // Kept across scene loads.
            GameObject.DontDestroyOnLoad(instertitialObject);
            // Sends "0#$#crosspromote#$#119" to the native side.
            WJUtils.Native_Callback(string.Format("{0}#$#{1}#$#{2}", "0", "crosspromote", 119));

            if (isVideo)
            {
                var interstitialVideoPanel = instertitialObject.GetComponent<InterstitialVideoPanel>();
                var displayModel = PromoteManager.Instance.GetInterstitialDisplayModel();
                interstitialVideoPanel.SetData(displayModel);
            }
            else
            {
                var interstitialPicPanel = instertitialObject.GetComponent<InterstitialPicPanel>();
                var displayModel = PromoteManager.Instance.GetInterstitialDisplayModel();
                interstitialPicPanel.SetData(displayModel);
            }
            // The current interstitial is cleared once its model has been handed to the panel.
            PromoteManager.Instance.currentInterstitial = null;
            return true;
        }
    }
}
