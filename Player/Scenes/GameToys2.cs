// Scene 1 (Game): the toys J32–J40 on room items 10–19 — seesaw, skateboard, slide, swing, trampoline, treadmill, tunnel,
// xylophone, drums and the speaker.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Lays out toys on the room items at indexes 10 to 19 of the ItemsDisplay list, one
        /// builder per slot. The xylophone and the drums share one builder that differs only in
        /// name, toy type and note count.
        /// </summary>
        static partial void MoreToys(World world)
        {
            // Passing true makes the search include inactive objects. The display's gameObjects
            // array needs at least 20 entries, or the highest index throws.
            GameObject[] items = UnityEngine.Object.FindObjectOfType<ItemsDisplay>(true).gameObjects;
            Seesaw(items[10].transform);
            Skateboard(items[11].transform);
            Slide(items[12].transform);
            Swing(items[13].transform);
            Trampoline(items[14].transform);
            Treadmill(items[15].transform);
            Tunnel(items[16].transform);
            Instrument<ToyXylophone>(items[17].transform, "Xylophone", ToyType.Xylophone, 5, world);
            Instrument<ToyDrums>(items[18].transform, "Drums", ToyType.Drums, 3, world);
            Speaker(items[19].transform);
        }

        /// <summary>J32: two seats on a pivot; the seesaw rocks with a pet on each and throws them up in turn, with a trick after a tap.</summary>
        static void Seesaw(Transform item)
        {
            // The 4.5 by 1.2 box is raised 0.6 so its centre sits at the same height as the pivot
            // placed below.
            var go = Make("Seesaw", item, typeof(ToySeesaw), typeof(BoxCollider2D));
            go.GetComponent<BoxCollider2D>().size = new Vector2(4.5f, 1.2f);
            go.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.6f);
            var seesaw = go.GetComponent<ToySeesaw>();
            // The seats are made children of this pivot, so rotating the pivot tilts both seats
            // together.
            seesaw.pivotTransform = Make("SeesawPivot", go.transform).transform;
            seesaw.pivotTransform.localPosition = new Vector3(0f, 0.6f, -0.5f);
            seesaw.speedMultiplier = 30f;
            seesaw.jumpHeight = 1.5f;
            // Three trick angles: one turn either way, or two turns forward.
            seesaw.trickRotations = new[] { 360f, -360f, 720f };
            seesaw.seats = new ToySeesawBase[2];
            // Seat 0 goes to the left (x -1.6, side -1) and seat 1 to the right (x 1.6, side +1),
            // so side carries the sign of each seat's lever arm.
            for (int i = 0; i < 2; i++)
            {
                // Each seat carries two components that both point back at the same seesaw: the
                // generic seat logic and the seesaw-specific SeesawSeat.
                var seatGo = Make("SeesawSeat" + i, seesaw.pivotTransform, typeof(ToySeesawBase), typeof(SeesawSeat));
                seatGo.transform.localPosition = new Vector3(i == 0 ? -1.6f : 1.6f, 0f, 0f);
                var seat = seatGo.GetComponent<ToySeesawBase>();
                seat.seesaw = seesaw;
                seat.side = i == 0 ? -1 : 1;
                seat.toy_type = ToyType.Seesaw;
                seat.jumpHeight = 1.5f;
                seat.smoothTime = 0.1f;
                seat.toySnapPosition = seatGo.transform;
                // The drop target's collider also becomes the seat's collidable collider.
                seat.hoverFeedback = ToyDrop("SeesawDrop" + i, seatGo.transform, seat, new Vector2(1.5f, 1.2f));
                seat.colidableColl = seat.hoverFeedback.GetComponent<Collider2D>();
                // The trigger is moved to z -1, in front of the seat at z 0.
                ToyTrigger("SeesawTrigger" + i, seatGo.transform, seat, new Vector3(1.5f, 2f, 2f)).transform.localPosition = new Vector3(0f, 0f, -1f);
                var s = seatGo.GetComponent<SeesawSeat>();
                s.seesaw = seesaw;
                s.index = i;
                // This cast requires ToyDrop to give the seat a BoxCollider2D; any other collider
                // type would throw here.
                s.myCollider = (BoxCollider2D)seat.colidableColl;
                seesaw.seats[i] = seat;
            }
        }

        /// <summary>
        /// J33: the board's spine and its Animator (with the event receiver) on one child: begin → ride cycles (wheel turns,
        /// a completed cycle) ↔ tricks by trickNum (in the air and back) → end (ride over) → idle.
        /// </summary>
        static void Skateboard(Transform item)
        {
            // The true flag and the extra AnimationListSkate type are passed through to RiddenToy.
            // The snap offset is (0, 0.8, -0.5).
            var skate = RiddenToy<ToySkate>(item, "Skateboard", ToyType.Skate, Vector3.zero, new Vector2(2.5f, 1f), new Vector3(0f, 0.8f, -0.5f), true, typeof(AnimationListSkate));
            var list = skate.GetComponent<AnimationListSkate>();
            var data = SpineData("Skateboard", null, new[] { "Idle", "RideLeft", "RideRight" });
            list.skeleton = SpineObject("SkateSpine", skate.transform, data);
            // Clips is fed the same data whose animation names (Idle, RideLeft, RideRight) were
            // declared just above.
            Clips(list, data);
            var board = list.skeleton.gameObject;
            board.AddComponent<ToyAnimationEventSkate>();
            // The ride state loops every 2 seconds. The wheel direction goes to -1 at 0 s and to
            // +1 at 1 s, and the cycle-completed event fires at 1.98 s, just before the loop
            // wraps.
            var ride = new AnimatorState
            {
                name = "skate_ride", length = 2f, loop = true,
                events = new List<AnimatorEvent> { ToyEvent(0f, "ChangeWheelDirection", -1), ToyEvent(1f, "ChangeWheelDirection", 1), ToyEvent(1.98f, "IdleCycleCompleted") },
                transitions = new List<AnimatorTransition>(),
            };
            // Idle loops. Begin lasts 0.5 s and then moves on to the ride state by name.
            var states = new List<AnimatorState> { new AnimatorState { name = "skate_idle", loop = true }, new AnimatorState { name = "skate_begin", length = 0.5f, next = "skate_ride" }, ride };
            skate.tricks = new AnimationClip[3];
            for (int i = 0; i < skate.tricks.Length; i++)
            {
                skate.tricks[i] = new AnimationClip { name = "skate_trick" + i };
                // Clip 0 only fills the array slot. States and ride transitions exist only for
                // trickNum 1 and 2, so a value of 0 leaves the ride cycling.
                if (i == 0) continue;
                // For example, trickNum = 2 moves the ride into "skate_trick2". That state runs
                // for 1.2 s and its next field returns it to "skate_ride".
                ride.transitions.Add(new AnimatorTransition { to = skate.tricks[i].name, parameter = "trickNum", value = i });
                states.Add(new AnimatorState
                {
                    name = skate.tricks[i].name, length = 1.2f, next = "skate_ride",
                    events = new List<AnimatorEvent> { ToyEvent(0.1f, "BeginInAirAnim"), ToyEvent(1f, "EndInAirAnim"), ToyEvent(1.1f, "ResetTrickNumber") },
                });
            }
            // The end state lasts 0.5 s, reports completion at its final moment, and then falls
            // back to idle.
            states.Add(new AnimatorState { name = "skate_end", length = 0.5f, next = "skate_idle", events = new List<AnimatorEvent> { ToyEvent(0.5f, "EndAnimationCompleted") } });
            // The Animator sits on the spine child rather than the toy root, next to the event
            // receiver added above.
            skate.animator = ToyAnimator(board, states.ToArray());
            skate.spineObject = board;
            skate.skateboard = board.transform;
        }

        /// <summary>J34: the snap under a pivot at the top; the Animator's slide down takes the pivot to the floor at the right.</summary>
        static void Slide(Transform item)
        {
            // A zero snap offset here; the snap is moved under the pivot next.
            var slide = RiddenToy<ToySlide>(item, "Slide", ToyType.Slide, Vector3.zero, new Vector2(3f, 2.5f), Vector3.zero, true);
            var pivot = Make("SlidePivot", slide.transform).transform;
            pivot.localPosition = new Vector3(-0.8f, 2f, -0.5f);
            // With worldPositionStays false, the snap keeps its local coordinates and now follows
            // the pivot wherever the pivot moves.
            slide.toySnapPosition.SetParent(pivot, false);
            // Sets the field named "toySnapPivot" on the slide to this pivot.
            Set(slide, "toySnapPivot", pivot);
            // The slide-down state moves the pivot, found by its name, from (-0.8, 2) to (1.4,
            // 0.5) over 1 s, carrying the snap and the rider. It then returns to idle.
            slide.animator = ToyAnimator(slide.gameObject, new AnimatorState { name = "toy_slide_idle", loop = true },
                new AnimatorState { name = "toy_slide_slideDown", length = 1f, next = "toy_slide_idle", movePath = pivot.name, moveFrom = pivot.localPosition, moveTo = new Vector3(1.4f, 0.5f, -0.5f) });
        }

        /// <summary>J35: a seat hinged 2.5 below its pin, pushed when a pet sits down; it sounds when it swings through "left" or "right".</summary>
        static void Swing(Transform item)
        {
            // The snap offset of (0, -2.5, 0) is the distance below the pin mentioned in the
            // summary.
            var swing = RiddenToy<ToySwing>(item, "Swing", ToyType.Swing, Vector3.zero, new Vector2(3f, 3.5f), new Vector3(0f, -2.5f, 0f), true);
            swing.timeInToy = 6f;
            // The seat object itself is the pin. The Rigidbody2D and HingeJoint2D let it rotate,
            // and the rigidbody is what swing.rb pushes.
            var seat = Make("SwingSeat", swing.transform, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(CircleCollider2D), typeof(CollisionBase));
            // The pin sits 3.2 up, so the trigger circle, offset 2.5 below it, rests at local
            // height 0.7 when the swing hangs straight.
            seat.transform.localPosition = new Vector3(0f, 3.2f, -0.5f);
            var circle = seat.GetComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = 0.4f;
            circle.offset = new Vector2(0f, -2.5f);
            swing.swingSeat = seat;
            swing.rb = seat.GetComponent<Rigidbody2D>();
            swing.force = 3.5f;
            // Keeping local coordinates puts the snap 2.5 below the pin, so the rider follows the
            // hinge's arc.
            swing.toySnapPosition.SetParent(seat.transform, false);
            var sides = new Collider2D[2];
            for (int i = 0; i < 2; i++)
            {
                // Two thin triggers at x ±1.1 and height 0.8, 0.3 wide and 0.8 tall. The hanging
                // circle only reaches them near the ends of a swing.
                var side = Make(i == 0 ? "left" : "right", swing.transform, typeof(BoxCollider2D));
                side.transform.localPosition = new Vector3(i == 0 ? -1.1f : 1.1f, 0.8f, -0.5f);
                sides[i] = side.GetComponent<BoxCollider2D>();
                sides[i].isTrigger = true;
                ((BoxCollider2D)sides[i]).size = new Vector2(0.3f, 0.8f);
            }
            var detector = seat.GetComponent<CollisionBase>();
            // The detector on the seat only reports entries into these two named colliders, so any
            // other trigger the circle passes through is ignored.
            detector.checkOnlySelected = true;
            detector.colliders = sides;
            detector.detectionType = DetectionType.Enter;
            swing.triggerEntryDetector = detector;
        }

        /// <summary>J36: five bounces, a flip after a tap (and the count starts again); the Animator plays the mat's bounce.</summary>
        static void Trampoline(Transform item)
        {
            var trampoline = RiddenToy<ToyTrampoline>(item, "Trampoline", ToyType.Trampoline, Vector3.zero, new Vector2(3f, 1f), new Vector3(0f, 0.6f, -0.5f), true);
            // Picks up the first 3D BoxCollider found on the toy or under it.
            trampoline.toyCollider = trampoline.GetComponentInChildren<BoxCollider>();
            trampoline.jumpCount = 5;
            // The bounce state lasts 0.4 s and returns to idle. The clip assigned below carries
            // the same name, "trampoline_bounce".
            trampoline.animator = ToyAnimator(trampoline.gameObject, new AnimatorState { name = "trampoline_idle", loop = true },
                new AnimatorState { name = "trampoline_bounce", length = 0.4f, next = "trampoline_idle" });
            trampoline.trampolineAnimation = new AnimationClip { name = "trampoline_bounce" };
        }

        /// <summary>J37: the belt's spine (idle, run, run crazy), the smoke template at top speed.</summary>
        static void Treadmill(Transform item)
        {
            var treadmill = RiddenToy<ToyTreadmill>(item, "Treadmill", ToyType.Treadmill, Vector3.zero, new Vector2(3f, 1.2f), new Vector3(0f, 0.7f, -0.5f), true, typeof(AnimationListTreadmill));
            treadmill.toyCollider = treadmill.GetComponentInChildren<BoxCollider>();
            // Sets the treadmill's click limit to 4.
            treadmill.clickLimit = 4;
            var list = treadmill.GetComponent<AnimationListTreadmill>();
            var data = SpineData("Treadmill", null, new[] { "Idle", "RunNormal", "RunCrazy" });
            list.skeleton = SpineObject("TreadmillSpine", treadmill.transform, data);
            Clips(list, data);
            // The smoke is built without a parent and turned into a prefab template rather than
            // left in the room. It carries a DestroyTimer.
            treadmill.smoke = Host.MakePrefab(Make("TreadmillSmoke", null, typeof(ParticleSystem), typeof(DestroyTimer))).GetComponent<ParticleSystem>();
        }

        /// <summary>J38: in at the left snap, a jump at the middle, out at the right end.</summary>
        static void Tunnel(Transform item)
        {
            // The snap at x -1.8 is the left entry. The midpoint (0) and the end (1.8) below
            // mirror it about the centre.
            var tunnel = RiddenToy<ToyTunnel>(item, "Tunnel", ToyType.Tunnel, Vector3.zero, new Vector2(4f, 1.5f), new Vector3(-1.8f, 0.5f, -0.5f), true);
            tunnel.timeInToy = 6f;
            // Each tuple's string is used twice: to build the child's name, and as the field name
            // passed to Set. "midPoint" becomes the child "TunnelMidPoint" and fills the field
            // midPoint.
            foreach (var (field, x) in new[] { ("midPoint", 0f), ("endSnap", 1.8f) })
            {
                var point = Make("Tunnel" + char.ToUpper(field[0]) + field.Substring(1), tunnel.transform).transform;
                point.localPosition = new Vector3(x, 0.5f, -0.5f);
                // The string must match a field on ToyTunnel, since Set looks it up by name.
                Set(tunnel, field, point);
            }
        }

        /// <summary>
        /// J39: the pet that gets on is shown by a fake pet (its skin, paw clips left/centre/right, idle) behind a row of notes;
        /// a touched note pops, sounds its clip and makes the fake pet play it.
        /// </summary>
        static void Instrument<T>(Transform item, string name, ToyType type, int noteCount, World world) where T : ToyXylophone
        {
            // The constraint T : ToyXylophone lets ToyDrums reuse this whole setup, so every field
            // set below comes from the xylophone type.
            var toy = RiddenToy<T>(item, name, type, Vector3.zero, new Vector2(3.5f, 2f), new Vector3(0f, 1.3f, -0.2f), true);
            toy.timeInToy = 6f;
            toy.gameCamera = world.gameCamera;
            // Takes the Collideable found on the drop target that RiddenToy set as hoverFeedback.
            toy.collideable = toy.hoverFeedback.GetComponent<Collideable>();
            var fake = Make(name + "FakePet", toy.transform, typeof(FakeAnimal), typeof(BoxCollider2D));
            // The fake pet sits at z 0.2, behind the notes placed at z -0.3.
            fake.transform.localPosition = new Vector3(0f, 1.3f, 0.2f);
            var f = fake.GetComponent<FakeAnimal>();
            f.myCollider = fake.GetComponent<BoxCollider2D>();
            ((BoxCollider2D)f.myCollider).size = new Vector2(1f, 0.8f);
            f.toy = toy;
            toy.fakeAnimal = f;
            var data = SpineData(name + "FakePet", new[] { "hat" }, new[] { "PawLeft", "PawCenter", "PawRight", "Idle" });
            f.spineObj = SpineObject(name + "FakeSpine", fake.transform, data);
            // The three paw clips are stored in the order left, centre, right, as named in the
            // spine data.
            f.animsRef = new[] { Clip(data, "PawLeft"), Clip(data, "PawCenter"), Clip(data, "PawRight") };
            f.idleAnimsRef = new[] { Clip(data, "Idle") };
            toy.hat = Make(name + "Hat", fake.transform);
            Make(name + "HatMesh", toy.hat.transform, typeof(MeshRenderer), typeof(MeshFilter));
            toy.notes = new InstrumentNote[noteCount];
            for (int i = 0; i < noteCount; i++)
            {
                var n = Make(name + "Note" + i, toy.transform, typeof(InstrumentNote), typeof(BoxCollider2D), typeof(LerpScale)).GetComponent<InstrumentNote>();
                // The notes are centred on x 0 across a span of 3. With 5 notes the step is 0.6,
                // so x runs -1.2, -0.6, 0, 0.6, 1.2. With 3 notes the step is 1, so x is -1, 0, 1.
                n.transform.localPosition = new Vector3((i - (noteCount - 1) / 2f) * 3f / noteCount, 0.4f, -0.3f);
                n.myCollider = n.GetComponent<BoxCollider2D>();
                ((BoxCollider2D)n.myCollider).size = new Vector2(2.5f / noteCount, 0.7f);
                n.lerpScale = n.GetComponent<LerpScale>();
                // Each note gets its own 0.5-length clip named after the toy and the note index.
                n.clipNote = Clip(name + "Note" + i, 0.5f);
                toy.notes[i] = n;
            }
        }

        /// <summary>J40: a tap bounces the speaker (its curve) and plays its song.</summary>
        static void Speaker(Transform item)
        {
            // The speaker is built directly on the item without RiddenToy. Its click path runs
            // through UIAnimatedButton and ItemSpeaker.
            var go = Make("Speaker", item, typeof(ItemSpeaker), typeof(BoxCollider2D), typeof(UIAnimatedButton), typeof(AudioSource));
            go.transform.localPosition = new Vector3(0f, 1f, -0.5f);
            go.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 2f);
            // The curves holder has no parent and becomes a prefab that the button references. Its
            // single curve eases from 0 to 1 over one unit.
            var curves = Make("SpeakerCurves", null, typeof(AnimationCurvesPrefab));
            curves.GetComponent<AnimationCurvesPrefab>().animationCurves = new[] { AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) };
            var button = go.GetComponent<UIAnimatedButton>();
            button.curvesPrefab = Host.MakePrefab(curves);
            button.amplitude = 0.2f;
            var song = go.GetComponent<AudioSource>();
            song.clip = Clip("SpeakerSong", 8f);
            // With play on awake off, the song starts only through the click listener below.
            song.playOnAwake = false;
            var speaker = go.GetComponent<ItemSpeaker>();
            speaker.btn = button;
            speaker.onClick = new UnityEvent();
            // A persistent listener calls AudioSource.Play by method name, the way a scene file
            // stores it.
            speaker.onClick.AddPersistentListener(song, "Play");
        }
    }
}
