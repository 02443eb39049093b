// Resources of the 001_MoreGame panels: the prefabs their managers load by name, the rate-us prompt a scene
// places, and the `words` text of I18N. Blank art; the fonts, clips and textures the scripts load by name are
// Resources' placeholders.
using TORVILOR.MODULE;
using TORVILOR.MODULE.DailyBonus;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Each panel is registered with a factory, so it is built only when its name is loaded.
        /// For both the L and P suffixes, four panels are registered.
        /// </summary>
        static partial void RegisterModulePanels()
        {
            foreach (string side in new[] { "L", "P" })
            {
                // The foreach variable is fresh on each iteration, so each lambda keeps its own
                // side.
                Resources.Register("ClaimCoin" + side, () => ClaimCoinPanel("ClaimCoin" + side));
                Resources.Register("RedeemCode" + side, () => RedeemPanel("RedeemCode" + side));
                Resources.Register("ShowNotify" + side, () => NotifyPanel("ShowNotify" + side));
                Resources.Register("ViewScreenPhoto" + side, () => PhotoPanel("ViewScreenPhoto" + side));
            }
            Resources.Register("DailyBonusPanel", () => DailyBonusPanel("DailyBonusPanel"));
            Resources.Register("DailyBonusPanel_Portrait", () => DailyBonusPanel("DailyBonusPanel_Portrait"));
            // There are 32 flag values times 2 sides, giving 64 settings panel names. For example,
            // flags 21 (binary 10101) on side l gives
            // settingpanel_home1_store0_show1_rate0_follow1_l.
            for (int flags = 0; flags < 32; flags++)
                foreach (string side in new[] { "l", "p" })
                {
                    string name = string.Format("settingpanel_home{0}_store{1}_show{2}_rate{3}_follow{4}_{5}", flags >> 4 & 1, flags >> 3 & 1, flags >> 2 & 1, flags >> 1 & 1, flags & 1, side);
                    // Both scene indices share one builder. The two entries differ only in the
                    // preset type passed, which decides the controller's starting preset and which
                    // preset is listed first.
                    int f = flags;
                    Resources.Register(name, () => SettingPanel(name, f));
                }
            // The words text is registered as a ready TextAsset rather than built by a factory.
            Resources.Register("words", new TextAsset(Words));
        }

        /// <summary>The rate-us prompt under a scene's canvas: FiveStarRateScript on a raycast RawImage, its closeBtn a child RawImage.
        /// The Game scene points SetFiveStar.fiveStar at it.</summary>
        public static FiveStarRateScript RateUs(Transform canvas)
        {
            var star = Ui<RawImage>("FiveStar", canvas, 0f, 0f, 400f, 300f).gameObject.AddComponent<FiveStarRateScript>();
            // The 60-unit close button centred at (180, 130) sits at the top-right corner of the
            // 400×300 prompt.
            star.closeBtn = Ui<RawImage>("closeBtn", star.transform, 180f, 130f, 60f, 60f);
            return star;
        }

        /// <summary>A UI object with one component, placed in its parent's centre by offset and size.</summary>
        static T Ui<T>(string name, Transform parent, float x, float y, float w = 300f, float h = 80f) where T : Component
        {
            // The RectTransform is requested explicitly so the cast holds. A RectTransform's
            // default anchors are at the parent's centre, so x and y are offsets from that centre.
            var rt = (RectTransform)Make(name, parent, typeof(RectTransform), typeof(T)).transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return rt.GetComponent<T>();
        }

        /// <summary>
        /// With full anchors and a zero sizeDelta, the rect matches its parent. anchoredPosition is
        /// left as it is, and the callers set it to (0, 0) through Ui.
        /// </summary>
        static RectTransform Stretch(RectTransform rt)
        {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
            return rt;
        }

        /// <summary>A panel over its whole parent: the script and an AudioSource, and the centred container.</summary>
        static T Panel<T>(string name) where T : BasePanel
        {
            // The root has no parent here, so the stretch to fill a parent takes effect only once
            // the root sits under one.
            var root = Make(name, null, typeof(RectTransform), typeof(AudioSource), typeof(T));
            Stretch((RectTransform)root.transform);
            var panel = root.GetComponent<T>();
            panel.container = (RectTransform)Make("container", root.transform, typeof(RectTransform)).transform;
            // The container is 1000×700 and stays centred, since its anchors are left at their
            // default.
            panel.container.sizeDelta = new Vector2(1000f, 700f);
            return panel;
        }

        /// <summary>Adds the close button in front of the container's contents and the input-blocking mask in front of the
        /// panel, and keeps the panel as a template.</summary>
        static GameObject Prefab(BasePanel panel)
        {
            // The close button is created after the container's contents, so it is drawn over
            // them. Centred at (460, 310) with a size of 80, it fills the top-right corner of the
            // 1000×350 half-extents.
            panel.closeBtn = Ui<RawImage>("closeBtn", panel.container, 460f, 310f, 80f, 80f);
            // The mask is created after the container, so it is drawn above the whole panel. It
            // starts inactive.
            panel.maskLayer = Stretch(Ui<Image>("maskLayer", panel.transform, 0f, 0f).rectTransform);
            panel.maskLayer.gameObject.SetActive(false);
            return Host.MakePrefab(panel.gameObject);
        }

        static GameObject ClaimCoinPanel(string name)
        {
            var p = Panel<ClaimCoinScript>(name);
            Transform c = p.container;
            p.coinText = Ui<Text>("coinText", c, 0f, 250f, 600f);
            p.coinIcon = Ui<RawImage>("coinIcon", c, -100f, 100f, 150f, 150f);
            p.countText = Ui<Text>("countText", c, 100f, 100f, 200f);
            p.getBtn = Ui<Image>("getBtn", c, 0f, -100f, 400f, 120f);
            p.videoIcon = Ui<RawImage>("videoIcon", p.getBtn.transform, -150f, 0f, 80f, 80f);
            // The video icon's texture is loaded by path from Resources.
            p.videoIcon.texture = Resources.Load<Texture2D>("ClaimCoin/ads_s");
            p.btnText = Ui<Text>("btnText", p.getBtn.transform, 40f, 0f);
            // The two lines sit 25 units above and below the button's centre. They are shifted 40
            // to the right, leaving room for the video icon at -150.
            p.btnText1 = Ui<Text>("btnText1", p.getBtn.transform, 40f, 25f, 300f, 40f);
            p.btnText2 = Ui<Text>("btnText2", p.getBtn.transform, 40f, -25f, 300f, 40f);
            p.closeTextBtn = Ui<Text>("closeTextBtn", c, 0f, -280f);
            return Prefab(p);
        }

        static GameObject DailyBonusPanel(string name)
        {
            var p = Panel<DailyBonusMainScript>(name);
            // The panel gets its own Canvas, with sortingOrder 100, and a GraphicRaycaster so that
            // its graphics can be hit-tested.
            p.canvas = p.gameObject.AddComponent<Canvas>();
            p.canvas.sortingOrder = 100;
            p.gameObject.AddComponent<GraphicRaycaster>();
            Transform c = p.container;
            p.charRoot = (RectTransform)Make("charRoot", c, typeof(RectTransform)).transform;
            p.giftIcon = Ui<RawImage>("giftIcon", c, 0f, 100f, 200f, 200f);
            p.coinText = Ui<Text>("coinText", c, 0f, -50f);
            p.claimBtn = Ui<Image>("claimBtn", c, 0f, -200f, 300f, 100f);
            return Prefab(p);
        }

        /// <summary>The settings panel named by flags home, store, show, rate, follow (bits 4 to 0): those buttons and the ones every panel has.</summary>
        static GameObject SettingPanel(string name, int flags)
        {
            var p = Panel<GameSettingPanelScript>(name);
            Transform c = p.container;
            // Buttons fill a grid of four per row: x is -300 plus (i mod 4) times 200, and y is
            // 150 minus (i / 4) times 150. For example, slot 5 lands at (-100, 0) and slot 9 at
            // (-100, -150). Each button keeps its fixed slot, so missing optional buttons leave
            // gaps.
            Graphic Button(string button, int i) => Ui<Image>(button, c, -300f + i % 4 * 200f, 150f - i / 4 * 150f, 160f, 120f);
            // The bits follow the name format: 16 home, 8 store, 4 show, 2 rate, 1 follow. When a
            // bit is clear, its field stays unset.
            if ((flags & 16) != 0) p.homeBtn = Button("homeBtn", 0);
            if ((flags & 8) != 0) p.storeBtn = Button("storeBtn", 1);
            if ((flags & 4) != 0) p.showBtn = Button("showBtn", 2);
            if ((flags & 2) != 0) p.rateBtn = Button("rateBtn", 3);
            if ((flags & 1) != 0) p.followBtn = Button("followBtn", 4);
            // The five buttons from here on are built for every flag combination.
            p.contactBtn = Button("contactBtn", 5);
            p.parentsBtn = Button("parentsBtn", 6);
            p.termsBtn = Button("termsBtn", 7);
            p.privacyBtn = Button("privacyBtn", 8);
            p.redeemBtn = Button("redeemBtn", 9);
            return Prefab(p);
        }

        static GameObject RedeemPanel(string name)
        {
            var p = Panel<RedeemCodeScript>(name);
            Transform c = p.container;
            p.titleText = Ui<Text>("titleText", c, 0f, 200f, 800f, 120f);
            // The InputField goes on the bar's object. Its text child is 480 wide, just inside the
            // bar's 500.
            p.inputBar = Ui<Image>("inputBar", c, 0f, 40f, 500f, 100f).gameObject.AddComponent<InputField>();
            p.inputBar.textComponent = Ui<Text>("text", p.inputBar.transform, 0f, 0f, 480f);
            p.submitBtn = Ui<Image>("submitBtn", c, 0f, -150f, 300f, 100f);
            p.btnText = Ui<Text>("btnText", p.submitBtn.transform, 0f, 0f);
            p.enableSprite = Resources.Load<Sprite>("RedeemCode/enable");
            p.disableSprite = Resources.Load<Sprite>("RedeemCode/disable");
            // The congratulations container hangs from the panel root, not from the centred
            // container, and starts hidden.
            p.congratContainer = Ui<RawImage>("congratContainer", p.transform, 0f, 0f, 600f, 600f);
            p.congratImg = Ui<RawImage>("congratImg", p.congratContainer.transform, 0f, 0f, 500f, 500f);
            p.congratContainer.gameObject.SetActive(false);
            GameObject prefab = Prefab(p);
            // This layer is created after Prefab, so it comes after maskLayer among the panel's
            // children and is drawn above it.
            p.maskLoadingLayer = Stretch(Ui<Image>("maskLoadingLayer", p.transform, 0f, 0f).rectTransform);
            p.maskLoadingLayer.gameObject.SetActive(false);
            return prefab;
        }

        static GameObject NotifyPanel(string name)
        {
            var p = Panel<ShowNotifyScript>(name);
            Transform c = p.container;
            p.title = Ui<RawImage>("title", c, 0f, 290f, 600f);
            p.mainImage = Ui<RawImage>("mainImage", c, 0f, 50f, 800f, 380f);
            p.info = Ui<RawImage>("info", c, 0f, -180f, 700f);
            // The goBtn image is created inline; only its text is stored on the script.
            p.btnText = Ui<Text>("btnText", Ui<Image>("goBtn", c, 0f, -280f, 300f, 100f).transform, 0f, 0f);
            return Prefab(p);
        }

        static GameObject PhotoPanel(string name)
        {
            var p = Panel<ViewScreenPhotoScript>(name);
            Transform c = p.container;
            p.photo = Ui<RawImage>("photo", c, 0f, 60f, 800f, 450f);
            // Each button has its icon on the left at -80 and its label on the right at 30, all in
            // one row at y -260.
            IconTextButton Button(string button, float x)
            {
                var b = Ui<Image>(button, c, x, -260f, 240f, 100f).gameObject.AddComponent<IconTextButton>();
                b.icon = Ui<RawImage>("icon", b.transform, -80f, 0f, 60f, 60f);
                b.label = Ui<Text>("label", b.transform, 30f, 0f, 160f);
                return b;
            }
            p.showBtn = Button("showBtn", -300f);
            p.saveBtn = Button("saveBtn", 0f);
            p.shareBtn = Button("shareBtn", 300f);
            p.bubble = Ui<Image>("bubble", c, 420f, -150f, 120f, 120f);
            // The gift image is placed inside the bubble but is not stored in any field.
            Ui<RawImage>("gift", p.bubble.transform, 0f, 0f, 80f, 80f);
            return Prefab(p);
        }

        /// <summary>I18N's `words`: KEY=English|||Chinese for every key the module reads.</summary>
        const string Words = @"# Texts of the 001_MoreGame panels: KEY=English|||Chinese
WANT_MORE_COINS=Want more coins?|||想要更多金币吗？
CONNECTING=Connecting...|||连接中...
GET_FREE1=Watch a video|||观看视频
GET_FREE2=Get free coins|||免费领金币
NO_THANKS=No, thanks|||不用了，谢谢
CHECK_NETWORK=Please check your network connection.|||请检查网络连接。
ENTER_CODE_CLAIM_REWARD=Enter your code\nto claim a reward|||输入兑换码\n领取奖励
REDEEM=Redeem|||兑换
TAP_ENTER=Tap to enter the code|||点击输入兑换码
CONGRAT_TEXTURE_NAME=RedeemCode/congrats_en|||RedeemCode/congrats_cn
WRONG_CODE=Please enter the 6-digit code.|||请输入6位数字兑换码。
INVALID_CODE=This code is not valid.|||兑换码无效。
CODE_BEEN_USED=This code has already been used.|||兑换码已被使用。
GO_NOW=Go now|||立即前往
SHOW_NAME=Show|||展示
SAVE_PHOTO=Save|||保存
SHARE_PHOTO=Share|||分享
";
    }
}
