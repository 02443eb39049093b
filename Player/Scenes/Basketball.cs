// Scene 4 (Basketball): the cannon at the left shoots the waiting pets at the basket at the right. The controller with
// its level data, the named colliders and triggers, the cannon, three pets, the progress bar, coins bar and popups.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Called from RegisterAll in Build.cs through the partial declaration there; ties build
        /// index 4 and the name Basketball to the builder below.
        /// </summary>
        static partial void RegisterBasketball() => SceneManager.Register(4, "Basketball", Basketball);

        static void Basketball()
        {
            // Every root object in this builder is made with a null parent, so Make leaves it at
            // the scene root.
            var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener));
            cam.tag = "MainCamera";
            cam.GetComponent<Camera>().orthographic = true;
            // An orthographic size of 5 shows ten world units of height, y from -5 to 5 around the
            // camera at y 0; the ground built later fills the strip from -5 to -4.
            cam.GetComponent<Camera>().orthographicSize = 5f;
            cam.transform.position = new Vector3(0f, 0f, -10f);

            // One PortalData instance, created at run time, goes by reflection to both the
            // progress bar and the controller, so both read the same object.
            var portalData = ScriptableObject.CreateInstance<PortalData>();
            portalData.name = "PortalData";
            // Set looks for the field by name in the type and its base types, private ones
            // included, and throws MissingFieldException if none declares it.
            Set(portalData, "spawnStarInBasketballLevel", 3);

            // The canvas (and the progress bar on it) before the controller, so the bar's Start keeps its first positions.
            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(EventSystem));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
            Transform c = canvas.transform;
            var progress = Rect("Progress", c, 0, 450, 977, 60, typeof(BasketballProgress)).GetComponent<BasketballProgress>();
            // The bar is 977 wide at y 450, and -488 is about half that width, so the step row,
            // the pet icon and the trophy icon all start at the bar's left end.
            progress.stepPlaceholder = Rect("Steps", progress.transform, -488, 0, 0, 0);
            // The step template is made with no parent before Host.MakePrefab gets it, so it is
            // not placed under the canvas.
            progress.step = Host.MakePrefab(Rect("Step", null, 0, 0, 8, 40, typeof(Image)).gameObject);
            // Three trophy sprites, as many as the entries of trophieLevels set at the end of the
            // builder.
            progress.trophies = new[] { Art("Trophy1"), Art("Trophy2"), Art("Trophy3") };
            progress.animalImage = Rect("ProgressAnimal", progress.transform, -488, 0, 80, 80, typeof(Image)).GetComponent<Image>();
            progress.trophyImage = Rect("ProgressTrophy", progress.transform, -488, 0, 83, 83, typeof(Image)).GetComponent<Image>();
            // Star and portalData are set by name through Set, so they can stay private serialized
            // fields; renaming either field makes the build throw.
            Set(progress, "star", Art("Star"));
            Set(progress, "portalData", portalData);

            // Built after the canvas and the bar; the rest of the scene is then wired into this
            // controller's fields.
            var game = Make("BasketballGame", null, typeof(BasketballGameController)).GetComponent<BasketballGameController>();
            game.progress = progress;
            game.canvas = canvas.GetComponent<Canvas>();
            Set(game, "portalData", portalData);
            game.coinsBar = Coins(c, -700, 450);
            // nameof keeps the target method checked by the compiler, while Btn receives it as a
            // plain string.
            Btn("Home", c, 850, 450, game, nameof(BasketballGameController.ExitGame));
            game.popupWin = ResultPopup("Win", c, game, global::Popups.Win);
            game.popupLose = ResultPopup("Lose", c, game, global::Popups.Lose);
            // The watch-ad popup comes straight from BasketballPopup, so it has no score texts;
            // its two buttons are its children and stay hidden while it is inactive.
            game.popupWatchAd = BasketballPopup("WatchAdPopup", c, global::Popups.WatchAdToContinue);
            Btn("AdContinue", game.popupWatchAd.transform, 0, -200, game, nameof(BasketballGameController.ShowAd));
            Btn("AdNo", game.popupWatchAd.transform, 500, 300, game, nameof(BasketballGameController.UserCancelWatchAdPopUp));
            // The fade is added last under the canvas, so it draws over the other UI; with
            // raycastTarget off, clicks pass through it to the buttons below.
            game.imgFade = Rect("Fade", c, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            game.imgFade.raycastTarget = false;

            game.coinHitFX = Fx("CoinHitFX");
            Set(game, "starHitFX", Fx("StarHitFX"));
            game.cannonShotFX = Fx("CannonShotFX");
            game.prefabCoin = Host.MakePrefab(Rect("Coin", null, 0, 0, 80, 80, typeof(Image), typeof(Coin)).gameObject);

            // A solid box 60 wide and 1 tall at y -4.5, so its top face is at y -4, half a unit
            // under the waiting spots at -3.5.
            var ground = Make("Ground", null, typeof(BoxCollider));
            ground.transform.position = new Vector3(0f, -4.5f, 0f);
            ground.GetComponent<BoxCollider>().size = new Vector3(60f, 1f, 10f);
            game.leftWall = WallTrigger("LeftWallTrigger");
            game.rightWall = WallTrigger("RightWallTrigger");
            Basket(game);
            // The cannon stands at x -6, the same x as waiting spot 0 built next.
            game.cannon = Cannon();
            game.waitingSpots = new List<Transform>();
            // Spot i is at x -6 - 1.5i, giving -6, -7.5 and -9: a row running left from under the
            // cannon, with spot 0 first in the list.
            for (int i = 0; i < 3; i++)
            {
                var spot = Make("WaitingSpot" + i, null);
                spot.transform.position = new Vector3(-6f - i * 1.5f, -3.5f, 0f);
                game.waitingSpots.Add(spot.transform);
            }
            // The clip names include Happy and Laugh, which Pet later looks up as emotion clips.
            var pets = SpineData("BasketballPets", null, new[] { "WalkLeft", "Idle", "Neutral", "InTheAir", "Happy", "Laugh" });
            var poof = Fx("PoofFX");
            // Each of the three pets gets its own GameObject and skeleton object, but all share
            // the one skeleton data asset and the one poof effect.
            game.animals = Enumerable.Range(0, 3).Select(i => Pet(i, game, pets, poof)).ToList();
            game.levelData = Levels();
            // Three ascending level counts, as many as the trophy sprites of the bar and of the
            // Win popup.
            game.trophieLevels = new[] { 3, 6, 10 };
        }

        /// <summary>Ten levels: three still baskets (middle, top, bottom), then moving ones; a gift every third level.</summary>
        static LevelData[] Levels()
        {
            // Ten entries, one per level; this array's length sets how many levels Levels returns.
            var moves = new[] { BasketMovement.None, BasketMovement.None, BasketMovement.None, BasketMovement.VerticalSlow, BasketMovement.HorizontalSlow,
                BasketMovement.None, BasketMovement.VerticalFast, BasketMovement.HorizontalFast, BasketMovement.VerticalSlow, BasketMovement.HorizontalFast };
            // For index i, basketPosition cycles 1, 0, 2 for i = 0, 1, 2 and repeats from 3.
            // rewardType is Gift when i % 3 is 2, so for i = 2, 5 and 8. coinValue uses integer
            // division: 5 for i 0–2, 10 for 3–5, 15 for 6–8 and 20 for i = 9.
            return moves.Select((m, i) => new LevelData
            {
                basketMovement = m,
                basketPosition = (BasketPosition)(i % 3 == 0 ? 1 : i % 3 == 1 ? 0 : 2),
                rewardType = i % 3 == 2 ? RewardType.Gift : RewardType.Coin,
                coinValue = 5 + i / 3 * 5,
            }).ToArray();
        }

        /// <summary>Frame (moved up and down) holding the basket (moved sideways): its trigger, the reward in it, rims, board and net.</summary>
        static void Basket(BasketballGameController game)
        {
            var holder = Make("BasketHolder", null);
            // The holder puts the basket at (4, 0.5), right of the camera centre; the frame and
            // basket nested under it take their local positions from that point.
            holder.transform.position = new Vector3(4f, 0.5f, 0f);
            game.basketFrame = Make("BasketFrame", holder.transform);
            var basket = Make("basketLarge", game.basketFrame.transform, typeof(BoxCollider), typeof(Rigidbody));
            // A kinematic rigidbody keeps physics from pushing the basket, while its trigger still
            // reports bodies entering it.
            basket.GetComponent<Rigidbody>().isKinematic = true;
            var trigger = basket.GetComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger spans local x -0.8 to 0.8 and y 0.2 to 1.0, inside the rims at x ±1, so
            // it covers the mouth between them.
            trigger.center = new Vector3(0f, 0.6f, 0f);
            // Colliders here are 10 deep in z, so bodies at slightly different z still meet them.
            trigger.size = new Vector3(1.6f, 0.8f, 10f);
            game.basketLarge = basket;

            var reward = Make("reward", basket.transform, typeof(BoxCollider), typeof(BasketballReward), typeof(SpriteRenderer)).GetComponent<BasketballReward>();
            // The reward's trigger, 1.4 by 0.6 at local y -0.4, spans y -0.7 to -0.1, wholly below
            // the basket's trigger, so the two boxes do not overlap.
            reward.transform.localPosition = new Vector3(0f, -0.4f, 0f);
            reward.GetComponent<BoxCollider>().isTrigger = true;
            reward.GetComponent<BoxCollider>().size = new Vector3(1.4f, 0.6f, 10f);
            reward.spriteRenderer = reward.GetComponent<SpriteRenderer>();
            reward.coinSprite = Art("RewardCoin");
            reward.giftSprite = Art("RewardGift");
            reward.starSprite = Art("RewardStar");
            // Two solid rim boxes, 0.2 wide, at local x -1 and 1; since they are not triggers,
            // bodies collide with the edges of the mouth.
            foreach (float x in new[] { -1f, 1f })
            {
                var rim = Make("rim", basket.transform, typeof(BoxCollider));
                rim.transform.localPosition = new Vector3(x, 0.1f, 0f);
                rim.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 10f);
            }
            // The board stands at x 1.3, just right of the right rim's outer side at 1.1, and
            // spans y -0.4 to 2.0 on the side away from the cannon.
            var board = Make("board", basket.transform, typeof(BoxCollider));
            board.transform.localPosition = new Vector3(1.3f, 0.8f, 0f);
            board.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2.4f, 10f);
            var net = Make("net", basket.transform, typeof(BasketNetAnimControl), typeof(SpriteRenderer)).GetComponent<BasketNetAnimControl>();
            // The net sits at the same local point as the reward; its fake transform is a separate
            // empty child at the basket's origin.
            net.transform.localPosition = new Vector3(0f, -0.4f, 0f);
            net.fakeTransf = Make("NetFake", basket.transform).transform;
        }

        static Transform WallTrigger(string name)
        {
            // Each wall trigger is a box 1 wide and 40 tall around y 10, covering y -10 to 30;
            // only its transform goes back to the controller.
            var wall = Make(name, null, typeof(BoxCollider));
            wall.transform.position = new Vector3(0f, 10f, 0f);
            wall.GetComponent<BoxCollider>().isTrigger = true;
            wall.GetComponent<BoxCollider>().size = new Vector3(1f, 40f, 10f);
            return wall.transform;
        }

        /// <summary>The cannon over the first waiting spot: barrel pivot with the snap point, aim helper, trigger "Cannon".</summary>
        static BasketballCannon Cannon()
        {
            var cannon = Make("BasketballCannon", null, typeof(BasketballCannon)).GetComponent<BasketballCannon>();
            // At (-6, -3) the cannon is half a unit above waiting spot 0 at (-6, -3.5).
            cannon.transform.position = new Vector3(-6f, -3f, 0f);
            cannon.pivotRotTransform = Make("Barrel", cannon.transform).transform;
            cannon.pivotRotTransform.localPosition = new Vector3(0f, 0.7f, 0f);
            // Snap is a child of the barrel, so it turns with the barrel whenever
            // pivotRotTransform is rotated.
            cannon.toySnapPosition = Make("Snap", cannon.pivotRotTransform).transform;
            cannon.fakePivot = Make("FakePivot", cannon.transform).transform;
            // FakePivot is a sibling of the barrel, not its child; it only copies the barrel's
            // starting local position (0, 0.7) and does not follow it afterwards.
            cannon.fakePivot.localPosition = cannon.pivotRotTransform.localPosition;
            var trigger = Make("Cannon", cannon.transform, typeof(BoxCollider), typeof(CollisionDetector));
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 10f);
            // The trigger named Cannon gets a reference back to the cannon through its
            // CollisionDetector.
            trigger.GetComponent<CollisionDetector>().basketballCannon = cannon;
            return cannon;
        }

        /// <summary>A pet of the row: sphere body, shadow, its own skeleton (skins = AnimalTypes names) and clip list.</summary>
        static BasketballAnimal Pet(int i, BasketballGameController game, SkeletonDataAsset data, GameObject poof)
        {
            var go = Make("BasketballPet" + i, null, typeof(BasketballAnimal), typeof(BasketballAnimalAnimationList), typeof(Rigidbody), typeof(SphereCollider));
            // Pets start at x -12, left of the last waiting spot at -9.
            go.transform.position = new Vector3(-12f, -3.5f, 0f);
            var a = go.GetComponent<BasketballAnimal>();
            a.rb = go.GetComponent<Rigidbody>();
            // Kinematic at start, so gravity and collisions do not move the pet until a script
            // changes this.
            a.rb.isKinematic = true;
            a.myCollider = go.GetComponent<SphereCollider>();
            // Two materials for the one collider: Ball has a bounciness of 0.6, and Animal keeps
            // the defaults.
            a.ball = new PhysicMaterial("Ball") { bounciness = 0.6f };
            a.animal = new PhysicMaterial("Animal");
            a.shadow = Make("Shadow", go.transform, typeof(SpriteRenderer));
            a.skeleton = SpineObject("Spine", go.transform, data);
            a.animList = go.GetComponent<BasketballAnimalAnimationList>();
            Clips(a.animList, data);
            // Happy and Laugh are both among the names passed to SpineData in the builder.
            a.animList.emotionRefs = new List<AnimationReferenceAsset> { Clip(data, "Happy"), Clip(data, "Laugh") };
            a.gameController = game;
            a.poofFX = poof;
            return a;
        }

        /// <summary>Win or lose popup: score, highscore and coins texts, the trophy won, restart and home buttons.</summary>
        static PopupController ResultPopup(string name, Transform c, BasketballGameController game, global::Popups type)
        {
            var p = BasketballPopup(name + "Popup", c, type);
            // The three texts start empty; the Win or Lose prefix keeps each popup's object names
            // distinct.
            p.score = Label(name + "Score", p.transform, 0, 200, "");
            p.highscore = Label(name + "Highscore", p.transform, 0, 100, "");
            p.coinsCollected = Label(name + "Coins", p.transform, 0, 0, "");
            // Only the Win popup gets a trophy image, with the same three trophy sprites as the
            // progress bar.
            if (type == global::Popups.Win)
            {
                var trophy = Rect("WinTrophy", p.transform, 300, 100, 120, 120, typeof(Image), typeof(TrophyForPopUp)).GetComponent<TrophyForPopUp>();
                trophy.trophies = new[] { Art("Trophy1"), Art("Trophy2"), Art("Trophy3") };
                trophy.star = Art("Star");
                trophy.trophy = trophy.GetComponent<Image>();
            }
            // Home calls the same ExitGame as the scene's corner button.
            Btn(name + "Restart", p.transform, -200, -250, game, nameof(BasketballGameController.Restart));
            Btn(name + "Home", p.transform, 200, -250, game, nameof(BasketballGameController.ExitGame));
            return p;
        }

        static PopupController BasketballPopup(string name, Transform c, global::Popups type)
        {
            var p = Rect(name, c, 0, 0, 1200, 800, typeof(Image), typeof(PopupController)).GetComponent<PopupController>();
            p.popupType = type;
            // Each popup starts inactive, and its children with it.
            p.gameObject.SetActive(false);
            return p;
        }
    }
}
