using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J23-J31: the toys on their room items in the Game scene (1), ridden, tapped and thrown through the Player.</summary>
    public class ToyTests
    {
        const string Left = "drag 400 300 1500 300 1\n", Right = "drag 1500 300 400 300 1\n";

        /// <summary>
        /// Enters the room of a saved game with an adult PinkyHeart at (x, -0.5) and the given room items shown, runs the
        /// commands and returns the output (no script may throw).
        /// </summary>
        static string Room(string items, float x, string commands)
        {
            using var run = new PlayerRun();
            run.Prefs("\"gameLaunched\":1,\"tutorialMode\":1,\"PinkyHeart\":3,\"PinkyHeartNumber\":0,\"AnimalId\":1,\"GamesUnlocked\":1,\"animalId 0_first_time_appear\":1"
                + string.Concat(items.Split(' ').Select(i => ",\"ItemUnlocked" + i + "\":1")),
                "\"PinkyHeartx\":\"" + x + "\",\"PinkyHeartz\":\"-0.5\"");
            string output = run.Run("wait 3.3\ntap Play\nwait 1.5\n" + commands);
            Assert.DoesNotContain("Exception", output);
            return output;
        }

        /// <summary>What the run printed after a command (its last occurrence) up to the next wait.</summary>
        static string After(string output, string command)
        {
            int i = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            int end = output.IndexOf("> wait", i + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
        }

        [Fact]
        public void J23_AThrownBallDrawsThePetThatChasesAndKicksIt()
        {
            string output = Room("0", -10f, Left + "wait 0.5\ndrag Ball 800 250 1\nwait 0.4\ndump Pet(Clone)\nwait 2\ndump Ball\ndump Pet(Clone)");
            Assert.Contains("interestedInBall = True", After(output, "wait 0.4"));
            string later = After(output, "wait 2");
            Assert.Matches(@"Ball active=True tag=Untagged position=\(-1[3-9]\.", later);
            Assert.Matches(@"Pet\(Clone\) active=True tag=Animal position=\(-1[2-9]\.", later);
        }

        [Fact]
        public void J24_TheOwlPlushIsDraggedThrownAndLands()
        {
            string output = Room("1", 3f, "drag OwlPlush 300 600 0.3\nwait 0.1\ndump OwlPlush\nwait 2\ndump OwlPlush");
            Assert.Matches(@"OwlPlush active=True tag=Untagged position=\(-[4-7]\.\d+, [2-9]\.", After(output, "wait 0.1"));
            Assert.Matches(@"OwlPlush active=True tag=Untagged position=\(-?\d\.\d+, 0\.[5-9]", After(output, "wait 2"));
        }

        [Fact]
        public void J25_TheToyBoxHopsOnTheHeadOfAPetWalkingIntoItThenDropsOff()
        {
            // The pet chases the thrown ball and meets the box on its way.
            string output = Room("0 3", 3f, "drag Ball 800 400 1\nwait 3\ndump ToyBox\ndump ToyBoxSpine\ntap ToyBox\nwait 5\ndump ToyBox\ndump ToyBoxSpine");
            string riding = After(output, "wait 3");
            Assert.Matches(@"ToyBox active=True tag=Untagged position=\(-?\d\.\d+, 1\.00,", riding);
            Assert.Contains("tracks=[0:OnAnimal]", riding);
            string off = After(output, "wait 5");
            Assert.Matches(@"ToyBox active=True tag=Untagged position=\(-?\d\.\d+, 0\.00,", off);
            Assert.Contains("tracks=[0:Idle]", off);
        }

        [Fact]
        public void J26_APetDroppedInTheBallPitWalksFacingItsWayJumpsOnTapsAndCoolsDownAfter()
        {
            string output = Room("4", 3f, "drag Pet(Clone) BallPit 0.5\nwait 1.7\ndump Spine\ntap Pet(Clone)\nwait 0.3\ndump Spine\ndump BallPit\nwait 7\ndump BallPit\nwait 3\ndump Pet(Clone)");
            Assert.Contains("tracks=[0:WalkLeft, 1:Happy, 2:<empty>] attachments=[] scaleX=-1", After(output, "wait 1.7"));
            string jump = After(output, "wait 0.3");
            Assert.Contains("tracks=[0:InTheAir", jump);
            Assert.Contains("state = Equipped", jump);
            Assert.Contains("state = Empty", After(output, "wait 7"));
            Assert.Contains("timerObject = BallPit", After(output, "wait 3"));
        }

        [Fact]
        public void J27_APetInTheCannonIsAimedAndShotOut()
        {
            string output = Room("5", 9f, Right + "wait 0.5\ndrag Pet(Clone) Cannon 0.5\nwait 2\ndump Cannon\ndrag Pet(Clone) 700 800 0.5\nwait 0.3\ndump\ndump Cannon\ndump Pet(Clone)");
            Assert.Contains("cannonState = Ready", After(output, "wait 2"));
            string shot = After(output, "wait 0.3");
            Assert.Contains("CannonShootFX(Clone) [ParticleSystem]", shot);
            Assert.Contains("state = Empty", shot);
            Assert.Matches(@"Pet\(Clone\) active=True tag=Animal position=\(\d\.\d+, [4-9]\.", shot);
        }

        [Fact]
        public void J28_ASwipeSpinsTheFerrisWheelThatHoldsItsRiderUntilItSlowsDown()
        {
            string output = Room("6", 12f, Right + "wait 0.5\ndrag Pet(Clone) FerrisSeat0 0.5\nwait 2\ndrag FerrisWheel 1590 450 0.3\nwait 3\ndump FerrisSeat0\nwait 8\ndump FerrisSeat0");
            string spinning = After(output, "wait 3");
            Assert.Matches(@"FerrisSeat0 active=True tag=Untagged position=\(14\.[1-9]\d, [34]\.", spinning);
            Assert.Contains("state = Equipped\n    equipType = Force\n    equipedTimer = 0.02", spinning);
            Assert.Contains("state = Empty", After(output, "wait 8"));
        }

        [Fact]
        public void J29_APetOnTheMicrophoneSingsUntilItsTimeIsUp()
        {
            string output = Room("7", 17f, Right + Right + "wait 0.5\ndrag Pet(Clone) Microphone 0.5\nwait 3\ndump\ndump MicrophoneSpine\ndump Spine\nwait 4\ndump\ndump MicrophoneSpine");
            string singing = After(output, "wait 3");
            Assert.Contains("Sound(Clone) [AudioSource \"AnimalSinging\", SoundSource]", singing);
            Assert.Contains("skeleton = Microphone skin= tracks=[0:Active]", singing);
            Assert.Contains("tracks=[0:Sing", singing);
            string done = After(output, "wait 4");
            Assert.DoesNotContain("AnimalSinging", done);
            Assert.Contains("skeleton = Microphone skin= tracks=[0:Idle]", done);
        }

        [Fact]
        public void J30_APetDroppedOnThePlaneFliesForTheDraggedTime()
        {
            string output = Room("8", 22f, Right + Right + Right + "wait 0.5\ndrag Pet(Clone) Plane 0.5\nwait 3\ndump Plane\ndump PlaneSpine\ndump Spine\nwait 6\ndump Plane\nwait 4\ndump Plane\ndump PlaneSpine");
            string flying = After(output, "wait 3");
            Assert.Contains("timeInToy = 10", flying);
            Assert.Contains("skeleton = Plane skin= tracks=[0:fly]", flying);
            Assert.Contains("tracks=[0:Airplane", flying);
            Assert.Contains("state = Equipped", After(output, "wait 6"));
            string landed = After(output, "wait 4");
            Assert.Contains("state = Empty", landed);
            Assert.Contains("skeleton = Plane skin= tracks=[0:idle]", landed);
        }

        [Fact]
        public void J31_TheRockingHorseRocksItsRiderBackAndForthAndLetsItOff()
        {
            string rocks = string.Concat(Enumerable.Repeat("wait 0.25\ndump\n", 8));
            string output = Room("9", 27f, Right + Right + Right + Right + "wait 0.5\ndrag Pet(Clone) RockingHorse 0.5\nwait 2.5\ndump Spine\ntap Pet(Clone)\n" + rocks + "wait 5\ndump RockingHorse");
            Assert.Contains("tracks=[0:SwingLeft", After(output, "wait 2.5"));
            Assert.Contains("Sound(Clone) [AudioSource \"RockingHorseForth\", SoundSource]", output);
            Assert.Contains("Sound(Clone) [AudioSource \"RockingHorseBack\", SoundSource]", output);
            Assert.Contains("Sound(Clone) [AudioSource \"AnimalHappy\", SoundSource]", output);
            Assert.Matches("state = (Removing|Empty)", After(output, "wait 5"));
        }
    }
}
