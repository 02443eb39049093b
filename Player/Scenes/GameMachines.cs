// Scene 1 (Game): the matching machine (template, recipes, hints, scheme popup), the portal and its star quest (stars,
// stars bar, locked egg, mini-game stickers) — jobs J41–J43.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>The matching machine's recipes: two adult kinds and the kind of egg they make.</summary>
        static readonly (AnimalTypes type1, AnimalTypes type2, AnimalTypes result)[] Recipes =
        {
            (AnimalTypes.PinkyHeart, AnimalTypes.MintDrop, AnimalTypes.RainbowMane),
            (AnimalTypes.PinkyHeart, AnimalTypes.StrawberryFluff, AnimalTypes.MoonBeam),
            (AnimalTypes.StrawberryFluff, AnimalTypes.PeachPuff, AnimalTypes.RosyCheeks),
            (AnimalTypes.MintDrop, AnimalTypes.PeachPuff, AnimalTypes.CloudHopper),
        };

        static partial void Machines(World world)
        {
            // The scheme object has no parent, and its combinations follow the order of Recipes,
            // one per recipe, each named after the egg it makes; for example, the first is named
            // "RainbowMane" with type1 PinkyHeart and type2 MintDrop.
            var scheme = Make("MatchingScheme", null, typeof(MatchingScheme)).GetComponent<MatchingScheme>();
            scheme.combinations = Recipes.Select(r => new AnimalCombination { name = r.result.ToString(), type1 = r.type1, type2 = r.type2, resultType = r.result }).ToArray();
            // SchemePopup and StarQuest read world.canvas, world.smallSkeletonData,
            // world.uiNoDecorate, world.gameCamera and world.camMovement as they stand when this
            // runs; in these files, Templates is what sets smallSkeletonData.
            world.prefabMatchingMachine = MatchingMachine();
            world.machineSchemePopup = SchemePopup(world);
            Portal(world);
        }

        /// <summary>
        /// Matching machine template (its gift opens it): pods, timer, clouds, spine with slot "eggs", the hint bubble with a
        /// hint per recipe, and the start and scheme buttons.
        /// </summary>
        static GameObject MatchingMachine()
        {
            var go = Make("MatchingMachine", null, typeof(Machine), typeof(BoxCollider2D));
            var m = go.GetComponent<Machine>();
            // The machine's Spine data has the single slot "eggs" and five animations, and Attach
            // puts one attachment per pet skin name into that slot, so the machine can show the
            // egg of any kind but the first AnimalTypes name.
            var data = SpineData("Machine", new[] { "eggs" }, new[] { "idle", "idle-question-mark", "correct", "wrong", "processing" });
            Attach(data, "eggs", PetSkins);
            m.machineSpineObj = SpineObject("MachineSpine", go.transform, data);
            // Each pair names a Machine field and the animation its clip plays; a field name that
            // does not match a Machine field only fails when Set runs.
            Clips(m, data, ("machineIdle", "idle"), ("machineIdleQuestionMark", "idle-question-mark"), ("machineCorrect", "correct"), ("machineWrong", "wrong"), ("machineProcessing", "processing"));
            m.timer = Timer(go.transform);
            // The two pods mirror each other at x -1 and 1, one unit up; the sign of x chooses
            // whether the pod goes to pod1Snap or pod2Snap, and both carry the tag "MachinePod",
            // the same tag the demasking machine's pod gets.
            foreach (var (name, x) in new[] { ("pod1_snap", -1f), ("pod2_snap", 1f) })
            {
                var pod = Make(name, go.transform, typeof(BoxCollider2D));
                pod.tag = "MachinePod";
                pod.transform.localPosition = new Vector3(x, 1f, 0f);
                if (x < 0) m.pod1Snap = pod.transform; else m.pod2Snap = pod.transform;
            }
            m.transformClouds = Make("Clouds", go.transform).transform;
            m.matchingHint = Make("MatchingHint", go.transform, typeof(PopupMatchingHint)).GetComponent<PopupMatchingHint>();
            // The hint bubble sits three units above the machine and at z -1, in front of it.
            m.matchingHint.transform.localPosition = new Vector3(0f, 3f, -1f);
            // There is one hint object, with three sprite renderers for the two parents and the
            // resulting egg; hintData supplies what goes in them.
            var hint = Make("HintObject", m.matchingHint.transform, typeof(MatchingHintObject)).GetComponent<MatchingHintObject>();
            hint.animal1 = Make("Animal1", hint.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            hint.animal2 = Make("Animal2", hint.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            hint.result = Make("Result", hint.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            m.matchingHint.hintObject = hint;
            // There is one HintData per recipe, in the order of Recipes, and art is looked up by
            // name: adults by kind name and eggs by "Egg" plus the kind. For the second recipe,
            // that is Art("PinkyHeart"), Art("StrawberryFluff"), Art("EggMoonBeam"), and the
            // parents' eggs Art("EggPinkyHeart") and Art("EggStrawberryFluff").
            m.matchingHint.hintData = Recipes.Select(r => new HintData
            {
                type1 = r.type1, type2 = r.type2, result = r.result,
                animal1Visual = Art(r.type1.ToString()), animal2Visual = Art(r.type2.ToString()), resultVisual = Art("Egg" + r.result),
                animal1EggVisual = Art("Egg" + r.type1), animal2EggVisual = Art("Egg" + r.type2),
            }).ToArray();
            // The start button sits below the machine at y -1 and gets the machine directly; the
            // scheme button beside it, at x 2, gets no reference here.
            var start = Make("MachineStart", go.transform, typeof(ButtonMachineStart), typeof(BoxCollider2D));
            start.transform.localPosition = new Vector3(0f, -1f, -1f);
            start.GetComponent<ButtonMachineStart>().machine = m;
            Make("MachineScheme", go.transform, typeof(ButtonMachineScheme), typeof(BoxCollider2D)).transform.localPosition = new Vector3(2f, -1f, -1f);
            return Host.MakePrefab(go);
        }

        /// <summary>The recipes popup (shown by the machine's scheme button): a row per recipe with its three pets, and a close button.</summary>
        static PopupMatchingScheme SchemePopup(World world)
        {
            // The popup is a full 1920×1080 rect with an Image, a child of the world's canvas.
            var popup = Rect("SchemePopup", world.canvas.transform, 0, 0, 1920, 1080, typeof(Image), typeof(PopupMatchingScheme)).GetComponent<PopupMatchingScheme>();
            // There is one list item per recipe, in recipe order, and rows step down by 200 from y
            // 300. The four recipes land at 300, 100, -100 and -300, and each row is 180 high,
            // which leaves 20 between rows.
            popup.items = Recipes.Select((r, i) =>
            {
                var item = Rect("Recipe" + r.result, popup.transform, 0, 300 - i * 200, 900, 180, typeof(DisplayMatchingSchemeListItem)).GetComponent<DisplayMatchingSchemeListItem>();
                (item.type1, item.type2, item.result) = r;
                // This local helper makes a 160×160 SkeletonGraphic under the current item. All
                // three pets of a row share world.smallSkeletonData and sit at x -300, 0 and 300.
                SkeletonGraphic Pet(string name, float x)
                {
                    var g = Rect(name, item.transform, x, 0, 160, 160, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
                    g.skeletonDataAsset = world.smallSkeletonData;
                    return g;
                }
                item.spineObject1 = Pet("Pet1", -300);
                item.spineObject2 = Pet("Pet2", 0);
                item.spineResult = Pet("Result", 300);
                return item;
            }).ToArray();
            // The close button gets no label or sprite here.
            var close = Btn("SchemeClose", popup.transform, 850, 430, null, null);
            var closer = close.gameObject.AddComponent<UIButtonClosePopupOnClick>();
            closer.popup = popup;
            // The listener is added by target and method name, so a click calls Close on the
            // closer, which holds this popup.
            close.onClick.AddPersistentListener(closer, nameof(UIButtonClosePopupOnClick.Close));
            return popup;
        }

        /// <summary>The portal (opened by its gift) with its data, and its star quest controller, inactive.</summary>
        static void Portal(World world)
        {
            // The portal's data asset is built in code, and each value is set by field name
            // through Set, so every string must match a PortalData field exactly.
            var data = ScriptableObject.CreateInstance<PortalData>();
            data.name = "PortalData";
            Set(data, "unlockAfterAnimals", new List<AnimalTypes> { AnimalTypes.PinkyHeart });
            Set(data, "unlockAfterAnimalLifeType", AnimalLifeTypes.Adult);
            Set(data, "spawnEgg", AnimalTypes.SkyDancer);
            Set(data, "timesInitialPortalCooldown", 3);
            Set(data, "initialPortalCooldownTime", 300);
            Set(data, "portalCooldownTime", 3600);
            Set(data, "unlockAfterAnimalsCount", 2);
            Set(data, "initialPortalJumperDifficultyLevel", 1);
            Set(data, "initialPortalJumperStarDifficultyLevel", 3);
            Set(data, "jumperDifficultyIncreasePerWin", 1);
            Set(data, "jumperDifficultyDecreasePerLose", 1);
            Set(data, "spawnStarInBasketballLevel", 3);
            Set(data, "spawnEggInPictureIndexes", new List<int> { 2 });

            var root = Make("Portal", null, typeof(PortalController), typeof(ScaleByZ));
            root.transform.position = new Vector3(8.5f, 0f, 2f);
            var p = root.GetComponent<PortalController>();
            // The popups manager is read from a World field by reflection. Only this one instance
            // is then passed to the controller, to the star quest, and to the lookup of the Portal
            // popup for the time label.
            var manager = (PopupsManager)typeof(World).GetField("popupsManager", Flags).GetValue(world);
            Set(p, "popupsManager", manager);
            Set(p, "portalData", data);
            Set(p, "scaler", root.GetComponent<ScaleByZ>());
            // The star quest is built before the gate exists and comes back inactive.
            Set(p, "starsController", StarQuest(world, data, manager));
            // The gate starts inactive, and every visual below is made its child, so all of them
            // stay hidden until the gate is shown.
            var portal = Make("PortalGate", root.transform, typeof(BoxCollider2D));
            portal.SetActive(false);
            Set(p, "portal", portal);
            Set(p, "timer", Timer(portal.transform));
            // Each of these six fields gets a sprite renderer on a child object of the same name.
            foreach (string f in new[] { "portalShadow", "portalGlow", "gates", "bulbs", "monitor", "adButton" })
                Set(p, f, Make(f, portal.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            foreach (string f in new[] { "doorLeft", "doorRight", "fill", "insideFillBack" })
                Set(p, f, Make(f, portal.transform).transform);
            Set(p, "particles", Make("particles", portal.transform, typeof(ParticleSystem)));
            Set(p, "gate", Make("gate", portal.transform));
            // Each of these sprite fields gets the art asset named like the field.
            foreach (string f in new[] { "openGates", "closedGates", "eggImage", "coinImage", "happyFace", "sadFace", "starImage" })
                Set(p, f, Art(f));
            Set(p, "doorOpenX", 1f);
            Set(p, "openYMinMax", new Vector2(0.2f, 0.4f));
            Set(p, "floatTime", 2f);
            Set(p, "openTime", 1f);
            Set(p, "closeTime", 1f);
            foreach (string f in new[] { "eggImageScale", "coinImageScale", "starImageScale", "watchAdImageScale" })
                Set(p, f, 1f);
            // The countdown text is placed inside the Portal popup that the manager returns, 200
            // up, in a 300×80 rect.
            Set(p, "popupTime", Rect("PortalTime", manager.GetPopup(global::Popups.Portal).transform, 0, 200, 300, 80, typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            // The finished controller is stored on World by field name.
            Set(world, "portalController", p);
        }

        /// <summary>
        /// The star quest, inactive until the portal starts it: five star spots across the room, the star and locked-egg
        /// templates, the stars bar (its button opens the star hints popup) and the popup's three mini-game stickers.
        /// </summary>
        static CollectableStarsController StarQuest(World world, PortalData data, PopupsManager manager)
        {
            var stars = Make("StarsController", null, typeof(CollectableStarsController)).GetComponent<CollectableStarsController>();
            // This makes five star spots, children of the controller, at world x -30 + i·12, which
            // gives -30, -18, -6, 6 and 18, all at y 1 and z 1.
            Set(stars, "starSpots", Enumerable.Range(0, 5).Select(i => { var s = Make("StarSpot" + i, stars.transform); s.transform.position = new Vector3(-30f + i * 12f, 1f, 1f); return s; }).ToList());
            Set(stars, "mainCamera", world.gameCamera);
            Set(stars, "portalData", data);
            Set(stars, "popupManager", manager);
            Set(stars, "cameraMovement", world.camMovement);

            // The star template has its own FX prefab, a glow and a trail; the star component is
            // stored as the template, not MakePrefab's return value.
            var star = Make("Star", null, typeof(CollectableStar), typeof(CircleCollider2D)).GetComponent<CollectableStar>();
            Set(star, "fxPrefab", Fx("StarFX"));
            Set(star, "glow", Make("Glow", star.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            Set(star, "trail", Make("Trail", star.transform, typeof(TrailRenderer)).GetComponent<TrailRenderer>());
            Host.MakePrefab(star.gameObject);
            Set(stars, "starPrefab", star);

            // Both FX children of the locked egg start inactive and are stored under fields named
            // like the objects.
            var egg = Make("LockedEgg", null, typeof(LockedEggController), typeof(CircleCollider2D));
            var locked = egg.GetComponent<LockedEggController>();
            Set(locked, "starsLabel", Make("StarsLabel", egg.transform, typeof(MeshRenderer), typeof(TextMeshPro)).GetComponent<TextMeshPro>());
            Set(locked, "mindBubble", Bubble(egg.transform));
            foreach (string f in new[] { "appearFx", "spawnStarsFx" })
            {
                var fx = Make(f, egg.transform, typeof(ParticleSystem));
                fx.SetActive(false);
                Set(locked, f, fx);
            }
            Host.MakePrefab(egg);
            Set(stars, "lockedEggPrefab", locked);

            // The stars bar is a 200×100 rect in uiNoDecorate, with its Image and Button on the
            // same object. Its count text starts at "0", and the bar is hidden until something
            // activates it.
            var bar = Rect("StarsBar", world.uiNoDecorate.transform, -150, 430, 200, 100, typeof(Image), typeof(Button), typeof(StarsBar));
            var starsBar = bar.GetComponent<StarsBar>();
            Set(starsBar, "starCountText", Label("StarsCount", bar, 0, 0, "0"));
            Set(starsBar, "starsBar", bar.GetComponent<Image>());
            Set(starsBar, "flashColor", new Color(1f, 0.9f, 0.2f));
            Set(starsBar, "barButton", bar.GetComponent<Button>());
            bar.gameObject.SetActive(false);
            Set(stars, "starsBar", starsBar);

            // The three mini-game stickers go inside the StarHints popup, 150 square, in a row at
            // x -300, 0 and 300 and y -250; each tuple gives the controller field, the object name
            // and x.
            Transform hints = manager.GetPopup(global::Popups.StarHints).transform;
            foreach (var (field, name, x) in new[] { ("jumperStarSticker", "JumperStar", -300), ("basketballStarSticker", "BasketballStar", 0), ("drawingStarSticker", "DrawingStar", 300) })
                Set(stars, field, Rect(name, hints, x, -250, 150, 150, typeof(Image)).GetComponent<Image>());
            // The controller is deactivated last, after every field is set, and returned for the
            // portal controller to hold.
            stars.gameObject.SetActive(false);
            return stars;
        }
    }
}
