// Scene 1 (Game): the templates World instantiates (egg, adult pet, gift, trash, coin, FX) and the pets' Spine data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// The skin names are every AnimalTypes name except the first declared one. They are the
        /// skins of every skeleton SpineData makes and the attachments of the machine's "eggs"
        /// slot.
        /// </summary>
        static readonly string[] PetSkins = Enum.GetNames(typeof(AnimalTypes)).Skip(1).ToArray();

        static void Templates(World world)
        {
            world.poofFX = Fx("PoofFX");
            world.prefabStarExplode = Fx("StarExplodeFX");
            world.prefabFXStars = Fx("StarsFX");
            world.toyInteractFX = Fx("ToyInteractFX");
            // The coin is a UI rect, 80×80 with an Image and no parent, turned into a template.
            world.prefabCoin = Host.MakePrefab(Rect("Coin", null, 0, 0, 80, 80, typeof(Image), typeof(Coin)).gameObject);
            // One Sprites/Default material is shared: every adult pet gets this same instance as
            // matPostcard.
            world.matPostcard = new Material(Shader.Find("Sprites/Default")) { name = "Postcard" };

            // The pet animation names come from AnimalAnimationsList's clip fields, so the three
            // pet skeletons have exactly the animations that list expects; for example, a field
            // idleRef would yield "idle".
            string[] pets = ClipFields(typeof(AnimalAnimationsList)).Select(c => c.animation).ToArray();
            // The small, tall and flying skeletons differ only in name: each has the slot "hat",
            // the same animations and the same skins.
            world.smallSkeletonData = SpineData("PetsSmall", new[] { "hat" }, pets);
            world.tallSkeletonData = SpineData("PetsTall", new[] { "hat" }, pets);
            world.flyingSkeletonData = SpineData("PetsFlying", new[] { "hat" }, pets);
            world.prefabAnimalBaby = Egg(world);
            world.prefabAnimal = Adult(world);

            // The gift template has five variant children, all inactive.
            var gift = Make("Gift", null, typeof(Giftbox), typeof(BoxCollider2D), typeof(SpriteRenderer));
            gift.GetComponent<Giftbox>().scaleSmoothTime = 0.2f;
            var variants = Make("Variants", gift.transform);
            foreach (string v in new[] { "Coins", "ItemLevel1", "ItemLevel2", "MatchingMachine", "ClothesRackOrPortal" })
                Make(v, variants.transform, typeof(SpriteRenderer)).SetActive(false);
            world.prefabGiftCoins = Host.MakePrefab(gift);

            // There are seven trash templates, named Trash0 to Trash6 except index 3, which is
            // named TrashCoin; each has a trash script, a 2D circle collider and a sprite.
            world.prefabsTrash = new GameObject[7];
            for (int i = 0; i < world.prefabsTrash.Length; i++)
                world.prefabsTrash[i] = Host.MakePrefab(Make(i == 3 ? "TrashCoin" : "Trash" + i, null, typeof(TrashBehaviour), typeof(CircleCollider2D), typeof(SpriteRenderer)));
        }

        /// <summary>A list's clip fields (AnimationReferenceAsset) and their animation names (the field name without "Ref").</summary>
        static IEnumerable<(FieldInfo field, string animation)> ClipFields(Type list)
            => list.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(AnimationReferenceAsset))
                   .Select(f => (f, f.Name.EndsWith("Ref") ? f.Name.Substring(0, f.Name.Length - 3) : f.Name));

        /// <summary>Skeleton data with a skin per pet, the slots and 1.5 s animations of the given names.</summary>
        static SkeletonDataAsset SpineData(string name, string[] slots, string[] clips)
        {
            // SkeletonData.Create gets PetSkins as skins, the slots (null when a caller passes
            // none), and every clip name paired with a length of 1.5.
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.name = name;
            asset.skeletonData = SkeletonData.Create(name, PetSkins, slots, clips.Select(c => (c, 1.5f)).ToArray());
            return asset;
        }

        /// <summary>Attachments of a slot in the default skin.</summary>
        static void Attach(SkeletonDataAsset data, string slot, IEnumerable<string> names)
        {
            // Each name becomes a RegionAttachment of that name in the default skin, at the index
            // of the named slot; for the egg, that is crack1 to crack3 in "cracks".
            SkeletonData d = data.skeletonData;
            foreach (string n in names) d.DefaultSkin.SetAttachment(d.FindSlot(slot).Index, n, new RegionAttachment(n));
        }

        /// <summary>
        /// Each call makes a new AnimationReferenceAsset, named after the animation and tied to the
        /// given data, so no two fields share a clip asset.
        /// </summary>
        static AnimationReferenceAsset Clip(SkeletonDataAsset data, string animation)
        {
            var r = ScriptableObject.CreateInstance<AnimationReferenceAsset>();
            r.name = animation;
            r.skeletonDataAsset = data;
            r.animationName = animation;
            return r;
        }

        /// <summary>Sets clip fields of a component to the named animations.</summary>
        static void Clips(Component target, SkeletonDataAsset data, params (string field, string animation)[] clips)
        {
            // Here the fields are named explicitly, for components whose clip fields don't follow
            // the xRef naming.
            foreach (var (field, animation) in clips) Set(target, field, Clip(data, animation));
        }

        /// <summary>Sets every *Ref field of an animation list to the clip of that name.</summary>
        static void Clips(Component list, SkeletonDataAsset data)
        {
            // Every public instance AnimationReferenceAsset field is filled, named as ClipFields
            // derives it, so adding such a field to a list adds an animation name for skeletons
            // built from that list.
            foreach (var (field, animation) in ClipFields(list.GetType())) field.SetValue(list, Clip(data, animation));
        }

        static SkeletonAnimation SpineObject(string name, Transform parent, SkeletonDataAsset data)
        {
            var s = Make(name, parent, typeof(MeshRenderer), typeof(MeshFilter), typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
            s.skeletonDataAsset = data;
            return s;
        }

        /// <summary>Egg/newborn template: spines (egg slot "cracks"), hatch timer, mind bubble, FX.</summary>
        static GameObject Egg(World world)
        {
            // The egg is tagged "Baby", and its AudioSource becomes the behaviour's source.
            var egg = Make("Egg", null, typeof(AnimalBabyBehaviour), typeof(AudioSource), typeof(CircleCollider2D));
            egg.tag = "Baby";
            var b = egg.GetComponent<AnimalBabyBehaviour>();
            b.source = egg.GetComponent<AudioSource>();
            b.tapToHatchCount = 3;
            b.feedToGrowCount = 3;
            // Eating lasts 4 to 6 and sleeping 5 to 10, as min and max pairs.
            b.minEatTime = 4f; b.maxEatTime = 6f;
            b.minSleepTime = 5f; b.maxSleepTime = 10f;
            // The egg and newborn spines are two objects on the same template, each with its own
            // data; the newborn has no slots.
            var eggData = SpineData("Egg", new[] { "cracks" }, new[] { "idle", "hatch" });
            Attach(eggData, "cracks", Enumerable.Range(1, b.tapToHatchCount).Select(i => "crack" + i));
            b.eggSpine = SpineObject("EggSpine", egg.transform, eggData);
            Clips(b, eggData, ("eggIdle", "idle"), ("eggHatch", "hatch"));
            var newbornData = SpineData("Newborn", null, new[] { "awake", "eat", "sleep", "eat_end", "sleep_end" });
            b.newbornSpine = SpineObject("NewbornSpine", egg.transform, newbornData);
            Clips(b, newbornData, ("newbornAwake", "awake"), ("newbornEat", "eat"), ("newbornSleep", "sleep"), ("newbornEatEnd", "eat_end"), ("newbornSleepEnd", "sleep_end"));
            b.timer = Timer(egg.transform);
            // The bubble gets a back reference to the baby and the tag "MindBubble".
            b.mindBubble = Bubble(egg.transform);
            b.mindBubble.animalBaby = b;
            b.mindBubble.tag = "MindBubble";
            b.FXStarExplosion = Make("StarExplosion", egg.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // EggFX is a separate template, not a child of the egg, unlike the star explosion
            // above it.
            b.prefabFXEgg = Fx("EggFX");
            return Host.MakePrefab(egg);
        }

        /// <summary>Adult pet template: AnimalBehaviour and its animation list on one object, bodies, bubble, hat.</summary>
        static GameObject Adult(World world)
        {
            // The pet carries a 3D body (Rigidbody with a SphereCollider) and, separately, a
            // CircleCollider2D, which becomes touchableCollider.
            var pet = Make("Pet", null, typeof(AnimalBehaviour), typeof(AnimalAnimationsList), typeof(Rigidbody), typeof(SphereCollider), typeof(CircleCollider2D), typeof(AudioSource));
            pet.tag = "Animal";
            var a = pet.GetComponent<AnimalBehaviour>();
            // The skeleton and the hat are both children of Pivot, so they move together.
            var pivot = Make("Pivot", pet.transform);
            a.spineObject = pivot;
            a.skeletonAnimation = SpineObject("Spine", pivot.transform, null);
            a.spineAnimationGO = a.skeletonAnimation.gameObject;
            a.animList = pet.GetComponent<AnimalAnimationsList>();
            // The pet's clips are bound to world.smallSkeletonData only, whichever skeleton a pet
            // later uses.
            Clips(a.animList, world.smallSkeletonData);
            a.rb = pet.GetComponent<Rigidbody>();
            a.sphereCollider = pet.GetComponent<SphereCollider>();
            a.sphereCollider.radius = 0.5f;
            a.touchableCollider = pet.GetComponent<CircleCollider2D>();
            a.source = pet.GetComponent<AudioSource>();
            // CoolDownTimer is added here rather than through Make, with a time of 2.5.
            a.coolDownTimer = pet.AddComponent<CoolDownTimer>();
            a.coolDownTimer.time = 2.5f;
            a.mindBubble = Bubble(pet.transform);
            a.mindBubble.animal = a;
            a.mindBubble.goPostcard = Make("Postcard", a.mindBubble.transform, typeof(SpriteRenderer));
            a.hat = Make("Hat", pivot.transform, typeof(MeshRenderer), typeof(MeshFilter));
            a.matPostcard = world.matPostcard;
            // Only the frictionless material is put on a collider here; the ragdoll and 2D
            // materials are created with default values and stored on the pet.
            a.pMat = new PhysicMaterial("Pet") { dynamicFriction = 0f, staticFriction = 0f };
            a.sphereCollider.sharedMaterial = a.pMat;
            a.pMatRagdoll = new PhysicMaterial("PetRagdoll");
            a.pMat2D = new PhysicsMaterial2D("Pet2D");
            a.pMat2DSlide = new PhysicsMaterial2D("Pet2DSlide");
            a.trashTimeMin = 20f; a.trashTimeMax = 40f;
            a.jumpHeight = 2f;
            a.moveForce = 5f;
            // These two fields are set by name through Set instead of assigned directly.
            Set(a, "walkStuckTimeout", 8f);
            Set(a, "walkStuckSpeedThreshold", 0.1f);
            return Host.MakePrefab(pet);
        }

        /// <summary>A Timer two levels deep (its Awake moves it to the grandparent): text, box and progress bar.</summary>
        static Timer Timer(Transform owner)
        {
            // The chain is owner, then TimerHolder, then Timer, with the timer 1.5 above and at z
            // -1.
            var holder = Make("TimerHolder", owner);
            var t = Make("Timer", holder.transform, typeof(Timer)).GetComponent<Timer>();
            t.transform.localPosition = new Vector3(0f, 1.5f, -1f);
            t.timerText = Make("TimerText", t.transform, typeof(MeshRenderer), typeof(TextMeshPro)).GetComponent<TextMeshPro>();
            t.box = Make("Box", t.transform, typeof(SpriteRenderer));
            // progressBar is the inner sprite's transform, nested under a ProgressBar object.
            t.progressBar = Make("Progress", Make("ProgressBar", t.transform).transform, typeof(SpriteRenderer)).transform;
            return t;
        }

        static MindBubble Bubble(Transform owner)
        {
            // The bubble sits 1.5 above its owner at z -3, in front of it.
            var m = Make("MindBubble", owner, typeof(MindBubble), typeof(BoxCollider2D)).GetComponent<MindBubble>();
            m.transform.localPosition = new Vector3(0f, 1.5f, -3f);
            m.boxCollider2D = m.GetComponent<BoxCollider2D>();
            m.iconPlaceholder = Make("Icon", m.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // Seven icons are looked up by name, BubbleIcon0 to BubbleIcon6, plus two emoji,
            // Emoji0 and Emoji1.
            m.icons = Enumerable.Range(0, 7).Select(i => Art("BubbleIcon" + i)).ToArray();
            m.communicateIcons = new[] { Art("Emoji0"), Art("Emoji1") };
            m.displayTime = 3f;
            return m;
        }

        /// <summary>
        /// Each call makes a new particle object and turns it into a template, so every FX name
        /// gets its own template.
        /// </summary>
        static GameObject Fx(string name) => Host.MakePrefab(Make(name, null, typeof(ParticleSystem)));
    }
}
