/*
 * Drives the Player through a pet's life (egg, newborn, adult) and through the bed, the hat
 * machine, gifts and pet meetings. Each test writes a saved game into a PlayerRun's data folder,
 * runs a command script with Play, and searches the returned text. The egg and newborn tests write
 * raw prefs through Saved, while the adult tests use run.Adults. Several tests launch the Player
 * two or three times on one run, each launch reading the prefs the previous one left, so the order
 * of calls inside a test matters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSceneTests;

namespace Game.Tests
{
    /// <summary>Jobs J14-J22: eggs, newborns and adult pets in the Game scene (1), driven through the Player.</summary>
    public class PetTests
    {
        /// <summary>
        /// Every script starts with Enter, which gets from launch through the Play button into the
        /// room before the test's own commands.
        /// </summary>
        const string Enter = "wait 3.3\ntap Play\nwait 1.5\n";

        /// <summary>A saved game of the given ints and strings (written as the Player saves them).</summary>
        static void Saved(PlayerRun run, string ints, string strings) => run.Prefs("\"gameLaunched\":1,\"tutorialMode\":1" + ints, strings);

        /// <summary>Saves the end of bed seat 0's sleep and returns the commands that enter the room.</summary>
        static string SeatEnd(PlayerRun run, DateTime end)
        {
            string prefs = Path.Combine(run.Data, "prefs.json");
            // The regex needs a space after the colon, as in the file the Player writes, and not
            // the compact JSON that Prefs writes. So SeatEnd only finds the seat after a Play, and
            // if nothing matches the file is left unchanged. The end time is written with
            // DateTime's current-culture ToString.
            File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "\"BedSeat00\": \"[^\"]*\"", "\"BedSeat00\": \"" + end + "\""));
            return Enter;
        }

        [Fact]
        public void J14_TheEggTimerCountsThenTapsCrackAndHatchIt()
        {
            using var run = new PlayerRun();
            // The data folder is still empty here. One tap on the egg must show its countdown and
            // a speed-up button.
            string waiting = Play(run, Enter + "tap Egg(Clone)\nwait 0.5\ndump");
            // The timer text must read 00: or 01: minutes inside a monospace tag.
            Assert.Matches("TimerText \\[MeshRenderer, TextMeshPro \"<mspace=0.6em>0[01]:", waiting);
            Assert.Contains("SpeedUpWatch [Image, Button]", waiting);

            // The second save puts the egg's end a minute in the past and its start two minutes
            // back, so its timer is already over at launch.
            Saved(run, ",\"PinkyHeart\":0,\"AnimalId\":1,\"catNumber\":0,\"EggHatching0\":1",
                "\"PinkyHeartx\":\"0.00\",\"PinkyHeartz\":\"0.00\",\"babyType0\":\"Egg\",\"Egg0\":\"" + DateTime.Now.AddMinutes(-1) + "\",\"EggStart0\":\"" + DateTime.Now.AddMinutes(-2) + "\"");
            // Three taps on the egg, 0.6 s apart: after the second the egg shows crack2, and after
            // the third the newborn's skeleton appears.
            string output = Play(run, Enter + "tap Egg(Clone)\nwait 0.6\ntap Egg(Clone)\nwait 0.6\ndump EggSpine\ntap Egg(Clone)\nwait 1\ndump NewbornSpine\nprefs");
            Assert.Contains("attachments=[cracks:crack2]", From(output, "dump EggSpine"));
            Assert.Contains("skeleton = Newborn skin=PinkyHeart", From(output, "dump NewbornSpine"));
            string prefs = From(output, "prefs");
            // The saved counter reaches 3, babyType0 becomes Newborn, and PinkyHeart's value goes
            // from 0 to 1.
            Assert.Contains("tapToHatchCounter0 = 3", prefs);
            Assert.Contains("babyType0 = Newborn", prefs);
            Assert.Contains("PinkyHeart = 1", prefs);
        }

        [Fact]
        public void J15_ThreeBottlesAndATapGrowTheNewbornIntoAnAdult()
        {
            using var run = new PlayerRun();
            // babyType0 Newborn with PinkyHeart at 1 starts the game at the newborn stage.
            Saved(run, ",\"PinkyHeart\":1,\"AnimalId\":1,\"catNumber\":0,\"EggHatching0\":1,\"babyState0\":1,\"babyStatus0\":3",
                "\"PinkyHeartx\":\"0.00\",\"PinkyHeartz\":\"0.00\",\"babyType0\":\"Newborn\"");
            string feed = "drag MilkBottle Egg(Clone) 1\nwait 20\n";
            // The first bottle comes 5 s after Enter and is dumped 1 s later. With the 19 s wait
            // and the two feed blocks, three bottles are given 20 s apart before the tap.
            string output = Play(run, Enter + "wait 5\ndrag MilkBottle Egg(Clone) 1\nwait 1\ndump NewbornSpine\nwait 19\n" + feed + feed + "prefs\ntap Egg(Clone)\nwait 1\ndump\nprefs");
            Assert.Contains("tracks=[0:eat]", From(output, "dump NewbornSpine"));
            Assert.Contains("babyState0 = 2", From(output, "wait 20"));
            string grown = From(output, "dump");
            Assert.Contains("Pet(Clone) [AnimalBehaviour", grown);
            // The grown slice also holds the last prefs: three feedings, PinkyHeart at 3, and both
            // unlock flags set.
            Assert.Contains("feedToGrowCounter0 = 3", grown);
            Assert.Contains("PinkyHeart = 3", grown);
            Assert.Contains("GamesUnlocked = 1", grown);
            Assert.Contains("FirstGiftCoins = 1", grown);
            // The number of pieces Split returns, less one, is the number of Giftbox dumps, and
            // three gifts must appear.
            Assert.Equal(3, grown.Split("Gift(Clone) [Giftbox").Length - 1);
        }

        [Fact]
        public void J16_ATallPetShowsAffectionThenWalksAndGetsHungry()
        {
            using var run = new PlayerRun();
            // RainbowMane is saved at x 3.00 with Number 11 and AnimalId 12.
            Saved(run, ",\"RainbowMane\":3,\"RainbowManeNumber\":11,\"AnimalId\":12,\"GamesUnlocked\":1", "\"RainbowManex\":\"3.00\",\"RainbowManez\":\"-1.00\"");
            string output = Play(run, Enter + "dump Spine\nwait 10\ndump Spine\nwait 200\ndump MindBubble\nprefs");
            // The first Spine dump must show the tall skeleton idling with the InLove track.
            Assert.Contains("skeleton = PetsTall skin=RainbowMane tracks=[0:Idle, 1:InLove", output.Substring(output.IndexOf("> dump Spine", StringComparison.Ordinal)));
            string walking = From(output, "wait 10");
            Assert.Contains("tracks=[0:WalkLeft, 1:Neutral", walking);
            // Only the text before the first skeleton line is checked. It must not show x 3.00, so
            // the pet has left its saved spot.
            Assert.DoesNotContain("position=(3.00,", walking.Substring(0, walking.IndexOf("skeleton =", StringComparison.Ordinal)));
            // After another 200 s, the mind bubble asks for adult food.
            Assert.Contains("bubleType = AdultFeed", From(output, "dump MindBubble"));
            // The first-appearance flag is keyed by 11, the saved Number, and not by AnimalId 12.
            Assert.Contains("animalId 11_first_time_appear = 1", From(output, "prefs"));
        }

        [Fact]
        public void J17_ThreeMealsFromTheFoodBoxThenThePetPoops()
        {
            using var run = new PlayerRun();
            run.Adults("", "", ("PinkyHeart", 3f, -1f));
            // Three meals are dropped 12 s apart. The Spine dump 1 s into the first must show Chew
            // and EatStart with track 0 empty.
            string meal = "drag FoodBox Pet(Clone) 0.2\nwait 12\n";
            string output = Play(run, Enter + "drag FoodBox Pet(Clone) 0.2\nwait 1\ndump Spine\nwait 11\n" + meal + meal + "dump\nprefs");
            Assert.Contains("tracks=[0:<empty>, 1:Chew, 2:EatStart]", From(output, "dump Spine"));
            // After the third meal a Trash0 object exists, and the prefs must record an entry of
            // type 0.
            Assert.Contains("Trash0(Clone) [TrashBehaviour", From(output, "dump"));
            Assert.Contains("\"type\":0", From(output, "prefs"));
        }

        [Fact]
        public void J18_ADraggedPetIsThrownAndLands()
        {
            using var run = new PlayerRun();
            run.Adults("", "", ("PinkyHeart", 3f, -1f));
            // The pet is dragged to screen point (1200, 700) over half a second and let go.
            string output = Play(run, Enter + "drag Pet(Clone) 1200 700 0.5\nwait 0.3\ndump Pet(Clone)\nwait 3\ndump Pet(Clone)");
            // 0.3 s later it must be in the air, with y between 3 and 9.99.
            Assert.Matches(@"position=\(-?\d+\.\d+, [3-9]\.\d+", From(output, "wait 0.3"));
            // 3 s later it stands at y 0.50 anywhere but x 3.00. The negative lookahead rejects
            // exactly "3.00".
            Assert.Matches(@"position=\((?!3\.00)-?\d+\.\d+, 0\.50,", From(output, "wait 3"));
        }
        [Fact]
        public void J20_APetDroppedOnTheBedSleepsThroughItsSavedSeatTimer()
        {
            using var run = new PlayerRun();
            // ItemUnlocked2 is set before the pet at x 2 is dropped on the Bed.
            run.Adults(",\"ItemUnlocked2\":1", "", ("PinkyHeart", 2f, -1f));
            string asleep = Play(run, Enter + "drag Pet(Clone) Bed 0.5\nwait 3\ndump Spine\nprefs");
            // After the drop the pet lies with its eyes closed, and seat 0 is saved as active.
            Assert.Contains("tracks=[0:Lay, 1:EyesClose", asleep);
            Assert.Contains("BedSeat0Active0 = 1", asleep);
            // The seat's timer runs on the wall clock: relaunches move its saved end to an hour ahead, then to the past.
            string restored = Play(run, SeatEnd(run, DateTime.Now.AddHours(1)) + "dump Bed\ndump Spine");
            // With the end an hour ahead, the relaunch puts the pet back on seat 0 still asleep.
            Assert.Contains("animals = [Pet(Clone), null]", restored);
            Assert.Contains("tracks=[0:Lay, 1:EyesClose", restored);
            string awake = Play(run, SeatEnd(run, DateTime.Now.AddMinutes(-1)) + "dump Bed\nprefs");
            // With the end a minute past, the seat is freed at launch and its saved flag cleared.
            Assert.Contains("animals = [null, null]", awake);
            Assert.Contains("BedSeat0Active0 = 0", awake);
        }

        [Fact]
        public void J20_ASeatSavedWithoutItsEndTimeOrWithAMissingPetIsFreedAtStart()
        {
            using var run = new PlayerRun();
            // Seat 0 is active but has no saved end string. Seat 1 has an end an hour ahead but
            // names animal 5, while only animal 0 exists. The launch must free both.
            run.Adults(",\"ItemUnlocked2\":1,\"BedSeat0Active0\":1,\"BedSeat1Active0\":1,\"BedSeat1Animal0\":5", ",\"BedSeat10\":\"" + DateTime.Now.AddHours(1) + "\"", ("PinkyHeart", 2f, -1f));
            string output = Play(run, Enter + "dump Bed\nprefs");
            Assert.Contains("animals = [null, null]", output);
            Assert.Contains("BedSeat0Active0 = 0", output);
            Assert.Contains("BedSeat1Active0 = 0", output);
        }

        [Fact]
        public void Bed_ASecondPetDroppedOnTheBedLeavesTheFirstOnesJumpOnItsWay()
        {
            using var run = new PlayerRun();
            run.Adults(",\"ItemUnlocked2\":1,\"Portal\":1", "", ("PinkyHeart", 2f, -1f), ("MintDrop", 5f, -1f));
            // The second drop comes 0.12 s after the first, while the first pet is still on its
            // way. Its x is then dumped twice, 0.04 s apart.
            string output = Play(run, Enter + "drag Pet(Clone) Bed 0.1\nwait 0.12\ndrag Pet(Clone)#2 Bed 0.1\ndump Pet(Clone)\nwait 0.04\ndump Pet(Clone)\nwait 2\ndump Bed");
            var x = Regex.Matches(output, @"Pet\(Clone\) active=True tag=Animal position=\((-?\d+\.\d+),");
            // The first two position matches come from those two dumps, and x must keep falling
            // between them. After 2 s both seats must hold a pet.
            Assert.True(float.Parse(x[1].Groups[1].Value, CultureInfo.InvariantCulture) < float.Parse(x[0].Groups[1].Value, CultureInfo.InvariantCulture), "the first pet's jump to its seat turned back");
            Assert.Contains("animals = [Pet(Clone), Pet(Clone)]", From(output, "dump Bed"));
        }

        [Fact]
        public void J21_APetWearsItsHatUntilTheDemaskingMachineTakesItForACoin()
        {
            using var run = new PlayerRun();
            // The pet starts at x -12. The script swipes from (400, 300) to (1500, 300) before
            // dropping the pet on pod_snap.
            run.Adults(",\"ClothesRackOwned\":1", "", ("PinkyHeart", -12f, -1f));
            string hat = Path.Combine(run.Data, "HatPinkyHeart.png");
            // A blank 4×4 PNG named after the pet gives it a hat at launch.
            File.WriteAllBytes(hat, UnityEngine.ImageConversion.EncodeToPNG(new UnityEngine.Texture2D(4, 4)));
            string output = Play(run, Enter + "dump Hat\ndrag 400 300 1500 300 1\nwait 1\ndrag Pet(Clone) pod_snap 0.5\nwait 1\ndump MaskHat\nwait 8\ndump\ndump Hat\nprefs");
            Assert.Contains("Hat active=True", output);
            // One second into the machine the mask hat uses the Postcard material. Eight seconds
            // later a coin lies out, the Hat's material is null and the PNG file is deleted.
            Assert.Contains("sharedMaterial = Postcard(Clone)", From(output, "dump MaskHat"));
            Assert.Contains("TrashCoin(Clone) [TrashBehaviour", From(output, "dump"));
            Assert.Contains("sharedMaterial = null", From(output, "dump Hat"));
            Assert.False(File.Exists(hat));
        }

        [Fact]
        public void J21_AnItemGiftOpenedWhileThePetIsInTheMachineLetsItOutWithItsHat()
        {
            using var run = new PlayerRun();
            // One saved gift, of type 1 with giftIndex 0, lies at x -10.
            run.Adults(",\"ClothesRackOwned\":1", ",\"GiftList\":\"{\\\"list\\\":[{\\\"x\\\":-10.0,\\\"z\\\":-0.5,\\\"type\\\":1,\\\"coinAmount\\\":0,\\\"giftIndex\\\":0}]}\"", ("PinkyHeart", -12f, -1f));
            File.WriteAllBytes(Path.Combine(run.Data, "HatPinkyHeart.png"), UnityEngine.ImageConversion.EncodeToPNG(new UnityEngine.Texture2D(4, 4)));
            // The opened gift shows the clothes rack again, which stops the machine; dropped in again, the pet loses its hat for a coin.
            string output = Play(run, Enter + "drag 400 300 1500 300 1\nwait 1\ndrag Pet(Clone) pod_snap 0.5\nwait 1\ntap Gift(Clone)\nwait 2\ndump Hat\ndrag Pet(Clone) pod_snap 0.5\nwait 9\ndump");
            // Two seconds after the gift opens the hat is still active, and the second drop ends
            // with a coin.
            Assert.Contains("Hat active=True", From(output, "wait 2"));
            Assert.Contains("TrashCoin(Clone) [TrashBehaviour", From(output, "wait 9"));
        }
        [Fact]
        public void J22_WonTrophiesStandOnTheShelfAndAnItemGiftShowsItsRoomItemAndExtendsTheRoom()
        {
            using var run = new PlayerRun();
            // trophieLevel 3 plus one saved type-1 gift with giftIndex 19.
            run.Adults(",\"trophieLevel\":3", ",\"GiftList\":\"{\\\"list\\\":[{\\\"x\\\":-2.0,\\\"z\\\":-0.5,\\\"type\\\":1,\\\"coinAmount\\\":0,\\\"giftIndex\\\":19}]}\"", ("PinkyHeart", 2f, -1f));
            string output = Play(run, Enter + "dump\ntap Gift(Clone)\nwait 3\ndump\nprefs");
            string before = output.Substring(0, output.IndexOf("> tap Gift", StringComparison.Ordinal));
            // Before the gift, the shelf holds Trophy2 but not Trophy3, and Item19 is not in the
            // room.
            Assert.Contains("    Trophy2 []", before);
            Assert.DoesNotContain("Trophy3", before);
            Assert.DoesNotContain("Item19", before);
            // Opening the gift places Item19, saves it as unlocked and empties the saved gift
            // list.
            Assert.Contains("  Item19 []", From(output, "dump"));
            Assert.Contains("ItemUnlocked19 = 1", From(output, "prefs"));
            Assert.Contains("GiftList = {\"list\":[]}", From(output, "prefs"));
            // Relaunched without the gift, Item19 (x = 81) alone holds the room open: the right wall stands 5 units past it
            // (16 with only the trophies) and NavRight takes the camera to the wall less half a screen.
            string extended = Play(run, Enter + "drag NavRight NavRight 8\ndump RightWall\ndump Main Camera");
            // 86.00 = 81 + 5. The camera's 78.11 leaves 86.00 − 78.11 = 7.89 units, the half
            // screen, to the wall.
            Assert.Contains("RightWall active=True tag=Bounds position=(86.00,", extended);
            Assert.Contains("Main Camera active=True tag=MainCamera position=(78.11,", extended);
        }
        [Fact]
        public void J19_TwoPetsThatMeetTalkWithEmojiBubblesThenWalkOn()
        {
            using var run = new PlayerRun();
            run.Adults("", "", ("PinkyHeart", -1.5f, -1f), ("StrawberryFluff", 1.5f, -1f));
            // Seed 8: the pets meet face to face about 23 s in and hold a long dialog, whose lines are emojis.
            string output = Play(run, Enter + "wait 20\n" + Repeat(12, "wait 1\ndump Spine\ndump MindBubble\ndump Icon\n"), ("PLAYER_SEED", "8"));
            // Splitting at each echoed one-second wait makes seconds[0] the text before the first
            // of them, including startup and the 20 s wait.
            string[] seconds = output.Split("> wait 1\n");
            int talk = Array.FindIndex(seconds, s => s.Contains("tracks=[0:IdleLeft, 1:Talk") && s.Contains("scale=(2.00, 2.00, 2.00)") && s.Contains("bubleType = Communicate") && s.Contains("sprite = Emoji"));
            // talk > 0 fails both when no second matches (-1) and when only seconds[0] does.
            Assert.True(talk > 0, "no pet talked with an emoji bubble");
            // Some second after the talk must show a pet walking left again.
            Assert.Contains("tracks=[0:WalkLeft, 1:Neutral", string.Concat(seconds[(talk + 1)..]));
        }
    }
}
