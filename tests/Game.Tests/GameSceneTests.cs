/*
 * Tests the room scene (1) and its title menu by running the Player on typed command scripts and
 * asserting on the text it prints: echoed "> command" lines, object dumps, prefs listings and
 * lines starting with "SDK:". Each test first writes a saved game with Saved or run.Adults, then
 * calls Play, which fails on any "Exception" in the output. After, From and Regex.Split carve the
 * output at echoed commands, so each assertion only sees what followed a given step. Calling Play
 * again on the same PlayerRun reuses the data the previous run saved, which is how J03, J05 and
 * J12 check that state survives a restart.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs J02-J13: the Game scene (1) driven through the Player with typed commands.</summary>
    public class GameSceneTests
    {
        /// <summary>
        /// Every script starts with this wait before its first command; Enter adds tapping Play and
        /// 1.5 seconds in which the room loads.
        /// </summary>
        const string Start = "wait 3.3\n";
        const string Enter = Start + "tap Play\nwait 1.5\n";

        /// <summary>A saved game: an adult PinkyHeart at x 3 plus the given ints and strings (written as the Player saves them).</summary>
        static void Saved(PlayerRun run, string ints = "", string strings = "") => run.Adults(ints, strings, ("PinkyHeart", 3f, -1f));

        /// <summary>Runs the Player; no script may throw on the way.</summary>
        internal static string Play(PlayerRun run, string commands, params (string, string)[] settings)
        {
            // Any output containing "Exception" fails the test, even when the word only appears
            // inside other text.
            string output = run.Run(commands, settings);
            Assert.DoesNotContain("Exception", output);
            return output;
        }

        /// <summary>
        /// Quotes a JSON document and escapes its inner quotes, so it can be nested as a string
        /// value: {"list":[]} becomes "{\"list\":[]}".
        /// </summary>
        static string Json(string s) => "\"" + s.Replace("\"", "\\\"") + "\"";

        /// <summary>The output from a command on.</summary>
        internal static string After(string output, string command) => output.Substring(output.IndexOf("> " + command + "\n", StringComparison.Ordinal));

        /// <summary>The output from the last run of a command on.</summary>
        internal static string From(string output, string command) => output.Substring(output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal));

        /// <summary>
        /// For example, Repeat(2, "wait 1\n") gives "wait 1\nwait 1\n".
        /// </summary>
        internal static string Repeat(int times, string commands) => string.Concat(Enumerable.Repeat(commands, times));

        /// <summary>
        /// Reads the x of the first "Main Camera" position in a dump, e.g. "position=(-4.50," gives
        /// -4.5; invariant culture keeps the decimal point parsing the same on any machine.
        /// </summary>
        static float CameraX(string dump) => float.Parse(Regex.Match(dump, @"Main Camera active=True tag=MainCamera position=\((-?[\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void J02_PlayEntersTheRoomWithTheStarterEgg()
        {
            using var run = new PlayerRun();
            string output = Play(run, Start + "dump\ntap Play\nwait 1.5\ndump\nprefs\ndump Back");
            // Only the part before the first "> tap Play" holds the title menu's dump.
            Assert.Contains("      Play [Image, Button]", output.Substring(0, output.IndexOf("> tap Play")));
            string room = After(output, "tap Play");
            Assert.Contains("    Egg(Clone) [AnimalBabyBehaviour", room);
            Assert.Contains("    GameUI []", room);
            Assert.DoesNotContain("    Menu []", room);
            Assert.Contains("gameLaunched = 1", room);
            Assert.Contains("AnimalId = 1", room);
            Assert.Contains("PinkyHeart = 0", room);
            Assert.Contains("EggHatching0 = 1", room);
            Assert.Contains("SDK: banner shown at -1", room);
            Assert.Contains("Back active=True tag=Untagged position=(110.00, 868.00", room);
        }

        [Fact]
        public void J03_TheRoomIsRestoredWithTrashForTimeAway()
        {
            using var run = new PlayerRun();
            // The saved game was last seen an hour ago and holds one trash item and one coin gift;
            // the room's coins start at 120.
            Saved(run, ",\"Coins\":120,\"ItemUnlocked1\":1", ",\"LastTime\":" + Json(DateTime.Now.AddHours(-1).ToString()) +
                ",\"TrashList\":" + Json("{\"list\":[{\"x\":2.0,\"z\":-1.0,\"y\":0.0,\"type\":1,\"coinAmount\":1}]}") +
                ",\"GiftList\":" + Json("{\"list\":[{\"x\":-4.0,\"z\":-0.5,\"type\":0,\"coinAmount\":10,\"giftIndex\":0}]}"));
            string first = Play(run, Enter + "dump");
            Assert.Contains("Pet(Clone) [AnimalBehaviour", first);
            Assert.Contains("Gift(Clone) [Giftbox", first);
            Assert.Contains("CoinsText [Text \"120\"]", first);
            // The saved list has one trash item but the room shows five, so four were added for
            // the hour away.
            int trash = Regex.Matches(first, @"Trash\d\(Clone\)").Count;
            Assert.Equal(5, trash);
            // A second run on the same data must show the same count, so the added trash was saved
            // and is not added again on the next start.
            string second = Play(run, Enter + "dump\ndump Pet(Clone)");
            Assert.Equal(trash, Regex.Matches(second, @"Trash\d\(Clone\)").Count);
            Assert.Contains("  Item1 []", second);
            Assert.Contains("Pet(Clone) active=True tag=Animal position=(3.00", second);
        }

        [Fact]
        public void J03_SavedTimesAreReadBackAfterTheDeviceCultureChanges()
        {
            using var run = new PlayerRun();
            Play(run, Enter);
            // The second run uses a different system locale, so times written under the first
            // culture must still be read back and the timer still shows minutes and seconds.
            string second = Play(run, Enter + "dump", ("LC_ALL", "th_TH.UTF-8"));
            Assert.Matches("TimerText \\[MeshRenderer, TextMeshPro \"<mspace=0.6em>0[01]:\\d\\d\"\\]", second);
        }

        [Fact]
        public void J04_BackReturnsToTheTitleMenuAndEscapeAsksToExit()
        {
            using var run = new PlayerRun();
            string output = Play(run, Enter + "tap Back\nwait 2\ndump\nkey Escape");
            // One load comes from tapping Play and one from Back, which reloads the same scene to
            // show the title menu.
            Assert.Equal(2, Regex.Matches(output, "scene 1 Game loaded").Count);
            string menu = After(output, "dump");
            Assert.Contains("      Play [Image, Button]", menu);
            Assert.DoesNotContain("Egg(Clone)", menu);
            Assert.Contains("SDK: exit dialog", After(output, "key Escape"));
        }

        [Fact]
        public void J05_MusicAndSoundTogglesSetPrefsMixerAndTrack()
        {
            using var run = new PlayerRun();
            Assert.Contains("MainGameMusic active=True", Play(run, Enter + "wait 2\ndump MainGameMusic"));
            // Tapping Music and SFX once turns both off; tapping Music again turns only music back
            // on, leaving SFX at -80.
            string output = Play(run, Start + "tap Music\ntap SFX\ndump World\nprefs\ntap Music\ndump World\nprefs\ntap Play\nwait 3\ndump MainGameMusic");
            string off = After(output, "dump World");
            Assert.Contains("mixer = Mixer MusicVolume=-80 SFXVolume=-80", off);
            Assert.Contains("Music = 0", off);
            Assert.Contains("SFX = 0", off);
            string on = After(output, "tap Music");
            // on starts at the first "> tap Music"; searching from index 5 skips that echo and
            // finds the second tap.
            on = on.Substring(on.IndexOf("> tap Music", 5));
            Assert.Contains("mixer = Mixer MusicVolume=0 SFXVolume=-80", on);
            Assert.Contains("Music = 1", on);
        }

        [Fact]
        public void J06_DragPansTheCameraWithinTheRoomAndNavButtonsScroll()
        {
            using var run = new PlayerRun();
            Saved(run);
            // A 500-pixel drag pans the camera; a 1500-pixel drag would pass the room's edge and
            // is clamped; holding NavRight for a second scrolls back.
            string output = Play(run, Enter + "drag 1400 200 1900 200 0.5\ndump Main Camera\ndrag 400 200 1900 200 0.5\ndump Main Camera\ndrag NavRight NavRight 1\ndump Main Camera");
            // Skip(1) drops the text before the first camera dump, leaving one piece per dump in
            // order.
            string[] dumps = Regex.Split(output, "> dump Main Camera").Skip(1).ToArray();
            float panned = CameraX(dumps[0]), clamped = CameraX(dumps[1]), scrolled = CameraX(dumps[2]);
            Assert.InRange(panned, -5f, -4f);
            Assert.InRange(clamped, -9.2f, -9f);
            // The output is passed as the message so a failing comparison shows the whole run.
            Assert.True(scrolled > clamped + 5f, output);
        }

        [Fact]
        public void J07_GameTilesFollowOwnedAdultsAndPlayLoadsTheMinigame()
        {
            using var run = new PlayerRun();
            // A second egg is saved as still hatching a day ahead, so only the adult PinkyHeart is
            // owned.
            Saved(run, ",\"StrawberryFluff\":0,\"StrawberryFluffNumber\":1,\"EggHatching1\":1", ",\"Egg1\":" + Json(DateTime.Now.AddDays(1).ToString()));
            // The 61-second wait comes before the notification check; the locked drawing tile is
            // tapped before the jumper tile is played.
            string output = Play(run, Enter + "wait 61\ndump GamesNotification\ntap Games\nwait 1\ndump\ntap LockedDrawing\nwait 0.1\ndump GameDrawing\ntap PlayJumper\nwait 2\nprefs");
            Assert.Contains("state = Enabled", After(output, "dump GamesNotification"));
            string list = After(output, "dump");
            Assert.Contains("AnimalJumper [Image, CanvasGroup]", list);
            Assert.DoesNotContain("LockedJumper", list);
            Assert.Contains("LockedDrawing [Image, Button, CanvasGroup]", list);
            Assert.Contains("lerpState = Lerp", After(output, "dump GameDrawing"));
            string played = After(output, "tap PlayJumper");
            Assert.Contains("scene 2 Jumper loaded", played);
            Assert.Contains("Jumper_isPlayed = 1", played);
        }

        [Fact]
        public void J08_ShopSellsAnAffordableEggAndRefusesAnExpensiveOne()
        {
            using var run = new PlayerRun();
            Saved(run, ",\"Coins\":120");
            string output = Play(run, Enter + "wait 61\ndump ShopNotification\nwait 10\nwait 61\ndump ShopNotification\n" +
                "tap Shop\nwait 1\ntap ShopSnowBall\nwait 0.1\ndump CoinsBar\ntap ShopStrawberryFluff\nwait 1\ndump\nprefs");
            // Splits at each notification dump; the second piece is cut before the shop opens so
            // only the state after the further waits is checked.
            string[] bubble = Regex.Split(output, "> dump ShopNotification").Skip(1).ToArray();
            Assert.Contains("state = Enabled", bubble[0]);
            Assert.Contains("state = Enabled", bubble[1].Substring(0, bubble[1].IndexOf("> tap Shop")));
            string refused = After(output, "dump CoinsBar");
            // The refused purchase leaves the coin bar at its starting 120.
            Assert.Contains("value = 120", refused);
            Assert.Equal(2, Regex.Matches(refused.Substring(0, refused.IndexOf("> tap")), "lerpState = Lerp").Count);
            string bought = After(output, "tap ShopStrawberryFluff");
            Assert.Contains("Egg(Clone) [AnimalBabyBehaviour", bought);
            // Buying the affordable egg takes 120 coins down to 70, a price of 50.
            Assert.Contains("CoinsText [Text \"70\"]", bought);
            Assert.Contains("Coins = 70", bought);
            Assert.Contains("ShopStrawberryFluff = 1", bought);
            Assert.Contains("StrawberryFluff = 0", bought);
        }

        [Fact]
        public void J09_CoinGiftAfterAnHourAwayPaysFlyingCoins()
        {
            using var run = new PlayerRun();
            // appExitTime is 4000 seconds in the past, a little over an hour.
            long away = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 4000;
            Saved(run, ",\"appExitTime\":" + away);
            string output = Play(run, Enter + "prefs\ntap Gift(Clone)\nwait 0.5\ndump BonusAmount\ntap BonusCoinsOk\ndump Coin(Clone)\nwait 1\ndump CoinsText\nprefs");
            Assert.Contains("CoinGiftActive = 1", After(output, "prefs"));
            Assert.Contains("m_Text = \"10\"", After(output, "dump BonusAmount"));
            // Confirming the bonus spawns flying coins; the wait lets them arrive before CoinsText
            // is read.
            Assert.Contains("Coin(Clone) active=True", After(output, "tap BonusCoinsOk"));
            Assert.Contains("m_Text = \"10\"", After(output, "dump CoinsText"));
            string prefs = After(output, "dump CoinsText");
            Assert.Contains("Coins = 10", prefs);
            Assert.Contains("CoinGiftActive = 0", prefs);
            // Once paid out, the gift is gone from the saved list and the gift flag is cleared.
            Assert.Contains("GiftList = {\"list\":[]}", prefs);
        }

        [Fact]
        public void J10_GiftsOpenToRoomItemMachineClothesRackAndPortal()
        {
            using var run = new PlayerRun();
            Saved(run, "", ",\"GiftList\":" + Json("{\"list\":[{\"x\":0.0,\"z\":1.0,\"type\":1,\"coinAmount\":0,\"giftIndex\":0}," +
                "{\"x\":-2.0,\"z\":-0.5,\"type\":3,\"coinAmount\":0,\"giftIndex\":0},{\"x\":-4.0,\"z\":-0.5,\"type\":2,\"coinAmount\":0,\"giftIndex\":0},{\"x\":-6.0,\"z\":-0.5,\"type\":4,\"coinAmount\":0,\"giftIndex\":0}]}"));
            // Four taps, each opening one of the four saved gifts; the final wait lets the last
            // one finish opening before the dump.
            string output = Play(run, Enter + "dump\ntap Gift(Clone)\nwait 0.5\ntap Gift(Clone)\nwait 0.5\ntap Gift(Clone)\nwait 0.5\ntap Gift(Clone)\nwait 1.6\ndump\nprefs");
            // Counted from the first dump, taken before any tap.
            Assert.Equal(4, Regex.Matches(After(output, "dump"), @"    Gift\(Clone\) \[Giftbox").Count);
            string opened = After(output, "wait 1.6");
            Assert.DoesNotContain("Gift(Clone)", opened);
            Assert.Contains("  Item0 []", opened);
            Assert.Contains("  ClothesRack []", opened);
            Assert.Contains("    PortalGate [BoxCollider2D]", opened);
            Assert.Contains("ItemUnlocked0 = 1", opened);
            Assert.Contains("ClothesRackOwned = 1", opened);
            Assert.Contains("    MatchingMachine(Clone) [Machine", opened);
            Assert.Contains("MatchingMachine = 1", opened);
            Assert.Contains("Portal = 1", opened);
            Assert.Contains("GiftList = {\"list\":[]}", opened);
        }

        [Fact]
        public void J10_MachineGiftComesWithTwoAdultsOnlyWhileSomeKindIsMissing()
        {
            using var some = new PlayerRun();
            // With only two adult kinds owned, the room offers a machine gift (type 2) and marks
            // the machine unlocked.
            some.Adults("", "", ("PinkyHeart", 3f, -1f), ("StrawberryFluff", -3f, -1f));
            string output = Play(some, Enter + "prefs");
            Assert.Contains("MatchingMachineUnlocked = 1", output);
            Assert.Contains("\"type\":2", output);

            using var all = new PlayerRun();
            // One adult of every kind: Skip(1) drops the first enum name; the first adult stands
            // at x 3 and the others at i - 15, e.g. -14, -13 and so on.
            all.Adults("", "", Enum.GetNames(typeof(AnimalTypes)).Skip(1).Select((p, i) => (p, i == 0 ? 3f : i - 15f, -1f)).ToArray());
            output = Play(all, Enter + "prefs");
            Assert.DoesNotContain("MatchingMachineUnlocked", output);
            Assert.DoesNotContain("\"type\":2", output);
        }

        [Fact]
        public void J11_PetsDropTrashAndTappingItPaysCoins()
        {
            using var run = new PlayerRun();
            Saved(run, "", ",\"TrashList\":" + Json("{\"list\":[{\"x\":-2.0,\"z\":-1.0,\"y\":0.0,\"type\":1,\"coinAmount\":1},{\"x\":-5.0,\"z\":-1.0,\"y\":0.5,\"type\":3,\"coinAmount\":2}]}"));
            // Taps a trash item then the coin it drops; the 125-second wait lets pets drop new
            // trash.
            string output = Play(run, Enter + "tap Trash1(Clone)\nwait 0.1\ntap TrashCoin(Clone)\nwait 1\nprefs\nwait 125\nprefs");
            string tapped = After(output, "prefs");
            // 3 equals the two saved coin amounts, 1 + 2, and the saved trash list is then empty.
            Assert.Contains("Coins = 3", tapped);
            Assert.Contains("TrashList = {\"list\":[]}", tapped);
            Assert.Matches("TrashList = \\{\"list\":\\[\\{\"x\"", After(output, "wait 125"));
        }

        [Fact]
        public void J12_AdsPayCoinsAndSpeedUpTheEggOrShowTheToast()
        {
            using var run = new PlayerRun();
            string output = Play(run, Enter + "tap AddCoins\nwait 0.5\ntap AdCoinsWatch\nwait 1\ndump CoinsText\ntap AdCoinsClose\nwait 0.5\n" +
                "tap Egg(Clone)\nwait 0.5\ndump TimeLeftText\ntap SpeedUpWatch\nwait 0.5\nprefs\ndump Timer");
            Assert.Contains("SDK: reward video WatchAdGetCoins", output);
            Assert.Contains("m_Text = \"50\"", After(output, "dump CoinsText"));
            // Either value passes because the egg's timer counts real time while the script runs.
            Assert.Matches("m_Text = \"(01:00|00:5\\d)\"", After(output, "dump TimeLeftText")); // the egg's timer runs on the wall clock
            Assert.Contains("SDK: reward video watchToSkipMatching", output);
            Assert.Contains("EggSkipMinutes0 = 20", After(output, "prefs"));
            Assert.Contains("skipMinutes = 20", After(output, "dump Timer"));

            // With the network turned off, the coin ad cannot play: a message shows, hides within
            // 3 seconds, and the coins stay at the 50 saved by the first run.
            string offline = Play(run, Enter + "tap AddCoins\nwait 0.5\ntap AdCoinsWatch\nwait 0.5\ndump GlobalMessage\nwait 3\ndump GlobalMessage\ndump CoinsText", ("PLAYER_NETWORK", "0"));
            string[] toast = Regex.Split(offline, "> dump GlobalMessage").Skip(1).ToArray();
            Assert.Contains("GlobalMessage active=True", toast[0]);
            Assert.Contains("GlobalMessage active=False", toast[1]);
            Assert.Contains("m_Text = \"50\"", After(offline, "dump CoinsText"));
        }

        [Theory]
        [InlineData("GOOGLE_PLAY", "SDK: OpenURL https://www.studio.example/privacy_policy.html", "no active object named ContactUs")]
        [InlineData("VIVO", "SDK: feedback mail contact@", "no active object named MoreExciting")]
        [InlineData("OPPO", "SDK: more exciting", "no active object named ContactUs")]
        [InlineData("HUAWEI", "HuaweiPanel [Image]", "no active object named MoreExciting")]
        public void J13_ChannelObjectsAndLinks(string channel, string shown, string hidden)
        {
            using var run = new PlayerRun();
            // The same taps run for every channel; each row names one line that must appear and
            // one object that must be missing from it.
            string output = Play(run, Start + "tap Privacy\nwait 0.5\ntap PrivacyLink\ntap PrivacyClose\nwait 0.5\ntap ForParents\ntap ContactUs\ntap MoreExciting\ndump",
                ("PLAYER_CHANNEL", channel));
            Assert.Contains(shown, output);
            Assert.Contains(hidden, output);
            Assert.Contains("SDK: for-parents dialog", output);
            Assert.Contains("MoreGame [Image, Button, MoreGameButtonShake]", After(output, "dump"));
            // The health notice is in the final dump for every channel except the last row's.
            Assert.Equal(channel != "HUAWEI", After(output, "dump").Contains("HealthNotice [Text"));
        }
    }
}
