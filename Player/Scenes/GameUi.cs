// Scene 1 (Game): the canvas — title menu, game UI, coins bar, badges, popups (shop, games, ads, bonus, privacy)
// and the channel buttons, wired to World and the popups as the scene file wires them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Builds the whole overlay UI under one canvas. The menu is built first, then the game UI,
        /// then the popups, then the fade. Later siblings draw over earlier ones, so this order
        /// decides what covers what.
        /// </summary>
        static void Ui(World world, Camera camera)
        {
            // One root object carries the canvas, the UI raycaster, the EventSystem and the
            // BannerLogic used further down.
            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(EventSystem), typeof(BannerLogic));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            var scaler = canvas.GetComponent<CanvasScaler>();
            // Scaling against 1920 by 1080 means every position and size below is in that
            // reference space. For example, ±850 and ±430 put buttons near the edges.
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            world.canvas = canvas.GetComponent<Canvas>();
            // The InputManager has no parent. It is given the canvas object and the game camera.
            var input = Make("InputManager", null, typeof(InputManager)).GetComponent<InputManager>();
            input.canvas = canvas;
            input.gameCamera = camera;
            input.gameType = GameType.HomeGame;
            Transform c = canvas.transform;

            // Title menu
            world.uiMenu = Rect("Menu", c, 0, 0, 1920, 1080).gameObject;
            Transform menu = world.uiMenu.transform;
            world.transformPlayButton = Btn("Play", menu, 0, -100, world, nameof(World.StartGame)).transform;
            // Both toggles start switched on through Toggle, which sets the stored value directly.
            world.toggleMusic = Toggle("Music", menu, -850, 430, world, nameof(World.ToggleMusic));
            world.toggleSFX = Toggle("SFX", menu, -700, 430, world, nameof(World.ToggleSFX));
            // The two logos share one position and size. ChannelControl is handed both below.
            world.logo_Fluvsies = Rect("Logo", menu, 0, 250, 600, 300, typeof(Image)).gameObject;
            world.logo_Fenrefen = Rect("LogoHuaweiGame", menu, 0, 250, 600, 300, typeof(Image)).gameObject;
            Btn("Privacy", menu, 850, -450, world, nameof(World.PrivacyPolicy));
            // Btn is given no target here because the handler component does not exist yet. The
            // component is added first, and then the listener is wired to it.
            var parents = Btn("ForParents", menu, 850, 430, null, null);
            parents.gameObject.AddComponent<ForParents>();
            parents.onClick.AddPersistentListener(parents.GetComponent<ForParents>(), nameof(ForParents.OnClick));
            var contact = Btn("ContactUs", menu, 650, 430, null, null);
            contact.gameObject.AddComponent<ContactUs>();
            contact.onClick.AddPersistentListener(contact.GetComponent<ContactUs>(), nameof(ContactUs.OnClick));
            // The terms button is a child of the contact button, 130 below it, and calls a second
            // method on the same ContactUs component.
            Btn("TermsOfUse", contact.transform, 0, -130, contact.GetComponent<ContactUs>(), nameof(ContactUs.OnTermsofUseClick));
            var exciting = Btn("MoreExciting", menu, 450, 430, null, null);
            exciting.gameObject.AddComponent<MoreExciting>();
            exciting.onClick.AddPersistentListener(exciting.GetComponent<MoreExciting>(), nameof(MoreExciting.OnClicked));
            world.healthNotice = Label("HealthNotice", menu, 0, -480, "Health notice").gameObject;
            var channel = Make("ChannelControl", menu, typeof(ChannelControl)).GetComponent<ChannelControl>();
            channel.panel = Rect("HuaweiPanel", menu, 0, -380, 600, 100, typeof(Image)).gameObject;
            // The channel panel starts hidden.
            channel.panel.SetActive(false);
            channel.logo_En = world.logo_Fluvsies;
            channel.logo_Zh = world.logo_Fenrefen;
            channel.healthNotice = world.healthNotice;
            // The channel text label starts empty.
            channel.text = Label("ChannelText", menu, 0, -320, "").gameObject;
            world.moreGameButton = Btn("MoreGame", menu, -850, -430, world, nameof(World.MoreGames)).gameObject;
            world.moreGameButton.AddComponent<MoreGameButtonShake>();
            world.emergencyDebugExit = Btn("DebugExit", menu, 850, 0, world, nameof(World.DebugExit)).gameObject;
            // The emergency exit is built but starts hidden.
            world.emergencyDebugExit.SetActive(false);

            // Game UI
            world.uiGame = Rect("GameUI", c, 0, 0, 1920, 1080).gameObject;
            Transform game = world.uiGame.transform;
            // Full-screen layers inside the game UI. The non-decorate layer gets a CanvasGroup
            // that World keeps. The decorate layer starts hidden.
            world.uiNoDecorate = Rect("NoDecorate", game, 0, 0, 1920, 1080, typeof(CanvasGroup)).gameObject;
            world.uiNoDecorateGroup = world.uiNoDecorate.GetComponent<CanvasGroup>();
            world.uiDecorate = Rect("Decorate", game, 0, 0, 1920, 1080).gameObject;
            world.uiDecorate.SetActive(false);
            Transform ui = world.uiNoDecorate.transform;
            var back = Btn("Back", ui, -850, 430, world, nameof(World.Back));
            world.uiGames = Btn("Games", ui, 850, -400, world, nameof(World.GamesOpen)).gameObject;
            var shopButton = Btn("Shop", ui, 850, -200, world, nameof(World.Shop));
            world.uiShopButton = shopButton.transform;
            // The coins bar sits at the top left, (-500, 430). Its add-coins button is a child
            // placed 200 to the right within the bar.
            world._coinsBar = Coins(ui, -500, 430);
            var coins = (RectTransform)world._coinsBar.transform;
            world._coinsBar.addCoinsButton = Btn("AddCoins", coins, 200, 0, world, nameof(World.OpenWatchAdGetCoinsPopUp));
            // This CanvasGroup on the coins bar is what World holds as uiCoinsBar.
            world.uiCoinsBar = coins.gameObject.AddComponent<CanvasGroup>();
            var food = Rect("FoodBox", ui, -650, -400, 160, 160, typeof(Image), typeof(ItemFoodBox)).GetComponent<ItemFoodBox>();
            food.img = food.GetComponent<Image>();
            // The two drag items filter by different tags: food by "Animal" and milk by "Baby".
            food.TagFilter = "Animal";
            world.uiFoodBox = food;
            var milk = Rect("MilkBottle", ui, -450, -400, 160, 160, typeof(Image), typeof(Animator), typeof(ItemMilkBottle)).GetComponent<ItemMilkBottle>();
            // The chained assignment gives both image fields the same Image.
            milk.img = milk.image = milk.GetComponent<Image>();
            milk.animator = milk.GetComponent<Animator>();
            milk.attentionAnim = new AnimationClip { name = "attention" };
            // The milk bottle's animator has a single looping "attention" state, named to match
            // attentionAnim.
            milk.animator.states = new List<AnimatorState> { new AnimatorState { name = "attention", loop = true } };
            milk.TagFilter = "Baby";
            world.uiMilkBottle = milk;
            world._uiContainer = Rect("UIContainer", game, 0, 0, 1920, 1080).gameObject;
            world.restorePurchase = Rect("RestorePurchase", ui, 0, 0, 10, 10).gameObject;
            world.restorePurchase.SetActive(false);
            world.iapShopParticles = Make("IapShopParticles", ui);
            var rate = Rect("RateUs", ui, 0, 330, 400, 300, typeof(SetFiveStar)).GetComponent<SetFiveStar>();
            rate.fiveStar = RateUs(rate.transform);

            // Popups are built after the game UI so the shop and games buttons exist to carry
            // their badges. They are also siblings after it, so they draw on top.
            Popups(world, c, shopButton.transform, world.uiGames.transform);
            // BannerLogic is handed two objects: the back button and the coins bar.
            canvas.GetComponent<BannerLogic>().moveObjs = new List<RectTransform> { (RectTransform)back.transform, (RectTransform)coins };
            world.imgFade = Rect("Fade", c, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            // The fade is the last full-screen child, so it covers everything. It ignores raycasts
            // so clicks pass through it.
            world.imgFade.raycastTarget = false;
            world.uiGame.SetActive(false);

            // The message lives on its own canvas with no parent. Sorting order 10 draws it above
            // the main canvas, which keeps the default of 0.
            var message = Make("GlobalMessage", null, typeof(RectTransform), typeof(Canvas), typeof(GlobalMessage));
            message.GetComponent<Canvas>().sortingOrder = 10;
            Label("Message", message.transform, 0, 0, "Video not available, try again later");
        }

        /// <summary>
        /// Every popup is a full-screen child of the canvas with an Image and a controller. Each is
        /// recorded for the manager and starts inactive.
        /// </summary>
        static void Popups(World world, Transform c, Transform shopButton, Transform gamesButton)
        {
            var manager = Make("PopupsManager", c, typeof(PopupsManager)).GetComponent<PopupsManager>();
            // Records the name, type and controller of each popup as it is made. After all popups
            // are built, the list is copied into the manager's private list.
            var entries = new List<(string, Popups, PopupController)>();
            // The controller defaults to PopupController. A subclass can be passed instead, and
            // callers then cast the result to it.
            PopupController Popup(string name, Popups type, Type controller = null)
            {
                var p = (PopupController)Rect(name, c, 0, 0, 1920, 1080, typeof(Image)).gameObject.AddComponent(controller ?? typeof(PopupController));
                p.popupType = type;
                entries.Add((name, type, p));
                p.gameObject.SetActive(false);
                return p;
            }

            // global:: is needed because inside Build the name Popups also refers to this method,
            // which would shadow the enum.
            var shop = Popup("ShopPopup", global::Popups.Shop);
            Btn("ShopClose", shop.transform, 850, 430, shop, nameof(PopupController.Close));
            // The shop badge hangs on the shop button. The shop controller's badge is handed on to
            // the games manager.
            var shopController = Shop(world, shop, Badge("ShopNotification", shopButton));
            var games = Popup("GamesPopup", global::Popups.Games);
            Btn("GamesClose", games.transform, 850, 430, games, nameof(PopupController.Close));
            Games(world, games.transform, Badge("GamesNotification", gamesButton), shopController.newItemNotification);

            var coins = Popup("WatchAdGetCoinsPopup", global::Popups.WatchAdGetCoins);
            Btn("AdCoinsWatch", coins.transform, 0, -200, coins, nameof(PopupController.ButtonPress));
            Btn("AdCoinsClose", coins.transform, 500, 300, coins, nameof(PopupController.Close));
            var speed = Popup("AdSkipEggHatchingPopup", global::Popups.AdSkipEggHatching);
            // The hatching popup adds a SpeedUpTimer with two timer displays, at y 100 and y -50.
            speed.speedUp = speed.gameObject.AddComponent<SpeedUpTimer>();
            speed.speedUp.timer = TimerCanvas("TimeLeft", speed.transform, 100);
            speed.speedUp.timerSpeedUp = TimerCanvas("TimeLeftSpeedUp", speed.transform, -50);
            Btn("SpeedUpWatch", speed.transform, 0, -250, speed, nameof(PopupController.ButtonPress));
            Btn("SpeedUpClose", speed.transform, 500, 300, speed, nameof(PopupController.Close));
            var skip = Popup("AdToSkipMatchingPopup", global::Popups.AdToSkipMatching);
            Btn("SkipMatchingWatch", skip.transform, 0, -200, skip, nameof(PopupController.ButtonPress));
            Btn("SkipMatchingClose", skip.transform, 500, 300, skip, nameof(PopupController.Close));
            var bonus = Popup("BonusCoinsPopup", global::Popups.BonusCoins);
            // The amount label sits inside a panel 100 above the popup's centre and starts at
            // "10".
            Label("BonusAmount", Rect("BonusPanel", bonus.transform, 0, 100, 400, 200), 0, 0, "10");
            Btn("BonusCoinsOk", bonus.transform, 0, -200, bonus, nameof(PopupController.ButtonPress));
            var portal = Popup("PortalPopup", global::Popups.Portal);
            Btn("PortalWatch", portal.transform, 0, -200, portal, nameof(PopupController.ButtonPress));
            Btn("PortalClose", portal.transform, 500, 300, portal, nameof(PopupController.Close));
            // The cast holds because the controller type is passed to Popup.
            var hints = (StarHintsPopupController)Popup("StarHintsPopup", global::Popups.StarHints, typeof(StarHintsPopupController));
            // The hint buttons get no listener here. They are stored in private fields by name.
            Set(hints, "miniGameHintsButton", Btn("MiniGameHints", hints.transform, -200, 0, null, null));
            Set(hints, "mapHintsButton", Btn("MapHints", hints.transform, 200, 0, null, null));
            Btn("StarHintsClose", hints.transform, 500, 300, hints, nameof(PopupController.Close));
            var privacy = Popup("PrivacyPolicyPopup", global::Popups.PrivacyPolicy);
            var link = Btn("PrivacyLink", privacy.transform, 0, 0, null, null);
            // The link's handler component is added inline as the listener target.
            link.onClick.AddPersistentListener(link.gameObject.AddComponent<HandlePrivacyPolicy>(), nameof(HandlePrivacyPolicy.ShowPrivacyPolicy));
            Btn("PrivacyClose", privacy.transform, 500, 300, privacy, nameof(PopupController.ButtonPress));
            world.privacyPolicy = privacy;

            // Builds the manager's list by reflection. The type of the private "popups" field is
            // instantiated and used as an IList, and its element type is the first generic
            // argument. This requires that field to be a generic collection implementing IList.
            var list = Activator.CreateInstance(typeof(PopupsManager).GetField("popups", Flags).FieldType) as System.Collections.IList;
            Type entryType = list.GetType().GetGenericArguments()[0];
            foreach (var (name, type, popup) in entries)
            {
                // Passing true allows a non-public parameterless constructor for the entry type.
                object e = Activator.CreateInstance(entryType, true);
                Set(e, "name", name);
                Set(e, "popupType", type);
                Set(e, "popup", popup);
                list.Add(e);
            }
            // Assigned only after all entries are added, so the manager receives the full list at
            // once.
            Set(manager, "popups", list);
            Set(world, "popupsManager", manager);
        }

        /// <summary>The shop: a button per AnimalTypes pet with its AnimalSpawnlData and ShopItemData (price 50 per place after the starter).</summary>
        static ShopController Shop(World world, PopupController popup, NewItemNotification badge)
        {
            var shop = popup.gameObject.AddComponent<ShopController>();
            shop.newItemNotification = badge;
            var buttons = new List<ShopItemButton>();
            var data = new List<AnimalSpawnlData>();
            var items = new List<ShopItemData>();
            // Every AnimalTypes value except None gets a button, in the order Enum.GetValues
            // returns them, which is by value.
            AnimalTypes[] pets = Enum.GetValues<AnimalTypes>().Where(t => t != AnimalTypes.None).ToArray();
            for (int i = 0; i < pets.Length; i++)
            {
                string type = pets[i].ToString();
                // The first pet costs 0, and each later one adds 50. The fourth pet (i = 3) costs
                // 150.
                int price = 50 * i;
                // Eight buttons per row, 240 apart and starting at x -840, with rows 220 apart.
                // The ninth pet (i = 8) starts the second row at (-840, 80).
                var rt = Rect("Shop" + type, popup.transform, -840 + i % 8 * 240, 300 - i / 8 * 220, 180, 180, typeof(Image), typeof(Button));
                var b = rt.gameObject.AddComponent<ShopItemButton>();
                var main = rt.GetComponent<Button>();
                main.image = rt.GetComponent<Image>();
                // The price tag is its own button 80 below the pet button, with its own LerpScale.
                var priceRt = Rect("Price" + type, rt, 0, -80, 120, 50, typeof(Image), typeof(Button), typeof(LerpScale));
                priceRt.GetComponent<Button>().image = priceRt.GetComponent<Image>();
                Set(b, "button", main);
                Set(b, "priceButton", priceRt.GetComponent<Button>());
                Set(b, "priceLabel", Label("PriceLabel" + type, priceRt, 0, 0, price.ToString()));
                buttons.Add(b);

                // Both sprites are blank, named "Egg" plus the type, and the type alone.
                Sprite egg = Art("Egg" + type), adult = Art(type);
                var d = ScriptableObject.CreateInstance<AnimalSpawnlData>();
                d.name = type;
                // Sets the asset's object name and then the data's own "name" member to the same
                // text.
                Set(d, "name", type);
                Set(d, "price", price);
                Set(d, "canPurchase", true);
                Set(d, "animalType", pets[i]);
                Set(d, "egg", egg);
                Set(d, "grownUp", adult);
                data.Add(d);
                // The runtime item repeats the price and sprites of the asset above. It also
                // points at the on-screen button and its price button.
                items.Add(new ShopItemData
                {
                    name = type, price = price, canPurchase = true, egg = egg, grownUp = adult, uiGO = rt.gameObject,
                    priceButton = priceRt.GetComponent<Button>(),
                    spawnData = new SpawnData { name = type, spawnType = SpawnType.Egg, animalType = pets[i] },
                });
            }
            Set(shop, "shopButtons", buttons);
            Set(world, "animalsData", data);
            Set(world, "shopController", shop);
            world.shopItems = items.ToArray();
            return shop;
        }

        /// <summary>GamesManager (on an active object, so its Start runs at load) with a tile per GamesList value in the games popup.</summary>
        static void Games(World world, Transform popup, NewItemNotification badge, NewItemNotification shopBadge)
        {
            // The manager is parented to the popup's parent, the canvas, rather than to the popup,
            // which starts inactive.
            var manager = Make("GamesManager", popup.parent, typeof(GamesManager)).GetComponent<GamesManager>();
            manager.gamesNotification = badge;
            manager.shopNotification = shopBadge;
            // Maps each game to the pet that unlocks it and the World method its play button
            // calls. Every GamesList value needs an entry, or the lookups below throw
            // KeyNotFoundException.
            var unlock = new Dictionary<GamesList, (AnimalTypes, string)>
            {
                [GamesList.Postcard] = (AnimalTypes.StrawberryFluff, nameof(World.PlayPostcard)),
                [GamesList.Jumper] = (AnimalTypes.PinkyHeart, nameof(World.PlayJumperV2)),
                [GamesList.Drawing] = (AnimalTypes.MintDrop, nameof(World.PlayDrawing)),
                [GamesList.Basketball] = (AnimalTypes.PeachPuff, nameof(World.PlayBasketball)),
            };
            var locks = new List<LockedGames>();
            int n = 0;
            foreach (GamesList g in Enum.GetValues<GamesList>())
            {
                // Tiles are 400 apart starting at x -600. n is incremented after use, so four
                // games land at -600, -200, 200 and 600.
                var tile = Rect("Game" + g, popup, -600 + n++ * 400, 0, 300, 400, typeof(GameListGame), typeof(LerpScale), typeof(LerpColor));
                var t = tile.GetComponent<GameListGame>();
                t.background = Rect("Background" + g, tile, 0, 0, 300, 400, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
                t.inactiveScaleFeedback = tile.GetComponent<LerpScale>();
                t.inactiveColorFeedback = tile.GetComponent<LerpColor>();
                t.inactiveColorFeedback.image = t.background.GetComponent<Image>();
                t.animal = Rect("Animal" + g, tile, 0, 80, 200, 200, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
                t.animalEgg = Rect("AnimalEgg" + g, tile, 0, 80, 200, 200, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
                t.play = Btn("Play" + g, tile, 0, -120, world, unlock[g].Item2).gameObject.AddComponent<CanvasGroup>();
                // The locked handler is a button stretched over the whole 300 by 400 tile. Tapping
                // anywhere on an inactive tile reaches OnClickInactive.
                t.inactiveClickHandler = Btn("Locked" + g, tile, 0, 0, t, nameof(GameListGame.OnClickInactive)).gameObject.AddComponent<CanvasGroup>();
                t.inactiveClickHandler.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 400);
                // Each lock entry links the game, its unlocking pet, the tile object and a blank
                // sprite.
                locks.Add(new LockedGames { game = g, lockItem = unlock[g].Item1, displayObject = tile.gameObject, displaySprite = Art("Game" + g) });
            }
            manager.lockData = locks.ToArray();
            world.gamesManager = manager;
        }

        static NewItemNotification Badge(string name, Transform button)
        {
            // The badge sits at (80, 80) from the button's centre, toward the top right.
            var rt = Rect(name, button, 80, 80, 150, 150, typeof(Image), typeof(NewItemNotification), typeof(LerpScale));
            var n = rt.GetComponent<NewItemNotification>();
            n.objGroup = rt.gameObject;
            n.lerpScale = rt.GetComponent<LerpScale>();
            n.placeholder = Rect(name + "Image", rt, 0, 0, 135, 135, typeof(Image)).GetComponent<Image>();
            // Neither badge image takes raycasts, so taps on the badge reach the button beneath
            // it.
            n.placeholder.raycastTarget = false;
            rt.GetComponent<Image>().raycastTarget = false;
            return n;
        }

        static TimerCanvas TimerCanvas(string name, Transform parent, float y)
        {
            var t = Rect(name, parent, 0, y, 400, 80, typeof(TimerCanvas)).GetComponent<TimerCanvas>();
            t.timeLeft = Label(name + "Text", t.transform, 0, 0, "");
            // The progress bar is 316 wide and sits 40 below the timer text.
            t.maskedProgress = Rect(name + "Progress", t.transform, 0, -40, 316, 20, typeof(Image));
            return t;
        }

        static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
        {
            // RectTransform is added first among the components. The cast on .transform relies on
            // the object having one.
            var rt = (RectTransform)Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        /// <summary>A coins bar with its text and its flash and scale effects on the bar's image.</summary>
        static CoinsBar Coins(Transform parent, float x, float y)
        {
            var bar = Rect("CoinsBar", parent, x, y, 300, 100, typeof(Image), typeof(CoinsBar), typeof(LerpColor), typeof(LerpScale)).GetComponent<CoinsBar>();
            bar.text = Label("CoinsText", bar.transform, 0, 0, "0");
            bar.lerpColor = bar.GetComponent<LerpColor>();
            // The colour flash acts on the bar's own Image.
            bar.lerpColor.image = bar.GetComponent<Image>();
            bar.lerpScale = bar.GetComponent<LerpScale>();
            return bar;
        }

        /// <summary>A button (Image + Button) whose click calls target.method, as a scene file wires it.</summary>
        static Button Btn(string name, Transform parent, float x, float y, Object target, string method)
        {
            var b = Rect(name, parent, x, y, 160, 120, typeof(Image), typeof(Button)).GetComponent<Button>();
            b.image = b.GetComponent<Image>();
            // With a null target no listener is added. The caller is then expected to wire the
            // click itself.
            if (target != null) b.onClick.AddPersistentListener(target, method);
            return b;
        }

        static Toggle Toggle(string name, Transform parent, float x, float y, Object target, string method)
        {
            var t = Rect(name, parent, x, y, 120, 120, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            // Writing the stored field makes the toggle start on without invoking onValueChanged,
            // which assigning isOn would do.
            Set(t, "m_IsOn", true);
            t.onValueChanged.AddPersistentListener(target, method);
            return t;
        }

        static Text Label(string name, Transform parent, float x, float y, string text)
        {
            var t = Rect(name, parent, x, y, 300, 80, typeof(Text)).GetComponent<Text>();
            t.text = text;
            // Labels never take raycasts, so text laid over buttons does not block their clicks.
            t.raycastTarget = false;
            return t;
        }

        /// <summary>Blank art with a name.</summary>
        static Sprite Art(string name, int w = 128, int h = 128)
        {
            // Makes a new w by h texture and a sprite over all of it, pivoted at the centre at 100
            // pixels per unit. The default 128 pixels is therefore 1.28 units across.
            var s = Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }
}
