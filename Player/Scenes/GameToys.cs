// Scene 1 (Game): the toys J23–J31 on their room items — ball, owl plush and toy box (dragged and thrown), and the ridden
// ball pit, cannon, ferris wheel seats, microphone, plane and rocking horse.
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
        /// A ridden toy: its script (and the extra components) with the 3D trigger pets walk into below it, its "Body" with
        /// the 2D collider pets are dropped on and taps reach (Collideable, hover feedback that scales the body), and the
        /// seat "Snap".
        /// </summary>
        static T RiddenToy<T>(Transform parent, string name, ToyType type, Vector3 position, Vector2 size, Vector3 snap, params Type[] extra) where T : ToyBase
        {
            var go = Make(name, parent, new[] { typeof(T), typeof(BoxCollider) }.Concat(extra).ToArray());
            go.transform.localPosition = position;
            var toy = go.GetComponent<T>();
            var trigger = go.GetComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, -size.y * 0.5f, 0f);
            trigger.size = new Vector3(size.x, 1f, 3f);
            var body = Make("Body", go.transform, typeof(BoxCollider2D), typeof(Collideable), typeof(HoverFeedback), typeof(ScaleByZ));
            var col = body.GetComponent<BoxCollider2D>();
            col.size = size;
            body.GetComponent<Collideable>().toy = toy;
            body.GetComponent<Collideable>().myCollider = col;
            toy.hoverFeedback = body.GetComponent<HoverFeedback>();
            toy.hoverFeedback.scaleByZ = body.GetComponent<ScaleByZ>();
            toy.toySnapPosition = Make("Snap", go.transform).transform;
            toy.toySnapPosition.localPosition = snap;
            toy.toy_type = type;
            toy.jumpHeight = 1.5f;
            toy.smoothTime = 0.1f;
            return toy;
        }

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
            var pit = RiddenToy<ToyBallPit>(item.transform, "BallPit", ToyType.BallPit, new Vector3(0f, 0.8f, -1f), new Vector2(3f, 1.6f), new Vector3(0f, -0.3f, -0.5f));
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
            var cannon = RiddenToy<ToyCannon>(item.transform, "Cannon", ToyType.Cannon, new Vector3(0f, 0.8f, -1f), new Vector2(2f, 1.6f), Vector3.zero);
            cannon.pivotRotTransform = Make("Barrel", cannon.transform).transform;
            cannon.toySnapPosition.SetParent(cannon.pivotRotTransform, false);
            cannon.toySnapPosition.localPosition = new Vector3(0f, 0.8f, -0.5f);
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
                var seat = RiddenToy<FerrisWheelSeatBase>(rotating, "FerrisSeat" + seats.Count, ToyType.FerrisWheel, new Vector3(x, 0f, -0.5f), new Vector2(1.2f, 1.2f), new Vector3(0f, 0.2f, -0.2f));
                Set(seat, "collideableCol", seat.hoverFeedback.GetComponent<BoxCollider2D>());
                Set(seat, "ferrisWheel", wheel);
                seats.Add(seat);
            }
            Set(wheel, "seats", seats);
        }

        /// <summary>The microphone: idle and active Spine clips, note particles.</summary>
        static void Microphone(GameObject item)
        {
            var mic = RiddenToy<ToyMicrophone>(item.transform, "Microphone", ToyType.Microphone, new Vector3(0f, 0.8f, -1f), new Vector2(1.5f, 1.6f), new Vector3(0f, -0.3f, -0.5f), typeof(AnimationListMicrophone));
            Set(mic, "particles", Make("Notes", mic.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            var list = mic.GetComponent<AnimationListMicrophone>();
            var data = SpineData("Microphone", null, new[] { "Idle", "Active" });
            list.skeleton = SpineObject("MicrophoneSpine", mic.transform, data);
            Clips(list, data);
        }

        /// <summary>The plane: Spine idle and flying clips, an Animator with the flight state and "empty", two note particles.</summary>
        static void Plane(GameObject item)
        {
            var plane = RiddenToy<ToyPlane>(item.transform, "Plane", ToyType.Plane, new Vector3(0f, 0.8f, -1f), new Vector2(2.5f, 1.6f), new Vector3(0f, 0.2f, -0.5f), typeof(Animator));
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
            var horse = RiddenToy<ToyRockingHorse>(item.transform, "RockingHorse", ToyType.RockingHorse, new Vector3(0f, 0.8f, -1f), new Vector2(2f, 1.6f), Vector3.zero);
            horse.pivotTransform = Make("Rocker", horse.transform).transform;
            horse.toySnapPosition.SetParent(horse.pivotTransform, false);
            horse.toySnapPosition.localPosition = new Vector3(0f, 0.3f, -0.5f);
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
