/*
 * Drives the Game scene's room toys through a PlayerRun scripted with waits, drags, taps and
 * dumps, then asserts on the printed text. Room seeds a saved game with the chosen room items
 * unlocked and adult pets placed, then starts play. Step cuts out what a single wait printed so
 * each assertion reads one moment of the toy's state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSceneTests;

namespace Game.Tests
{
    /// <summary>Jobs J23-J31: the toys on their room items in the Game scene (1), ridden, tapped and thrown through the Player.</summary>
    public class ToyTests
    {
        /// <summary>
        /// Each constant is a one-second horizontal drag across the screen at y 300, in opposite
        /// directions. Tests whose pet starts at a larger x (9, 12, 17, 22, 27) prepend more Right
        /// drags before reaching their toy.
        /// </summary>
        const string Left = "drag 400 300 1500 300 1\n", Right = "drag 1500 300 400 300 1\n";

        /// <summary>
        /// Enters the room of a saved game with the room items shown and the adult pets (kind, x, z), runs the commands and
        /// returns the output (no script may throw).
        /// </summary>
        internal static string Room(PlayerRun run, int[] items, string commands, params (string Pet, float X, float Z)[] pets)
        {
            // Items { 0, 3 } become ",\"ItemUnlocked0\":1,\"ItemUnlocked3\":1", the fragment
            // passed to Adults along with the pets.
            run.Adults(string.Concat(items.Select(i => ",\"ItemUnlocked" + i + "\":1")), "", pets);
            // Waiting 3.3 seconds outlasts the 3.2 seconds after which StartTests sees scene 1
            // loaded, so the Play button exists when tapped.
            return Play(run, "wait 3.3\ntap Play\n" + commands);
        }

        internal static string Room(int[] items, string commands, params (string Pet, float X, float Z)[] pets)
        {
            using var run = new PlayerRun();
            return Room(run, items, commands, pets);
        }

        /// <summary>An adult PinkyHeart at (x, -0.5), the pet of these tests.</summary>
        static (string, float, float) Pinky(float x) => ("PinkyHeart", x, -0.5f);

        /// <summary>What the run printed after a command (its last run) up to the next wait.</summary>
        static string Step(string output, string command)
        {
            string from = From(output, command);
            // Searching from index 1 keeps a fragment that itself starts with "> wait" from ending
            // at once; with no later wait, the rest of the output is returned.
            int end = from.IndexOf("> wait", 1, StringComparison.Ordinal);
            return end < 0 ? from : from.Substring(0, end);
        }

        [Fact]
        public void J23_AThrownBallDrawsThePetThatChasesAndKicksIt()
        {
            string output = Room(new[] { 0 }, "wait 1.5\n" + Left + "wait 0.5\ndrag Ball 800 250 1\nwait 0.4\ndump Pet(Clone)\nwait 2\ndump Ball\ndump Pet(Clone)", Pinky(-10f));
            Assert.Contains("interestedInBall = True", Step(output, "wait 0.4"));
            string later = Step(output, "wait 2");
            // Both the pet, placed at x -10, and the thrown ball must end up between x -12 and -19
            // two seconds later.
            Assert.Matches(@"Ball active=True tag=Untagged position=\(-1[3-9]\.", later);
            Assert.Matches(@"Pet\(Clone\) active=True tag=Animal position=\(-1[2-9]\.", later);
        }

        [Fact]
        public void J24_TheOwlPlushIsDraggedThrownAndLands()
        {
            // Then dragged down to the screen's bottom edge, and flung hard to the top-left corner: it stays on the room's floor.
            string output = Room(new[] { 1 }, "wait 1.5\ndrag OwlPlush 300 600 0.3\nwait 0.1\ndump OwlPlush\nwait 2\ndump OwlPlush\n" +
                                 "drag OwlPlush 960 0 0.3\nwait 3\ndump OwlPlush\ndrag OwlPlush 0 1080 0.2\nwait 5\ndump OwlPlush", Pinky(3f));
            // A tenth of a second after release the plush is still high (y 2 or more) near x -4 to
            // -7; two seconds later it sits between y 0.5 and 0.9.
            Assert.Matches(@"OwlPlush active=True tag=Untagged position=\(-[4-7]\.\d+, [2-9]\.", Step(output, "wait 0.1"));
            Assert.Matches(@"OwlPlush active=True tag=Untagged position=\(-?\d\.\d+, 0\.[5-9]", Step(output, "wait 2"));
            // After each fling the plush must rest at y 0.5, with x between -15 and 9.
            foreach (string landed in new[] { "wait 3", "wait 5" })
                Assert.Matches(@"OwlPlush active=True tag=Untagged position=\((-1[0-5]|-?\d)\.\d+, 0\.5", Step(output, landed));
        }

        [Fact]
        public void J25_TheToyBoxHopsOnTheHeadOfAPetWalkingIntoItThenDropsOff()
        {
            // The pet chases the thrown ball and meets the box on its way.
            string output = Room(new[] { 0, 3 }, "wait 1.5\ndrag Ball 800 400 1\nwait 3\ndump ToyBox\ndump ToyBoxSpine\ntap ToyBox\n" +
                                 Repeat(50, "wait 0.1\ndump ToyBox\n") + "dump ToyBoxSpine", Pinky(3f));
            // Three seconds after the throw the box rides at y 1.00 with the OnAnimal track, the
            // pet having walked into it.
            string riding = Step(output, "wait 3");
            Assert.Matches(@"ToyBox active=True tag=Untagged position=\(-?\d\.\d+, 1\.00,", riding);
            Assert.Contains("tracks=[0:OnAnimal]", riding);
            // It hops down from the pet's head (y 1) on one arc of its jump height (1): it never gets 2 up.
            foreach (Match box in Regex.Matches(After(output, "tap ToyBox"), @"ToyBox active=True tag=Untagged position=\(-?[\d.]+, (-?[\d.]+),"))
                Assert.True(float.Parse(box.Groups[1].Value, CultureInfo.InvariantCulture) < 2f, box.Value);
            // Because Step takes the last of the fifty repeated waits, this reads the state about
            // five seconds after the tap, when the box is back at y 0.00 and idle.
            string off = Step(output, "wait 0.1");
            Assert.Matches(@"ToyBox active=True tag=Untagged position=\(-?\d\.\d+, 0\.00,", off);
            Assert.Contains("tracks=[0:Idle]", off);
        }

        [Fact]
        public void J26_APetDroppedInTheBallPitWalksFacingItsWayJumpsOnTapsAndCoolsDownAfter()
        {
            string output = Room(new[] { 4 }, "wait 1.5\ndrag Pet(Clone) BallPit 0.5\nwait 1.7\ndump Spine\ntap Pet(Clone)\nwait 0.3\ndump Spine\ndump BallPit\nwait 7\ndump BallPit\nwait 3\ndump Pet(Clone)", Pinky(3f));
            // The walking pet plays WalkLeft with scaleX -1, so its facing matches the direction
            // it walks.
            Assert.Contains("tracks=[0:WalkLeft, 1:Happy, 2:<empty>] attachments=[] scaleX=-1", Step(output, "wait 1.7"));
            string jump = Step(output, "wait 0.3");
            Assert.Contains("tracks=[0:InTheAir", jump);
            Assert.Contains("state = Equipped", jump);
            // After seven more seconds the pit is Empty again, and three seconds later the pet
            // still names BallPit as its timerObject, the cooldown.
            Assert.Contains("state = Empty", Step(output, "wait 7"));
            Assert.Contains("timerObject = BallPit", Step(output, "wait 3"));
        }

        [Fact]
        public void J27_APetInTheCannonIsAimedAndShotOut()
        {
            // Once one Right drag has been made, the pet at x 9 is dropped in the cannon, then
            // dragged toward 700 800 to aim; 0.3 seconds later the shot's particle effect has
            // spawned.
            string output = Room(new[] { 5 }, "wait 1.5\n" + Right + "wait 0.5\ndrag Pet(Clone) Cannon 0.5\nwait 2\ndump Cannon\ndrag Pet(Clone) 700 800 0.5\nwait 0.3\ndump\ndump Cannon\ndump Pet(Clone)", Pinky(9f));
            Assert.Contains("cannonState = Ready", Step(output, "wait 2"));
            string shot = Step(output, "wait 0.3");
            Assert.Contains("CannonShootFX(Clone) [ParticleSystem]", shot);
            Assert.Contains("state = Empty", shot);
            // After the shot the pet is airborne, with a single-digit x and y between 4 and 9.
            Assert.Matches(@"Pet\(Clone\) active=True tag=Animal position=\(\d\.\d+, [4-9]\.", shot);
        }

        [Fact]
        public void J28_ASwipeSpinsTheFerrisWheelThatHoldsItsRiderUntilItSlowsDown()
        {
            string output = Room(new[] { 6 }, "wait 1.5\n" + Right + "wait 0.5\ndrag Pet(Clone) FerrisSeat0 0.5\nwait 2\ndrag FerrisWheel 1590 450 0.3\nwait 3\ndump FerrisSeat0\nwait 8\ndump FerrisSeat0", Pinky(12f));
            string spinning = Step(output, "wait 3");
            Assert.Matches(@"FerrisSeat0 active=True tag=Untagged position=\(14\.[1-9]\d, [34]\.", spinning);
            // The exact text needs these three fields dumped consecutively and the seat's rider
            // held by Force with about 0.02 left on its timer.
            Assert.Contains("state = Equipped\n    equipType = Force\n    equipedTimer = 0.02", spinning);
            Assert.Contains("state = Empty", Step(output, "wait 8"));
        }

        [Fact]
        public void J29_APetOnTheMicrophoneSingsUntilItsTimeIsUp()
        {
            string output = Room(new[] { 7 }, "wait 1.5\n" + Right + Right + "wait 0.5\ndrag Pet(Clone) Microphone 0.5\nwait 3\ndump\ndump MicrophoneSpine\ndump Spine\nwait 4\ndump\ndump MicrophoneSpine", Pinky(17f));
            string singing = Step(output, "wait 3");
            Assert.Contains("Sound(Clone) [AudioSource \"AnimalSinging\", SoundSource]", singing);
            Assert.Contains("skeleton = Microphone skin= tracks=[0:Active]", singing);
            Assert.Contains("tracks=[0:Sing", singing);
            string done = Step(output, "wait 4");
            Assert.DoesNotContain("AnimalSinging", done);
            Assert.Contains("skeleton = Microphone skin= tracks=[0:Idle]", done);
        }

        [Fact]
        public void J30_APetDroppedOnThePlaneFliesForTheDraggedTime()
        {
            string output = Room(new[] { 8 }, "wait 1.5\n" + Right + Right + Right + "wait 0.5\ndrag Pet(Clone) Plane 0.5\nwait 3\ndump Plane\ndump PlaneSpine\ndump Spine\nwait 6\ndump Plane\nwait 4\ndump Plane\ndump PlaneSpine", Pinky(22f));
            string flying = Step(output, "wait 3");
            // The pet is flying at 3 seconds, still Equipped at 9 and Empty by 13, consistent with
            // a timeInToy of 10.
            Assert.Contains("timeInToy = 10", flying);
            Assert.Contains("skeleton = Plane skin= tracks=[0:fly]", flying);
            Assert.Contains("tracks=[0:Airplane", flying);
            Assert.Contains("state = Equipped", Step(output, "wait 6"));
            string landed = Step(output, "wait 4");
            Assert.Contains("state = Empty", landed);
            Assert.Contains("skeleton = Plane skin= tracks=[0:idle]", landed);
        }

        [Fact]
        public void J31_TheRockingHorseRocksItsRiderBackAndForthAndLetsItOff()
        {
            // Eight dumps a quarter second apart span two seconds of rocking after the tap.
            string rocks = Repeat(8, "wait 0.25\ndump\n");
            string output = Room(new[] { 9 }, "wait 1.5\n" + Right + Right + Right + Right + "wait 0.5\ndrag Pet(Clone) RockingHorse 0.5\nwait 2.5\ndump Spine\ntap Pet(Clone)\n" + rocks + "wait 5\ndump RockingHorse", Pinky(27f));
            Assert.Contains("tracks=[0:SwingLeft", Step(output, "wait 2.5"));
            // The sound checks search the whole output, since the forth and back sounds may occur
            // at any of the rocking steps.
            Assert.Contains("Sound(Clone) [AudioSource \"RockingHorseForth\", SoundSource]", output);
            Assert.Contains("Sound(Clone) [AudioSource \"RockingHorseBack\", SoundSource]", output);
            Assert.Contains("Sound(Clone) [AudioSource \"AnimalHappy\", SoundSource]", output);
            // Five seconds after rocking ends either Removing or Empty is accepted, so the test
            // does not depend on when the pet finishes getting off.
            Assert.Matches("state = (Removing|Empty)", Step(output, "wait 5"));
        }
    }
}
