// Scene 1 (Game): the toys J23–J31 on their room items — ball, owl plush and toy box (dragged and thrown), and the ridden
// ball pit, cannon, ferris wheel seats, microphone, plane and rocking horse — and the helpers for the toys a pet rides (also
// those of J32–J40, GameToys2.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player.Scenes
{
    public static partial class Build
    {
        static partial void Toys(World world)
        {
            GameObject[] items = UnityEngine.Object.FindObjectOfType<ItemsDisplay>(true).gameObjects;
            ThrownToy<ToyBall>(items[0], "Ball", typeof(SphereCollider), typeof(CircleCollider2D));
            ThrownToy<ToyOwl>(items[1], "OwlPlush", typeof(BoxCollider), typeof(BoxCollider2D));
            ToyBox(items[3]);
            BallPit(items[4]);
            Cannon(items[5]);
            FerrisWheel(items[6]);
            Microphone(items[7]);
            Plane(items[8]);
            RockingHorse(items[9]);
        }

        /// <summary>
        /// A toy a pet rides: its script (and the extra components) at the position on its parent, with the children name + "Snap"
        /// (the snap the pet jumps to), name + "Drop" (the collider pets are dropped on and taps reach: Collideable, hover feedback
        /// that scales it, not the riding pet) and name + "Trigger" (the 3D trigger a walking pet enters). A standing toy (J32–J40)
        /// has its pivot at its foot, the drop above it, a tap collider of its own for taps while a pet rides and the trigger in
        /// front; otherwise (J23–J31) the drop is centred on the toy, the trigger lies under it and taps reach the toy through the
        /// riding pet.
        /// </summary>
        static T RiddenToy<T>(Transform parent, string name, ToyType type, Vector3 position, Vector2 size, Vector3 snap, bool standing, params Type[] extra) where T : ToyBase
        {
            var go = Make(name, parent, new[] { typeof(T) }.Concat(standing ? new[] { typeof(BoxCollider2D) } : Type.EmptyTypes).Concat(extra).ToArray());
            go.transform.localPosition = position;
            var toy = go.GetComponent<T>();
            toy.toy_type = type;
            toy.jumpHeight = 1.5f;
            toy.smoothTime = 0.1f;
            toy.toySnapPosition = Make(name + "Snap", go.transform).transform;
            toy.toySnapPosition.localPosition = snap;
            toy.hoverFeedback = ToyDrop(name + "Drop", go.transform, toy, size);
            var trigger = ToyTrigger(name + "Trigger", go.transform, toy, new Vector3(size.x, 2f, 2f));
            if (standing)
            {
                var tap = go.GetComponent<BoxCollider2D>();
                tap.size = size;
                tap.offset = new Vector2(0f, size.y / 2f);
                return toy;
            }
            toy.hoverFeedback.transform.localPosition = Vector3.zero;
            trigger.transform.localPosition = new Vector3(0f, -size.y / 2f, 0f);
            trigger.size = new Vector3(size.x, 1f, 3f);
            return toy;
        }

        /// <summary>The collider a pet is dropped on (in front of the toy's own), scaled on hover.</summary>
        static HoverFeedback ToyDrop(string name, Transform toy, ToyBase target, Vector2 size)
        {
            var go = Make(name, toy, typeof(BoxCollider2D), typeof(Collideable), typeof(HoverFeedback), typeof(ScaleByZ));
            go.transform.localPosition = new Vector3(0f, size.y / 2f, -0.1f);
            var box = go.GetComponent<BoxCollider2D>();
            box.size = size;
            go.GetComponent<Collideable>().toy = target;
            go.GetComponent<Collideable>().myCollider = box;
            var hover = go.GetComponent<HoverFeedback>();
            hover.scaleByZ = go.GetComponent<ScaleByZ>();
            return hover;
        }

        /// <summary>The 3D trigger in front of the toy (world z 0.5 for an item at z 2) that a walking pet enters.</summary>
        static BoxCollider ToyTrigger(string name, Transform toy, ToyBase target, Vector3 size)
        {
            var go = Make(name, toy, typeof(BoxCollider), typeof(Rigidbody), typeof(CollisionDetector));
            go.transform.localPosition = new Vector3(0f, 0.5f, -1.5f);
            var box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<CollisionDetector>().toy = target;
            return box;
        }

        /// <summary>An Animator on the object with the given states (the first one plays at start).</summary>
        static Animator ToyAnimator(GameObject go, params AnimatorState[] states)
        {
            var animator = go.AddComponent<Animator>();
            animator.states = states.ToList();
            return animator;
        }

        static AnimatorEvent ToyEvent(float time, string function, int value = 0) => new AnimatorEvent { time = time, function = function, intParameter = value };

        /// <summary>The ball or the owl plush: dragged and thrown, a bouncy body on the floor in front of its item.</summary>
        static void ThrownToy<T>(GameObject item, string name, Type body, Type touch) where T : Component
        {
            var go = Make(name, item.transform, typeof(T), typeof(Rigidbody), body, touch);
            go.transform.localPosition = new Vector3(0f, 0.5f, -2.5f);
            var bounce = new PhysicMaterial(name) { bounciness = 0.6f, dynamicFriction = 0.2f, staticFriction = 0.2f };
            go.GetComponent<Collider>().sharedMaterial = bounce;
            Set(go.GetComponent<T>(), "rb", go.GetComponent<Rigidbody>());
            Set(go.GetComponent<T>(), typeof(T) == typeof(ToyBall) ? "sphereCollider" : "toyOwlCollider", go.GetComponent(body));
            Set(go.GetComponent<T>(), "pMat", bounce);
        }

        /// <summary>The toy box: dragged and thrown; it hops onto the head of a walking pet it meets and rides there.</summary>
        static void ToyBox(GameObject item)
        {
            var go = Make("ToyBox", item.transform, typeof(ToyBox), typeof(AnimationListToyBox), typeof(Rigidbody), typeof(BoxCollider), typeof(BoxCollider2D));
            go.transform.localPosition = new Vector3(0f, 0.5f, -2.5f);
            var box = go.GetComponent<ToyBox>();
            box.rb = go.GetComponent<Rigidbody>();
            box.toyBoxCollider = go.GetComponent<BoxCollider>();
            ((BoxCollider)box.toyBoxCollider).center = new Vector3(0f, 0.5f, 0f); // its pivot at the bottom: it drops off onto the floor
            box.jumpHeight = 1f;
            box.smoothTime = 0.1f;
            box.offset = new Vector3(0f, 0.5f, 0f);
            var list = go.GetComponent<AnimationListToyBox>();
            var data = SpineData("ToyBox", null, new[] { "Idle", "OnAnimal" });
            list.skeleton = SpineObject("ToyBoxSpine", go.transform, data);
            box.spineObject = list.skeleton.gameObject;
            Clips(list, data);
        }

        /// <summary>The ball pit: its balls (spawned from a template), a cover over them for the first second.</summary>
        static void BallPit(GameObject item)
        {
            var pit = RiddenToy<ToyBallPit>(item.transform, "BallPit", ToyType.BallPit, new Vector3(0f, 0.8f, -1f), new Vector2(3f, 1.6f), new Vector3(0f, -0.3f, -0.5f), false);
            var ball = Make("PitBall", null, typeof(BallPitBall), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(MeshFilter));
            ball.GetComponent<SphereCollider>().radius = 0.15f;
            var b = ball.GetComponent<BallPitBall>();
            b.rb = ball.GetComponent<Rigidbody>();
            b.mr = ball.GetComponent<MeshRenderer>();
            b.mats = new[] { "Red", "Yellow", "Blue" }.Select(c => new Material(Shader.Find("Standard")) { name = c }).ToArray();
            pit.prefabBall = Host.MakePrefab(ball);
            pit.ballCount = 16;
            pit.ballForce = 2f;
            pit.ballCover = Make("BallCover", pit.transform);
        }

        /// <summary>The cannon: a barrel turned by the aim with the seat at its mouth; a tap on the pet in it aims, the release shoots.</summary>
        static void Cannon(GameObject item)
        {
            var cannon = RiddenToy<ToyCannon>(item.transform, "Cannon", ToyType.Cannon, new Vector3(0f, 0.8f, -1f), new Vector2(2f, 1.6f), new Vector3(0f, 0.8f, -0.5f), false);
            cannon.pivotRotTransform = Make("Barrel", cannon.transform).transform;
            cannon.toySnapPosition.SetParent(cannon.pivotRotTransform, false);
            cannon.fakePivot = Make("FakePivot", cannon.transform).transform;
            cannon.shootForce = 12f;
            cannon.shootFx = Fx("CannonShootFX");
        }

        /// <summary>The ferris wheel: a swipe on it spins the wheel with its two seats, each a ridden toy pets are dropped on.</summary>
        static void FerrisWheel(GameObject item)
        {
            var go = Make("FerrisWheel", item.transform, typeof(ToyFerrisWheel), typeof(BoxCollider2D));
            go.transform.localPosition = new Vector3(0f, 3f, 0f);
            go.GetComponent<BoxCollider2D>().size = new Vector2(5f, 5f);
            var wheel = go.GetComponent<ToyFerrisWheel>();
            var rotating = Make("Wheel", go.transform).transform;
            Set(wheel, "transformToRotate", rotating);
            var seats = new List<FerrisWheelSeatBase>();
            foreach (float x in new[] { -2f, 2f })
            {
                var seat = RiddenToy<FerrisWheelSeatBase>(rotating, "FerrisSeat" + seats.Count, ToyType.FerrisWheel, new Vector3(x, 0f, -0.5f), new Vector2(1.2f, 1.2f), new Vector3(0f, 0.2f, -0.2f), false);
                Set(seat, "collideableCol", seat.hoverFeedback.GetComponent<BoxCollider2D>());
                Set(seat, "ferrisWheel", wheel);
                seats.Add(seat);
            }
            Set(wheel, "seats", seats);
        }

        /// <summary>The microphone: idle and active Spine clips, note particles.</summary>
        static void Microphone(GameObject item)
        {
            var mic = RiddenToy<ToyMicrophone>(item.transform, "Microphone", ToyType.Microphone, new Vector3(0f, 0.8f, -1f), new Vector2(1.5f, 1.6f), new Vector3(0f, -0.3f, -0.5f), false, typeof(AnimationListMicrophone));
            Set(mic, "particles", Make("Notes", mic.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            var list = mic.GetComponent<AnimationListMicrophone>();
            var data = SpineData("Microphone", null, new[] { "Idle", "Active" });
            list.skeleton = SpineObject("MicrophoneSpine", mic.transform, data);
            Clips(list, data);
        }

        /// <summary>The plane: Spine idle and flying clips, an Animator with the flight state and "empty", two note particles.</summary>
        static void Plane(GameObject item)
        {
            var plane = RiddenToy<ToyPlane>(item.transform, "Plane", ToyType.Plane, new Vector3(0f, 0.8f, -1f), new Vector2(2.5f, 1.6f), new Vector3(0f, 0.2f, -0.5f), false, typeof(Animator));
            var data = SpineData("Plane", null, new[] { "idle", "fly" });
            plane.spineObject = SpineObject("PlaneSpine", plane.transform, data).gameObject;
            plane.spinePlaneIdle = Clip(data, "idle");
            plane.spinePlaneEquiped = Clip(data, "fly");
            plane.planeEquiped = new AnimationClip { name = "plane_fly" };
            plane.animator = plane.GetComponent<Animator>();
            plane.animator.states = new List<AnimatorState> { new AnimatorState { name = "empty", loop = true }, new AnimatorState { name = "plane_fly", loop = true } };
            plane.fxNote1 = Make("Note1", plane.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            plane.fxNote2 = Make("Note2", plane.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }

        /// <summary>
        /// The rocking horse: a rocker turned about its pivot carries the seat and a tip whose trigger meets the fixed
        /// "left" and "right" triggers at the ends of a rock (the back and forth sounds).
        /// </summary>
        static void RockingHorse(GameObject item)
        {
            var horse = RiddenToy<ToyRockingHorse>(item.transform, "RockingHorse", ToyType.RockingHorse, new Vector3(0f, 0.8f, -1f), new Vector2(2f, 1.6f), new Vector3(0f, 0.3f, -0.5f), false);
            horse.pivotTransform = Make("Rocker", horse.transform).transform;
            horse.toySnapPosition.SetParent(horse.pivotTransform, false);
            var tip = Make("RockerTip", horse.pivotTransform, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(CollisionBase));
            tip.transform.localPosition = new Vector3(0f, -1f, 0f);
            tip.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            tip.GetComponent<BoxCollider2D>().isTrigger = true;
            tip.GetComponent<Rigidbody2D>().isKinematic = true;
            var ends = tip.GetComponent<CollisionBase>();
            ends.checkOnlySelected = true;
            ends.detectionType = DetectionType.Enter;
            ends.colliders = new[] { -0.65f, 0.65f }.Select(x =>
            {
                var end = Make(x < 0 ? "left" : "right", horse.transform, typeof(BoxCollider2D));
                end.transform.localPosition = new Vector3(x, -1f, 0f);
                end.GetComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.5f);
                end.GetComponent<BoxCollider2D>().isTrigger = true;
                return end.GetComponent<Collider2D>();
            }).ToArray();
            horse.collisionBase = ends;
        }
    }
}
