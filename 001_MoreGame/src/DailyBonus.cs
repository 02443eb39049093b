/*
 * Runs a once-per-day coin bonus whose record lives in PlayerPrefs. C decides whether today's
 * claim is still open by comparing the stored date with G's date string. The panel takes today's
 * step as the claim count modulo the coin table, and at Start it shows that step's coins and gift
 * icon and wires the claim button to Claim. Claim stores today's date and raises the count before
 * it reports the step and coins and closes, so the next opening shows the following step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TORVILOR.MODULE.DailyBonus
{
    /// <summary>
    /// The daily bonus record: the day of the last claim and how many days were claimed.
    /// </summary>
    public static class C
    {
        public const string CLAIM_DATE_KEY = "daily_bonus_claim_date";
        public const string CLAIM_COUNT_KEY = "daily_bonus_claim_count";

        /// <summary>
        /// True whenever the stored date differs from today's, including when nothing is stored
        /// yet, since the empty default never equals a date.
        /// </summary>
        public static bool IsShouldClaimed()
        {
            return PlayerPrefs.GetString(CLAIM_DATE_KEY, "") != G.GetDateString();
        }
    }

    /// <summary>
    /// The daily bonus panel: shows the coins of today's step in coinNums; claiming records the day
    /// (so C.IsShouldClaimed turns false until tomorrow), reports the step and its coins through
    /// OnSaveGiftClaimed and closes, calling OnDailyPanelClose.
    /// </summary>
    public class DailyBonusMainScript : BasePanel
    {
        public bool isLandscape;
        public Texture2D[] itemIcons;
        public Texture2D[] boxGiftIcons;
        public int[] coinNums;
        public string LayerName;
        public RectTransform charRoot;
        public Canvas canvas;
        public Text coinText;
        public RawImage giftIcon;
        public Graphic claimBtn;

        public Action OnDailyPanelClose;
        public Action<int, int> OnSaveGiftClaimed;

        public void SetCamera(Camera camera)
        {
            if (canvas != null)
                canvas.worldCamera = camera;
        }

        private int TodayIndex
        {
            // The step advances once per claim, not once per calendar day, and wraps around. With
            // seven coin entries and nine claims so far, the index is 9 % 7 = 2.
            get { return coinNums.Length == 0 ? 0 : PlayerPrefs.GetInt(C.CLAIM_COUNT_KEY, 0) % coinNums.Length; }
        }

        private int TodayCoins
        {
            get { return coinNums.Length == 0 ? 0 : coinNums[TodayIndex]; }
        }

        protected override System.Collections.IEnumerator Start()
        {
            if (!string.IsNullOrEmpty(LayerName))
            {
                int layer = LayerMask.NameToLayer(LayerName);
                if (layer >= 0)
                    foreach (Transform t in GetComponentsInChildren<Transform>(true))
                        t.gameObject.layer = layer;
            }
            if (coinText != null)
                coinText.text = TodayCoins.ToString();
            if (giftIcon != null && boxGiftIcons.Length > 0)
                giftIcon.texture = boxGiftIcons[TodayIndex % boxGiftIcons.Length];
            OnClosed = () => { if (OnDailyPanelClose != null) OnDailyPanelClose(); };
            var click = EventTriggerListener.Get(claimBtn.gameObject).OnUnityClick;
            // Get returns the same listener on later calls, so clearing it first keeps a second
            // Start from adding Claim twice.
            click.RemoveAllListeners();
            click.AddListener(Claim);
            StartCoroutine(Open());
            return base.Start();
        }

        private void Claim()
        {
            // Once today's date is stored, further taps do nothing until the date string changes.
            if (!C.IsShouldClaimed())
                return;
            // The step and coins are read before the count is raised, so the reported pair matches
            // what the panel showed.
            int day = TodayIndex;
            int coins = TodayCoins;
            PlayerPrefs.SetString(C.CLAIM_DATE_KEY, G.GetDateString());
            PlayerPrefs.SetInt(C.CLAIM_COUNT_KEY, PlayerPrefs.GetInt(C.CLAIM_COUNT_KEY, 0) + 1);
            PlaySound("award");
            if (OnSaveGiftClaimed != null)
                OnSaveGiftClaimed(day, coins);
            Close();
        }
    }
}
