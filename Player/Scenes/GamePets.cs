// Scene 1 (Game): the pets' room objects — a two-seat bed and the demasking machine on the clothes rack.
using UnityEngine;

namespace Player.Scenes
{
    public static partial class Build
    {
        static void PetObjects(World world)
        {
            world.beds.Add(Bed(Object.FindObjectOfType<ItemsDisplay>(true).gameObjects[2].transform).gameObject);
            world.demaskingMachine = DemaskingMachine(world);
        }

        /// <summary>
        /// A bed, the room item it is under (shown with ItemUnlocked2 after the pets are restored, so its seats find them):
        /// two seats (timer and lying spot each), a 3D trigger pets walk into and a 2D collider pets are dropped on.
        /// </summary>
        static BedBehaviour Bed(Transform item)
        {
            var go = Make("Bed", item, typeof(BedBehaviour), typeof(BoxCollider2D), typeof(Collideable), typeof(HoverFeedback), typeof(ScaleByZ));
            go.transform.localPosition = new Vector3(0f, 0.3f, -1f);
            go.GetComponent<BoxCollider2D>().size = new Vector2(3f, 1.5f);
            var bed = go.GetComponent<BedBehaviour>();
            go.GetComponent<Collideable>().bed = bed;
            go.GetComponent<Collideable>().myCollider = go.GetComponent<BoxCollider2D>();
            bed.hoverFeedback = go.GetComponent<HoverFeedback>();
            bed.hoverFeedback.scaleByZ = go.GetComponent<ScaleByZ>();
            bed.jumpHeight = 1.5f;
            bed.timers = new Timer[2];
            bed.animalPositions = new Transform[2];
            bed.animals = new AnimalBehaviour[2];
            for (int i = 0; i < 2; i++)
            {
                var seat = Make("Seat" + i, go.transform);
                seat.transform.localPosition = new Vector3(i * 1.2f - 0.6f, 0.4f, 0f);
                bed.animalPositions[i] = seat.transform;
                bed.timers[i] = Timer(seat.transform);
            }
            var trigger = Make("BedTrigger", go.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(CollisionDetector));
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.GetComponent<BoxCollider>().size = new Vector3(2.5f, 1f, 1f);
            trigger.GetComponent<Rigidbody>().isKinematic = true;
            trigger.GetComponent<CollisionDetector>().bed = bed;
            return bed;
        }

        /// <summary>The demasking machine, child of the clothes rack: spine (idle, active), pod "pod_snap", the hat it lifts, smoke.</summary>
        static DemaskingMachine DemaskingMachine(World world)
        {
            var go = Make("DemaskingMachine", world.ClothesRack.transform, typeof(DemaskingMachine), typeof(DemaskingMachineAnimationsList));
            var m = go.GetComponent<DemaskingMachine>();
            var list = go.GetComponent<DemaskingMachineAnimationsList>();
            var data = SpineData("DemaskingMachine", null, new[] { "idle", "active" });
            list.skeleton = SpineObject("MachineSpine", go.transform, data);
            Clips(list, data, ("IdleRef", "idle"), ("ActiveRef", "active"));
            m.hat = Make("MaskHat", go.transform, typeof(MeshRenderer), typeof(MeshFilter)).GetComponent<MeshRenderer>();
            m.hat.gameObject.SetActive(false);
            m.poofFx = world.poofFX;
            m.smokeFx = Fx("SmokeFX").GetComponent<ParticleSystem>();
            var pod = Make("pod_snap", go.transform, typeof(BoxCollider2D));
            pod.tag = "MachinePod";
            pod.transform.localPosition = new Vector3(0f, 1f, -0.5f);
            pod.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            m.podSnap = pod.transform;
            m.initialLocalCoinPosition = new Vector3(1f, 0.5f, -1f);
            m.finalMaskPosition = new Vector3(0f, 3f, 0f);
            m.interpolationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            return m;
        }
    }
}
