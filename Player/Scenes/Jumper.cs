// Scenes 2 (Jumper) and 6 (JumperPortal): JumperControllerV2 with its preset controller (Normal / Portal), camera,
// sky, pet skeleton, starting platform, platform/coin/gift/checkpoint templates and the canvas with the Left/Right
// buttons, progress bar, coins bar and the win/lose/watch-ad popups wired to the controller.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        static partial void RegisterJumper()
        {
            UnityEngine.SceneManagement.SceneManager.Register((int)global::Scenes.Jumper, nameof(global::Scenes.Jumper), () => Jumper(JumperPresetTypes.Normal));
            UnityEngine.SceneManagement.SceneManager.Register((int)global::Scenes.JumperPortal, nameof(global::Scenes.JumperPortal), () => Jumper(JumperPresetTypes.Portal));
        }

        /// <summary>
        /// The order of the build steps matters. The camera comes first because the controller and
        /// the sky refer to it. The start platform and the animal both sit at firstOffset.
        /// JumperTemplates must run before JumperUi, because JumperUi reads back by reflection the
        /// presetController that JumperTemplates stores.
        /// </summary>
        static void Jumper(JumperPresetTypes type)
        {
            var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener));
            cam.tag = "MainCamera";
            var camera = cam.GetComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 8 shows 16 world units vertically, whatever the screen
            // height.
            camera.orthographicSize = 8f;
            // At z -6 the camera sits in front of the platforms and the animal at z 0.
            cam.transform.position = new Vector3(0f, 0f, -6f);

            var j = Make("JumperController", null, typeof(JumperControllerV2)).GetComponent<JumperControllerV2>();
            j.gameCamera = camera;
            j.gridWidth = 7;
            j.gridHeight = 10;
            j.platformWidth = 2f;
            j.platformSpacing = 2f;
            // This is derived from values set just above, so it must follow them: with gridHeight
            // 10 and platformSpacing 2 it is 20 world units, the height of the whole grid of rows.
            j.repositionDistance = j.gridHeight * j.platformSpacing;
            j.firstOffset = 0f;
            j.jumpSpeed = 3f;
            j.jumpHeight = 1f;
            j.jumperCamOffset = 4f;
            j.smoothTime = 0.1f;
            j.fallSpeed = 1f;
            // The array has toyCount minus 2 entries, starting at 10 and growing by 5. With a
            // toyCount of 5 it is {10, 15, 20}; with 2 it is empty. A toyCount below 2 makes
            // Enumerable.Range throw for a negative count.
            j.levelDistances = Enumerable.Range(0, World.toyCount - 2).Select(i => 10 + 5 * i).ToArray();
            j.clipGift = Clip("gift", 0.5f);
            j.clipJump = new[] { Clip("jump1", 0.3f), Clip("jump2", 0.3f) };

            var sky = Make("Sky", cam.transform, typeof(MeshRenderer), typeof(MeshFilter));
            // As a child of the camera the sky moves with it. At local z 20 it lands at world z
            // 14, behind everything at z 0.
            sky.transform.localPosition = new Vector3(0f, 0f, 20f);
            j.transformSky = sky.transform;
            j.skyRenderer = sky.GetComponent<MeshRenderer>();
            Make("StartPlatform", null, typeof(SpriteRenderer)).transform.position = new Vector3(0f, j.firstOffset, 0f);

            var data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            data.name = "JumperPets";
            // The skins are every AnimalTypes name plus the helmet skin. Each animation name is
            // paired with 1f.
            data.skeletonData = SkeletonData.Create(data.name, Enum.GetNames(typeof(AnimalTypes)).Append(JumperControllerV2.HelmetSkinName).ToArray(), null,
                new[] { "InTheAir", "Squat", "Idle", JumperControllerV2.FallAnimation, JumperControllerV2.SpaceFallAnimation, "SpaceUmbrellaFall" }.Select(a => (a, 1f)).ToArray());
            // The same data asset is handed to JumperUi for the win popup's skeleton, so that
            // skeleton has the same skins and animations.
            j.skelAnim = SpineObject("Animal", null, data);
            j.skelAnim.transform.position = new Vector3(0f, j.firstOffset, 0f);
            j.animal = j.skelAnim.transform;

            JumperTemplates(j, type);
            JumperUi(j, data);
        }

        /// <summary>Platform, coin, gift, checkpoint and FX templates; the Normal and Portal preset data; the portal data.</summary>
        static void JumperTemplates(JumperControllerV2 j, JumperPresetTypes type)
        {
            // Builds one platform template from three flags. collapseTime is 0.6 for broken
            // platforms and 1.5 otherwise, including platforms that never collapse. Broken
            // platforms are also passed as collapsing, so they too get the three child Rigidbody2D
            // parts.
            GameObject Platform(string name, bool fake, bool collapsing, bool broken)
            {
                var go = Make(name, null, typeof(JumperPlatformV2), typeof(SpriteRenderer));
                var p = go.GetComponent<JumperPlatformV2>();
                p.spriteRend = go.GetComponent<SpriteRenderer>();
                p.isFake = fake;
                p.isCollapsing = collapsing;
                p.isBroken = broken;
                p.collapseTime = broken ? 0.6f : 1.5f;
                p.brokenParts = collapsing ? Enumerable.Range(0, 3).Select(i => Make(name + "Part" + i, go.transform, typeof(Rigidbody2D), typeof(SpriteRenderer)).GetComponent<Rigidbody2D>()).ToArray() : new Rigidbody2D[0];
                // Kinematic bodies ignore gravity and forces, so the parts stay in place under the
                // platform.
                foreach (Rigidbody2D part in p.brokenParts) part.isKinematic = true;
                return Host.MakePrefab(go);
            }
            // A SpriteRenderer is always appended to the given components, so a call with no types
            // still yields a sprite object.
            GameObject Thing(string name, params Type[] components) => Host.MakePrefab(Make(name, null, components.Append(typeof(SpriteRenderer)).ToArray()));
            // Builds one preset's data: four platform templates in the order Normal, Collapsing,
            // Broken, Fake; a gift prefab and icon named after gift; two popup gift sprites; an
            // empty gradient; and a sky material on Unity's built-in Sprites/Default shader.
            JumperPresetData Preset(string name, string gift)
            {
                var d = ScriptableObject.CreateInstance<JumperPresetData>();
                d.name = name;
                Set(d, "platformPrefabs", new List<GameObject> { Platform(name + "PlatformNormal", false, false, false), Platform(name + "PlatformCollapsing", false, true, false),
                    Platform(name + "PlatformBroken", false, true, true), Platform(name + "PlatformFake", true, false, false) });
                Set(d, "giftPrefab", Thing(gift));
                Set(d, "giftIcon", Art(gift + "Icon"));
                Set(d, "popupGiftImages", new List<Sprite> { Art(name + "Gift0"), Art(name + "Gift1") });
                Set(d, "skyGradient", new Gradient());
                Set(d, "skyMaterial", new Material(Shader.Find("Sprites/Default")) { name = name + "Sky" });
                return d;
            }

            j.prefabCoin = Thing("JumperCoin", typeof(JumperCoinV2));
            j.prefabFXGiftBox = Thing("GiftBoxFX", typeof(JumperEffectV2), typeof(ParticleSystem));
            var checkpoint = Make("Checkpoint", null, typeof(SpriteRenderer));
            Make("CheckpointText", checkpoint.transform, typeof(TextMesh));
            j.prefabCheckpoint = Host.MakePrefab(checkpoint);
            // Both presets are always built, whichever scene is loading.
            var normal = (JumperPresetTypes.Normal, Preset("Normal", "JumperGift"));
            var portal = (JumperPresetTypes.Portal, Preset("Portal", "PortalEgg"));

            var presets = Make("PresetController", null, typeof(JumperPresetController)).GetComponent<JumperPresetController>();
            var list = Activator.CreateInstance(typeof(JumperPresetController).GetField("presets", Flags).FieldType) as System.Collections.IList;
            // The requested preset goes first in the list, followed by the other one.
            foreach (var (t, d) in type == JumperPresetTypes.Portal ? new[] { portal, normal } : new[] { normal, portal })
            {
                object e = Activator.CreateInstance(list.GetType().GetGenericArguments()[0], true);
                Set(e, "presetType", t);
                Set(e, "presetData", d);
                list.Add(e);
            }
            Set(presets, "presets", list);
            Set(presets, "presetType", type);
            // The preset controller shares the same sky renderer as the controller.
            Set(presets, "skyRenderer", j.skyRenderer);
            // JumperUi reads this field back, so it must be set before JumperUi runs.
            Set(j, "presetController", presets);

            var portalData = ScriptableObject.CreateInstance<PortalData>();
            portalData.name = "PortalData";
            // Difficulty goes up by one per win and down by one per loss.
            Set(portalData, "jumperDifficultyIncreasePerWin", 1);
            Set(portalData, "jumperDifficultyDecreasePerLose", 1);
            Set(j, "portalData", portalData);
            // The portal gift platform is a plain platform, with every flag false.
            Set(j, "portalGiftPlatformPrefab", Platform("PortalGiftPlatform", false, false, false));
            Set(j, "starGiftPrefab", Thing("StarGift"));
            Set(j, "starGiftIcon", Art("StarGiftIcon"));
        }

        /// <summary>The canvas: Left/Right (tagged), Back, score, start text, progress bar, coins bar, popups and the fade.</summary>
        static void JumperUi(JumperControllerV2 j, SkeletonDataAsset data)
        {
            // The overlay canvas scales against 1920×1080. All Rect offsets below are therefore in
            // that reference space: the Left button at -700 sits left of centre, within the 960
            // half-width.
            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            var scaler = canvas.GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            j.canvas = canvas;
            j.uiRaycaster = canvas.GetComponent<GraphicRaycaster>();
            j.uiEventSystem = Make("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
            Transform c = canvas.transform;

            j.btnLeft = Rect("Left", c, -700, -350, 300, 300, typeof(Image)).gameObject;
            j.btnRight = Rect("Right", c, 700, -350, 300, 300, typeof(Image)).gameObject;
            // Each button object gets its own tag in addition to being stored on the controller.
            j.btnLeft.tag = "Left";
            j.btnRight.tag = "Right";
            j.backButton = Btn("Back", c, -850, 430, j, nameof(JumperControllerV2.Back)).gameObject;
            j.textStartGame = Label("TextStartGame", c, 0, 200, "Tap to jump").gameObject;
            j.textScore = Label("Score", c, 0, 430, "0");

            // At x 880 the progress bar sits near the right edge. It is 600 units tall, and both
            // of its markers start at its centre, (0, 0).
            j.uiProgress = Rect("Progress", c, 880, 0, 60, 600).gameObject;
            j.rectProgress = Rect("ProgressBar", j.uiProgress.transform, 0, 0, 60, 600, typeof(Image));
            j.rectAnimal = Rect("ProgressAnimal", j.rectProgress, 0, 0, 60, 60, typeof(Image));
            j.rectGiftBox = Rect("ProgressGift", j.rectProgress, 0, 0, 80, 80, typeof(Image));
            // This relies on JumperTemplates having already stored presetController on j.
            var presets = (JumperPresetController)typeof(JumperControllerV2).GetField("presetController", Flags).GetValue(j);
            // The field name is kept exactly as written here, because Set looks it up by that
            // string.
            Set(presets, "progrssGiftIcon", j.rectGiftBox.GetComponent<Image>());

            j.coinsBar = Coins(c, -500, 430);
            // The coin effect template has no parent, so it lives outside the canvas.
            j.prefabFXCoin = Host.MakePrefab(Rect("FXCoin", null, 0, 0, 60, 60, typeof(Image), typeof(Coin)).gameObject);

            // Each popup is 1200×800 and starts inactive, with score, highscore and coins labels
            // stacked at y 200, 100 and 0.
            PopupController Popup(string name)
            {
                var p = Rect(name, c, 0, 0, 1200, 800, typeof(Image), typeof(PopupController)).GetComponent<PopupController>();
                p.score = Label(name + "Score", p.transform, 0, 200, "");
                p.highscore = Label(name + "Highscore", p.transform, 0, 100, "");
                p.coinsCollected = Label(name + "Coins", p.transform, 0, 0, "");
                p.gameObject.SetActive(false);
                return p;
            }
            j.watchAdPopUp = Popup("WatchAdPopup");
            Btn("AdWatch", j.watchAdPopUp.transform, -200, -250, j, nameof(JumperControllerV2.ShowAd));
            Btn("AdNo", j.watchAdPopUp.transform, 200, -250, j, nameof(JumperControllerV2.UserHideWatchAddPopUp));
            j.losePopUp = Popup("LosePopup");
            Btn("LoseBack", j.losePopUp.transform, -200, -250, j, nameof(JumperControllerV2.Back));
            // Only the Retry button is kept in a field on the controller; the other popup buttons
            // are not stored.
            Set(j, "retryBtn", Btn("Retry", j.losePopUp.transform, 200, -250, j, nameof(JumperControllerV2.Restart)));
            j.winPopUp = Popup("WinPopup");
            Btn("WinBack", j.winPopUp.transform, 0, -250, j, nameof(JumperControllerV2.Back));
            // The two win images sit at x -150 and 150 (-150 plus i times 300). Their count
            // matches the two popup gift sprites each preset supplies.
            Set(presets, "popupGiftImages", Enumerable.Range(0, 2).Select(i => Rect("WinGift" + i, j.winPopUp.transform, -150 + i * 300, -100, 200, 200, typeof(Image)).GetComponent<Image>()).ToList());
            // This SkeletonGraphic uses the in-game animal's data, so the same animal skins exist
            // on it.
            var fall = Rect("WinAnimal", j.winPopUp.transform, 400, 0, 300, 300, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
            fall.skeletonDataAsset = data;
            Set(presets, "winPopupFallSkeleton", fall);
            // The same win skeleton is also listed as one of the controller's other animal
            // graphics.
            Set(j, "otherAnimalGraphics", new List<SkeletonGraphic> { fall });

            j.imgFade = Rect("Fade", c, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            // The fade covers the whole reference area. With raycastTarget off, it does not
            // swallow taps meant for the buttons beneath it.
            j.imgFade.raycastTarget = false;
        }
    }
}
