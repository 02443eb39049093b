// Scene 5 (PostCard): the hat decorating game — PostcardController with a hat per HatType (free, priced, ad-locked),
// sticker buttons and their stamps, the draw camera that PostcardSave renders into the postcard texture, the
// recipients (a button per pet), the touch InputManager, the coins bar with its ad popup.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Scene index 5 under the name "PostCard" is bound to the Postcard builder below, which
        /// SceneManager runs to create the scene's objects.
        /// </summary>
        static partial void RegisterPostcard() => SceneManager.Register(5, "PostCard", Postcard);

        static void Postcard()
        {
            var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(PostcardSave));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            var c = Make("PostcardController", null, typeof(PostcardController)).GetComponent<PostcardController>();
            // One camera serves as both the game camera and the main camera; the InputManager
            // below gets the same one as its game camera.
            c.gameCam = c.mainCam = cam.GetComponent<Camera>();

            // The draw camera sees the hat and its stamps at 100 pixels a unit; the saved picture is the centre quarter
            // of its 1024×1024 texture, the 2.56-unit hat.
            c.postcardRT = new RenderTexture(1024, 1024, 24) { name = "PostcardRT" };
            // The draw camera is built apart from the main camera so it can render into its own
            // texture without taking over the screen.
            c.drawCam = Make("DrawCamera", null, typeof(Camera)).GetComponent<Camera>();
            c.drawCam.transform.position = cam.transform.position;
            // Half-height 5.12 gives 10.24 units over 1024 pixels, which is 100 pixels a unit, the
            // same rate Solid uses for its sprites.
            c.drawCam.orthographicSize = 5.12f;
            // A clear background leaves the texture transparent wherever no hat or stamp is drawn.
            c.drawCam.backgroundColor = Color.clear;
            c.drawCam.targetTexture = c.postcardRT;
            // Disabled, so it does not draw every frame; drawing into postcardRT is left to the
            // PostcardSave component wired to it next.
            c.drawCam.enabled = false;
            c.save = cam.GetComponent<PostcardSave>();
            c.save.cam = c.drawCam;
            // The output size matches the 1024×1024 render texture.
            c.save.imageWidth = c.save.imageHeight = 1024;
            c.displayHat = Make("DisplayHat", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            c.stickersHolder = Make("StampsHolder", null);
            var stamp = Make("Stamp", null, typeof(SpriteRenderer), typeof(PostcardStamp));
            // The stamp object becomes a prefab; PostcardController copies it under stickersHolder
            // for each placed sticker.
            c.prefabStickerStamp = Host.MakePrefab(stamp);

            // The canvas also carries the EventSystem, so UI clicks work without a separate
            // object.
            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(EventSystem), typeof(BannerLogic));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            c.canvas = canvas.GetComponent<Canvas>();
            var input = Make("InputManager", null, typeof(InputManager)).GetComponent<InputManager>();
            input.canvas = canvas;
            input.gameCamera = c.gameCam;
            input.gameType = GameType.HatDecoration;
            Transform ui = canvas.transform;

            // Hat selection: a tile per hat; its buy button shows the price or the ad lock.
            c.hatSelectObj = Rect("HatSelection", ui, 0, 0, 1920, 1080).gameObject;
            // Hats follow HatType's declared order, and prices are read by the same index, so
            // prices needs at least as many entries as HatType has values.
            HatType[] types = Enum.GetValues<HatType>();
            // Coin price by position: index 1 costs 50, index 3 costs 100 and index 5 costs 200;
            // indexes 0, 2 and 4 cost no coins.
            int[] prices = { 0, 50, 0, 100, 0, 200 };
            c.hatList = new Hats[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                string name = types[i].ToString();
                // Tiles sit 300 apart from x = -750, so six hats span -750 to 750, centred on
                // screen.
                var tile = Btn("Hat" + name, c.hatSelectObj.transform, -750 + i * 300, 0, null, null);
                // The tile and its buy button both call SelectHat with the hat's index, so a click
                // on either picks the same hat.
                tile.onClick.AddPersistentListener(c, nameof(PostcardController.SelectHat), i);
                var buy = Btn("Buy" + name, tile.transform, 0, -120, null, null);
                buy.onClick.AddPersistentListener(c, nameof(PostcardController.SelectHat), i);
                // adLocked is true for even indexes other than 0; with six hats, hats 2 and 4 are
                // ad-locked, hat 0 is free, and the odd indexes carry a coin price.
                c.hatList[i] = new Hats
                {
                    type = types[i], sprite = Solid("Hat" + name, Color.white, 256), price = Label("Price" + name, buy.transform, 0, 0, ""),
                    buyButton = buy, lerpScale = buy.gameObject.AddComponent<LerpScale>(), priceCoins = prices[i], adLocked = i % 2 == 0 && i > 0,
                };
            }

            // Decorating: the sticker strip (its scroll view holds the buttons), send, the recipients.
            c.gamePlayObj = Rect("GamePlay", ui, 0, 0, 1920, 1080).gameObject;
            Transform play = c.gamePlayObj.transform;
            c.rectScroll = Rect("StickerStrip", play, 0, 0, 1920, 1080);
            c.goStickers = c.rectScroll.gameObject;
            // The strip's view sits 420 below centre, along the bottom of the 1080-high canvas.
            var view = Rect("StickerView", c.rectScroll, 0, -420, 1600, 200, typeof(Image), typeof(ScrollRect));
            c.scrollRectImage = view.GetComponent<Image>();
            c.scrollRect = view.GetComponent<ScrollRect>();
            c.scrollRect.vertical = false;
            // The list is the scroll content, and its horizontal layout places the sticker buttons
            // 40 apart; vertical scrolling is off above.
            c.stickers = c.scrollRect.content = Rect("StickerList", view, 0, 0, 1600, 200, typeof(HorizontalLayoutGroup));
            c.stickers.GetComponent<HorizontalLayoutGroup>().spacing = 40f;
            c.stickerSprites = new[] { Solid("StickerRed", Color.red, 64), Solid("StickerGreen", Color.green, 64), Solid("StickerBlue", Color.blue, 64) };
            // The lock flags match stickerSprites by index, so only the blue sticker starts
            // locked.
            c.stickerLocks = new[] { false, false, true };
            var sticker = Rect("Sticker", null, 0, 0, 160, 160, typeof(Image), typeof(Button), typeof(PostcardSticker)).GetComponent<PostcardSticker>();
            sticker.btn = sticker.GetComponent<Button>();
            sticker.img = Rect("StickerImage", sticker.transform, 0, 0, 120, 120, typeof(Image)).GetComponent<Image>();
            sticker.adLock = Rect("StickerLock", sticker.transform, 50, 50, 60, 60, typeof(Image)).gameObject;
            c.prefabSticker = Host.MakePrefab(sticker.gameObject);
            c.btnSend = Btn("Send", play, 850, 430, c, nameof(PostcardController.Send)).gameObject;
            c.goSendTo = Rect("SendTo", play, 0, 0, 1920, 1080).gameObject;
            // None is left out, so only real pets get a recipient button.
            AnimalTypes[] pets = Enum.GetValues<AnimalTypes>().Where(t => t != AnimalTypes.None).ToArray();
            for (int i = 0; i < pets.Length; i++)
            {
                // Buttons fill a grid of 8 columns, 240 apart from x = -840, with rows 200 apart
                // from y = 330. Pet 9, for example, lands in column 1, row 1, at (-600, 130).
                var r = Btn("Send" + pets[i], c.goSendTo.transform, -840 + i % 8 * 240, 330 - i / 8 * 200, null, null).gameObject.AddComponent<PostcardRecipient>();
                r.button = r.GetComponent<Button>();
                r.img = r.GetComponent<Image>();
                r.spriteAdult = Art(pets[i].ToString());
                r.type = pets[i];
            }
            // The recipients start hidden.
            c.goSendTo.SetActive(false);

            c.backButton = Btn("Back", ui, -850, 430, c, nameof(PostcardController.BackButtonClick)).gameObject;
            // The Home button is wired to the controller's Back method, while the Back button
            // calls BackButtonClick.
            c.homeButton = Btn("Home", ui, -650, 430, c, nameof(PostcardController.Back)).gameObject;
            c.coinsBar = Coins(ui, -300, 430);
            c.coinsBar.addCoinsButton = Btn("AddCoins", c.coinsBar.transform, 200, 0, c, nameof(PostcardController.OpenWatchAdGetCoinsPopUp));
            c.prefabCoin = Host.MakePrefab(Rect("Coin", null, 0, 0, 60, 60, typeof(Image), typeof(Coin)).gameObject);

            // Made after the play UI, so as a later sibling the full-screen block draws over it.
            c.inputBlock = Rect("InputBlock", ui, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            var popup = Rect("WatchAdGetCoinsPopup", ui, 0, 0, 1200, 800, typeof(Image), typeof(PopupController)).GetComponent<PopupController>();
            // global:: makes Popups resolve from the root namespace rather than from any nearer
            // name.
            popup.popupType = global::Popups.WatchAdGetCoins;
            popup.postcardGame = c;
            Btn("AdCoinsWatch", popup.transform, 0, -200, popup, nameof(PopupController.ButtonPress));
            Btn("AdCoinsClose", popup.transform, 500, 300, popup, nameof(PopupController.Close));
            // The popup starts hidden; the AddCoins button opens it through
            // OpenWatchAdGetCoinsPopUp.
            popup.gameObject.SetActive(false);
            c.watchAdGetCoinsPopup = popup;
            // The two fades come last, so they draw over all the other UI.
            c.imgFade = Rect("Fade", ui, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            c.imgFade2 = Rect("Fade2", ui, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            // With raycasts off, the fades cover the screen without catching clicks.
            c.imgFade.raycastTarget = c.imgFade2.raycastTarget = false;
        }

        /// <summary>A square sprite of one colour, 100 pixels a unit.</summary>
        static Sprite Solid(string name, Color color, int size)
        {
            var t = new Texture2D(size, size) { name = name };
            t.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
            // The centre pivot at 100 pixels a unit gives a 256-pixel hat 2.56 units and a
            // 64-pixel sticker 0.64 units.
            Sprite s = Sprite.Create(t, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }
}
