// Scene 1 (Game): the room hub — World with its cameras, room, singletons and templates; the UI is in GameUi.cs, the
// templates World instantiates in GameTemplates.cs.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Player.Scenes
{
    public static partial class Build
    {
        static void Game()
        {
            LayerMask.SetLayerName(8, "Ground");
            var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(CameraMovement));
            cam.tag = "MainCamera";
            var camera = cam.GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            cam.transform.position = new Vector3(0f, 2.5f, -10f);

            foreach (var (name, x) in new[] { ("NavLeft", -8.3f), ("NavRight", 8.3f) })
            {
                var nav = Make(name, cam.transform, typeof(NavBtn), typeof(BoxCollider2D));
                nav.transform.localPosition = new Vector3(x, 0f, 10f);
                nav.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
                nav.GetComponent<NavBtn>().speed = x < 0 ? -10f : 10f;
            }

            var world = Make("World", null, typeof(World), typeof(AudioSource)).GetComponent<World>();
            world.gameCamera = camera;
            world.camMovement = cam.GetComponent<CameraMovement>();
            world.sourceSFX = world.GetComponent<AudioSource>();
            world.mixer = new AudioMixer { name = "Mixer" };
            world.groundMask = LayerMask.GetMask("Ground");
            Room(world);
            Singletons(world);
            Ui(world, camera);
            Templates(world);
            PetObjects(world);
            Toys(world);
            MoreToys(world);
            Machines(world);
            world.gameParent = Make("GameParent", null).transform; // after the UI: the milk bottle starts before a restored newborn shows it
            world.timersEggHatch = new float[] { 60f, 1800f, 3600f, 7200f, 10800f, 14400f };
            world.coinsAfterSleep = new[] { 1, 2, 3, 4, 5, 6 };
            world.eggPositions = new float[19];
            for (int i = 0; i < 18; i++) world.eggPositions[i] = i % 2 == 0 ? -i : i + 1;
            world.eggPositions[18] = -8f;
            world.animationCurves = new[] { AnimationCurve.Linear(0f, 0f, 1f, 1f) };
        }

        /// <summary>
        /// Toys J23–J31 on room items (child 0 of an item stays its GiftSpot): Item0 ball, Item1 owl plush, Item3 toy box,
        /// Item4 ball pit, Item5 cannon, Item6 ferris wheel, Item7 microphone, Item8 plane, Item9 rocking horse.
        /// </summary>
        static partial void Toys(World world);

        /// <summary>
        /// Toys J32–J40 on room items: Item10 seesaw, Item11 skateboard, Item12 slide, Item13 swing, Item14 trampoline,
        /// Item15 treadmill, Item16 tunnel, Item17 xylophone, Item18 drums, Item19 speaker. (Item2 holds the bed.)
        /// </summary>
        static partial void MoreToys(World world);

        /// <summary>The matching machine's scheme, the star quest and the portal (J41–J43).</summary>
        static partial void Machines(World world);

        /// <summary>Floor, walls, trophies shelf, room items, paintings and the clothes rack.</summary>
        static void Room(World world)
        {
            var room = Make("Foreground", null, typeof(Foreground)).GetComponent<Foreground>();
            room.sceneLength = 14f; // the floor spans the room up to the last item (x 81) and its margin
            room.bottomCollider = Make("Floor", room.transform, typeof(BoxCollider));
            room.bottomCollider.tag = "Bottom";
            room.bottomCollider.layer = 8;
            room.bottomCollider.GetComponent<BoxCollider>().sharedMaterial = new PhysicMaterial("Floor") { dynamicFriction = 0f, staticFriction = 0f };
            room.backCollider = Make("BackCollider", room.transform, typeof(BoxCollider));
            room.leftCollider = Make("LeftCollider", room.transform, typeof(BoxCollider));
            room.rightCollider = Make("RightCollider", room.transform, typeof(BoxCollider));
            room.leftCollider.tag = room.rightCollider.tag = "Bounds";
            world.foreground = room;
            world.leftWall = Wall("LeftWall", -19f);
            world.rightWall = Wall("RightWall", 19f);

            var trophies = Make("Trophies", null, typeof(Trophies)).GetComponent<Trophies>();
            trophies.trophies = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                trophies.trophies[i] = Make("Trophy" + i, trophies.transform);
                trophies.trophies[i].transform.position = new Vector3(10f + i * 0.8f, 3f, 5f);
            }
            world.trophies = trophies;

            var items = Make("ItemsDisplay", null, typeof(ItemsDisplay)).GetComponent<ItemsDisplay>();
            items.gameObjects = new GameObject[World.toyCount + 1];
            for (int i = 0; i < items.gameObjects.Length; i++)
            {
                var item = Make("Item" + i, items.transform);
                item.transform.position = new Vector3(-14f + i * 5f, 0f, 2f);
                Make("GiftSpot", item.transform).transform.localPosition = new Vector3(0f, 0.5f, -1f);
                items.gameObjects[i] = item;
            }
            items.sortedObjects = items.gameObjects;

            world.paintings = new Painting[4];
            for (int i = 0; i < 4; i++)
            {
                var p = Make("Painting" + i, null, typeof(Painting)).GetComponent<Painting>();
                p.transform.position = new Vector3(-9f + i * 6f, 3.4f, 6f);
                p.rend = Make("Canvas", p.transform, typeof(MeshRenderer), typeof(MeshFilter)).GetComponent<MeshRenderer>();
                p.rend.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
                p.pictureIndex = i;
                p.scale = 0.5f;
                world.paintings[i] = p;
            }
            world.ClothesRack = Make("ClothesRack", null);
            world.ClothesRack.transform.position = new Vector3(-16f, 0f, 2f);
            Make("RackGiftSpot", world.ClothesRack.transform).transform.localPosition = new Vector3(0f, 0.5f, -1f);
        }

        static Transform Wall(string name, float x)
        {
            var wall = Make(name, null, typeof(BoxCollider));
            wall.tag = "Bounds";
            wall.transform.position = new Vector3(x, 2.1f, 5f);
            // As high and thick as the room's own side colliders (Foreground), its inner face half a unit from its position.
            var box = wall.GetComponent<BoxCollider>();
            box.size = new Vector3(20f, 60f, 60f);
            box.center = new Vector3(x < 0f ? -9.5f : 9.5f, 0f, 0f);
            return wall.transform;
        }

        /// <summary>The objects kept across scenes: SoundController (a clip per Sounds value), MusicController and MainGameMusic, GlobalMessage.</summary>
        static void Singletons(World world)
        {
            var sound = Make("SoundController", null, typeof(SoundController), typeof(AudioSource)).GetComponent<SoundController>();
            sound.source = sound.GetComponent<AudioSource>();
            var oneShot = Make("Sound", null, typeof(AudioSource), typeof(SoundSource));
            oneShot.GetComponent<SoundSource>().source = oneShot.GetComponent<AudioSource>();
            sound.prefabSound = Host.MakePrefab(oneShot);
            string[] names = Enum.GetNames(typeof(Sounds));
            sound.sounds = new Sound[names.Length];
            for (int i = 0; i < names.Length; i++) sound.sounds[i] = new Sound { name = names[i], clips = new[] { Clip(names[i], 0.5f) } };

            var music = Make("MusicController", null, typeof(MusicController), typeof(AudioSource)).GetComponent<MusicController>();
            music.sourceMusic = music.GetComponent<AudioSource>();
            music.introMusic = Clip("intro", 60f);
            music.jumper = Clip("jumper", 60f);
            music.basketball = new[] { Clip("basketball1", 60f), Clip("basketball2", 60f) };
            var main = Make("MainGameMusic", null, typeof(MainGameMusic)).GetComponent<MainGameMusic>();
            foreach (string group in new[] { "gardenMusic", "roomMusic", "beachMusic" })
            {
                var src = Make(group, main.transform, typeof(AudioSource)).GetComponent<AudioSource>();
                src.clip = Clip(group, 60f);
                src.loop = true;
                var mv = new MusicAndVolume();
                Set(mv, "sources", new System.Collections.Generic.List<AudioSource> { src });
                Set(main, group, mv);
            }
            music.mainMusic = main;
            world.musicController = music;
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Sets a field by name, private serialized ones too, as a scene file does.</summary>
        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Flags | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
