/*
 * Tests the playground toys by running the Player through Room with a command script and saved
 * adult pets, then searching the text it returns. Each test builds one script of pan, tap, wait,
 * drag and dump commands. Commands come back echoed with a "> " prefix, so the output is cut at
 * them, or handed to From with a command, and each check reads only the dumps from a given moment
 * on. Turns and PetX pull numbers out of dumped transforms with regexes and parse them with
 * Number.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSceneTests;
using static Game.Tests.ToyTests;

namespace Game.Tests
{
    /// <summary>Toys J32-J40 in the Game scene (1): a saved adult pet stands in a toy's trigger (it gets on at once) or is dropped on it.</summary>
    public class MoreToyTests
    {
        /// <summary>Drags the floor until the camera stops at the room's right end (the shown items' end), where a toy can be tapped.</summary>
        static readonly string Pan = Repeat(8, "drag 1800 1000 100 1000 0.3\n");

        /// <summary>The z rotations of the objects dumped.</summary>
        static float[] Turns(string output) => Regex.Matches(output, @"rotation=\(0\.00, 0\.00, (\d+\.\d+)\)").Select(m => Number(m.Groups[1].Value)).ToArray();

        /// <summary>The x of the first pet dumped.</summary>
        static float PetX(string output) => Number(Regex.Match(output, @"Pet\(Clone\) active=True tag=Animal position=\((-?\d+\.\d+),").Groups[1].Value);

        /// <summary>
        /// Parsing uses the invariant culture, so a dumped "34.40" reads as 34.4 even on a machine
        /// whose locale writes decimals with a comma. If a regex found nothing, the group is empty
        /// and float.Parse throws a FormatException, which fails the test.
        /// </summary>
        static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void J32_TwoPetsRockTheSeesawTurnATrickAfterATapThenGetOff()
        {
            // Each tap is followed by quarter-second waits with dumps of the pets and the scene,
            // so the seesaw's turn is sampled while it moves. The 12-second wait at the end lets
            // the pets' time on it run out.
            string output = Room(new[] { 10, 11 }, Pan + "dump SeesawSeat0\ndump SeesawSeat1\n" + Repeat(8, "tap Seesaw\n" + Repeat(4, "wait 0.25\ndump Pet(Clone)\ndump\n")) + "wait 12\ndump SeesawSeat0\ndump SeesawSeat1",
                ("PinkyHeart", 34.4f, 0f), ("StrawberryFluff", 37.6f, 0f));
            // start runs from the first seat dump. Its slice up to the first echoed tap holds only
            // the two seat dumps taken right after panning.
            string start = output.Substring(output.IndexOf("> dump SeesawSeat0", StringComparison.Ordinal));
            // Both seats must already be Equipped before any tap, so the pets got on without being
            // dropped.
            Assert.Equal(2, Regex.Matches(start.Substring(0, start.IndexOf("> tap", StringComparison.Ordinal)), "state = Equipped").Count);
            Assert.Contains("AudioSource \"SeesawSwings\"", output);
            // The angles match the regex only as unsigned values (0–360), so the range 20 to 340
            // means tilted more than 20 degrees either way. A reading of 350, a 10-degree tilt the
            // other way, would not count.
            Assert.Contains(Turns(output), z => z > 20f && z < 340f);
            // After the 12-second wait, both seat dumps must read Empty.
            Assert.Equal(2, Regex.Matches(From(output, "wait 12"), "state = Empty").Count);
        }

        [Fact]
        public void J32_APetAloneOnTheRightSeatGetsOffAfterItsTime()
        {
            // Only StrawberryFluff, at x 37.6, is placed. No pan, tap or drag is sent.
            string output = Room(new[] { 10, 11 }, "wait 3\ndump SeesawSeat1\nwait 6\ndump SeesawSeat1", ("StrawberryFluff", 37.6f, 0f));
            Assert.Contains("state = Equipped", From(output, "wait 3"));
            // Between the dump at 3 s and the one 6 s later, the seat leaves Equipped with no
            // command sent, so only time ended the ride.
            Assert.DoesNotContain("state = Equipped", From(output, "wait 6"));
        }

        [Fact]
        public void J33_TheSkateboardRidesOnAnimatorEventsAndATapTurnsATrick()
        {
            // The board's and pet's Spines are sampled every quarter second before any tap, and
            // the samples must catch both ride directions.
            string output = Room(new[] { 11, 12 }, Pan + Repeat(8, "wait 0.25\ndump SkateSpine\ndump Spine\ndump\n") + "tap Skateboard\nwait 0.3\ndump Skateboard\ndump Spine\nwait 15\ndump Skateboard",
                ("PinkyHeart", 41f, 0f));
            // ride is all output before the tap, so its checks prove the riding animations and
            // sound play without any tap.
            string ride = output.Substring(0, output.IndexOf("> tap Skateboard", StringComparison.Ordinal));
            Assert.Contains("skeleton = Skateboard skin= tracks=[0:RideLeft]", ride);
            Assert.Contains("skeleton = Skateboard skin= tracks=[0:RideRight]", ride);
            // Track 0 IdleLeft with track 1 ToungeOut, spelled as the animation is named, is the
            // pet's pose on the board.
            Assert.Contains("tracks=[0:IdleLeft, 1:ToungeOut", ride);
            Assert.Contains("AudioSource \"SkateboardRide\"", ride);
            string trick = From(output, "tap Skateboard");
            // After the tap the board reports equipType Force, and the pet plays InTheAir with
            // Surprise.
            Assert.Contains("equipType = Force", trick);
            Assert.Contains("tracks=[0:InTheAir, 1:Surprise", trick);
            // Within 15 seconds of the trick the board must be Empty again.
            Assert.Contains("state = Empty", From(output, "wait 15"));
        }

        [Fact]
        public void J34_APetSlidesDownToTheFloorAndWalksOff()
        {
            // Only waits are sent: the pet at x 46 is sliding by 2.6 s, and 1.5 s later the slide
            // reads Empty.
            string output = Room(new[] { 12, 13 }, "wait 2.6\ndump Spine\ndump\nwait 1.5\ndump Slide\ndump Pet(Clone)", ("PinkyHeart", 46f, 0f));
            string sliding = From(output, "wait 2.6");
            Assert.Contains("tracks=[0:Slide", sliding);
            Assert.Contains("AudioSource \"SlideDown\"", sliding);
            string down = From(output, "wait 1.5");
            Assert.Contains("state = Empty", down);
            // The pet must stand on the floor (y 0.50) at x 47.40, which is 1.4 units right of its
            // start at 46.
            Assert.Contains("Pet(Clone) active=True tag=Animal position=(47.40, 0.50,", down);
        }

        [Fact]
        public void J35_ThePetOnTheSwingSwingsBothWaysToItsSoundsThenGetsOff()
        {
            // Twenty quarter-second samples of the seat and scene cover five seconds of swinging
            // before the final 4-second wait.
            string output = Room(new[] { 13, 14 }, Repeat(20, "wait 0.25\ndump SwingSeat\ndump\n") + "wait 4\ndump Swing", ("PinkyHeart", 51f, 0f));
            // Angles are taken only from before the wait 4, so a pose from getting off cannot pass
            // the swing checks.
            float[] turns = Turns(output.Substring(0, output.IndexOf("> wait 4", StringComparison.Ordinal)));
            // One swing side reads 20–90 degrees and the other 270–340, the same tilt counted back
            // from 360. Both must appear.
            Assert.Contains(turns, z => z > 20f && z < 90f);
            Assert.Contains(turns, z => z > 270f && z < 340f);
            Assert.Contains("AudioSource \"ToySwingLeft\"", output);
            Assert.Contains("AudioSource \"ToySwingRight\"", output);
            // Four seconds later the swing may still be Removing the pet or already be Empty, and
            // either passes.
            Assert.Matches("state = (Removing|Empty)", From(output, "wait 4"));
        }

        [Fact]
        public void J36_TheTrampolineBouncesThePetTapsAddFlipsThenItGetsOff()
        {
            // Three taps, each followed by seven 0.1 s samples of the pet and the scene, catch the
            // pet in mid-bounce.
            string output = Room(new[] { 14, 15 }, Pan + "wait 0.5\n" + Repeat(3, "tap Trampoline\n" + Repeat(7, "wait 0.1\ndump Pet(Clone)\ndump\n")) + "wait 8\ndump Trampoline",
                ("PinkyHeart", 56f, 0f));
            Assert.Contains("AudioSource \"TrampolineHit\"", output);
            // A z between 90 and 270 means the pet was at least half turned over, which a bounce
            // without a flip does not reach.
            Assert.Contains(Turns(output), z => z > 90f && z < 270f);
            Assert.Contains("state = Empty", From(output, "wait 8"));
        }

        [Fact]
        public void J37_TapsSpeedTheTreadmillUpUntilItFlingsThePetAndLetsItGo()
        {
            // Each tap is followed by a 0.3 s wait and dumps of the treadmill, both Spines and the
            // scene, so each split part shows the state right after one tap.
            string tap = "tap Treadmill\nwait 0.3\ndump Treadmill\ndump TreadmillSpine\ndump Spine\ndump\n";
            string output = Room(new[] { 15, 16 }, Pan + "wait 1\n" + Repeat(5, tap) + "wait 1.5\ndump Pet(Clone)\ndump\ntap Treadmill\nwait 0.1\ndump",
                ("PinkyHeart", 61f, 0f));
            // Splitting at each echoed tap and skipping the text before the first one leaves six
            // parts. Five come from the repeated taps, and the fifth also holds the wait 1.5
            // dumps. The sixth is the tap made after the pet is gone.
            string[] taps = Regex.Split(output, "> tap Treadmill").Skip(1).ToArray();
            // The first tap sets the click counter to 1 and starts a normal run with its sound.
            Assert.Contains("clickCounter = 1", taps[0]);
            Assert.Contains("tracks=[0:RunNormal]", taps[0]);
            Assert.Contains("AudioSource \"TreadmillRun\"", taps[0]);
            // The third tap runs crazy. The fourth gallops with the tongue-eyes face and smoke.
            // The fifth breaks the treadmill down and releases the pet (animal = null).
            Assert.Contains("tracks=[0:RunCrazy]", taps[2]);
            Assert.Contains("tracks=[0:GalopRun, 1:TongueEyes", taps[3]);
            Assert.Contains("TreadmillSmoke(Clone)", taps[3]);
            Assert.Contains("AudioSource \"TreadmillBreakdown\"", taps[4]);
            Assert.Contains("animal = null", taps[4]);
            // The pet was placed at x 61, so a reading below 58 means it was flung at least 3
            // units to the left.
            Assert.True(PetX(From(output, "wait 1.5")) < 58f, "the pet was not flung to the left");
            // fx counts the interact effects in the dump after the breakdown. The tap on the empty
            // treadmill must leave that count unchanged, so it spawns no new effect.
            int fx = Regex.Matches(From(taps[4], "wait 1.5"), "ToyInteractFX").Count;
            Assert.Equal(fx, Regex.Matches(taps[5], "ToyInteractFX").Count);
        }

        [Fact]
        public void J38_APetWalksThroughTheTunnelJumpingAtItsMiddle()
        {
            // Forty-four quarter-second samples span 11 seconds, enough for the whole walk, before
            // the tunnel and the pet are dumped once.
            string output = Room(new[] { 16, 17 }, Repeat(44, "wait 0.25\ndump Spine\ndump\n") + "dump Tunnel\ndump Pet(Clone)", ("PinkyHeart", 65f, 0f));
            Assert.Contains("tracks=[0:TunnelWalk", output);
            Assert.Contains("tracks=[0:TunnelJump", output);
            Assert.Contains("AudioSource \"ToyTunnel\"", output);
            Assert.Contains("state = Empty", From(output, "dump Tunnel"));
            // The dumps after the walk must show a position of x 67.80 on the floor, 2.8 units
            // right of the pet's start at 65.
            Assert.Contains("position=(67.80, 0.50,", From(output, "dump Tunnel"));
        }

        [Fact]
        public void J39_AHattedPetPlaysTheXylophoneAsAFakePetAndWearsItsHatOnEveryRide()
        {
            using var run = new PlayerRun();
            // A blank 4×4 PNG named HatPinkyHeart.png is written into this run's data folder
            // before Room is given the run, so the pet has a hat at launch.
            File.WriteAllBytes(Path.Combine(run.Data, "HatPinkyHeart.png"), UnityEngine.ImageConversion.EncodeToPNG(new UnityEngine.Texture2D(4, 4)));
            string output = Room(run, new[] { 17, 18 }, Pan + "wait 1.5\ndump XylophoneFakeSpine\ndump XylophoneHatMesh\ntap XylophoneNote0\nwait 0.1\ndump XylophoneFakeSpine\ndump\nwait 10\ndump Xylophone\ndrag Pet(Clone) XylophoneDrop 0.5\nwait 3\ndump XylophoneHatMesh\ndump Xylophone",
                ("PinkyHeart", 71f, 0f));
            string riding = From(output, "wait 1.5");
            // While riding, a fake pet skinned as PinkyHeart stands in for the pet, and the hat
            // mesh uses the Postcard material.
            Assert.Contains("skeleton = XylophoneFakePet skin=PinkyHeart tracks=[0:Idle]", riding);
            Assert.Contains("sharedMaterial = Postcard(Clone)", riding);
            string note = From(output, "tap XylophoneNote0");
            Assert.Contains("tracks=[0:PawLeft]", note);
            Assert.Contains("AudioSource \"XylophoneNote0\"", note);
            Assert.Contains("PoofFX(Clone)", note);
            // After 10 seconds the xylophone reads Empty. Dragging the pet onto XylophoneDrop then
            // puts it back on, and the hat mesh must show again with the Force equip type.
            Assert.Contains("state = Empty", From(output, "wait 10"));
            Assert.Contains("XylophoneHatMesh active=True", From(output, "wait 3"));
            Assert.Contains("sharedMaterial = Postcard(Clone)", From(output, "wait 3"));
            Assert.Contains("equipType = Force", From(output, "wait 3"));
        }

        [Fact]
        public void J40_ATapOnTheSpeakerPlaysItsSong()
        {
            string output = Room(new[] { 19 }, Pan + "dump\ntap Speaker\nwait 0.2\ndump", ("PinkyHeart", 70f, 0f));
            // Before the tap, no clip name follows the Speaker's AudioSource. After it, the same
            // component lists SpeakerSong, and the SoundController plays ButtonClick.
            Assert.Contains("Speaker [ItemSpeaker, BoxCollider2D, UIAnimatedButton, AudioSource]", output.Substring(0, output.IndexOf("> tap Speaker", StringComparison.Ordinal)));
            string after = From(output, "wait 0.2");
            Assert.Contains("Speaker [ItemSpeaker, BoxCollider2D, UIAnimatedButton, AudioSource \"SpeakerSong\"]", after);
            Assert.Contains("SoundController [SoundController, AudioSource \"ButtonClick\"]", after);
        }
    }
}
