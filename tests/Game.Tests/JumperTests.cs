/*
 * Plays the jumper mini-game through scripted Player commands and checks the single text output
 * those commands produce. Play seeds a save with one adult pet and appends a route into the
 * jumper, either from the games list or through the room's portal, followed by each test's taps,
 * waits, dumps and prefs listings. Between and After then cut the output at echoed command lines,
 * so each assertion looks only at what one step printed. Text reads a number label out of a dump.
 * After starts at the first echo of a command, so the order of commands decides which dump a slice
 * holds.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSceneTests;

namespace Game.Tests
{
    /// <summary>Jobs J44 and J45: the jumper (scene 2, from the games list) and its portal run (scene 6, a pet dropped into the portal).</summary>
    public class JumperTests
    {
        /// <summary>
        /// Opens the games list from the room and starts the jumper, which loads as scene 2.
        /// </summary>
        const string FromGames = "wait 3.3\ntap Play\nwait 1.5\ntap Games\nwait 1\ntap PlayJumper\nwait 2\n";
        /// <summary>
        /// Swipes the room sideways and drops the pet onto a screen point, which loads the portal
        /// jumper as scene 6.
        /// </summary>
        const string FromPortal = "wait 3.3\ntap Play\nwait 1.5\ndrag 1800 500 100 500 1\nwait 2\ndrag Pet(Clone) 1326 270 1\nwait 3\n";
        /// <summary>Hops right until the edge column, which never has a platform: a sure fall.</summary>
        internal static readonly string FallRight = Repeat(6, "tap Right\nwait 0.6\n") + "wait 2\n";

        /// <summary>An adult PinkyHeart (at x; the room's games list opens the jumper) with 5 coins, the portal level 1 and the given ints.</summary>
        static string Play(PlayerRun run, string commands, float x = 3f, string ints = "")
        {
            // Callers' ints begin with a comma and extend the same JSON; for example
            // ",\"Portal\":1" gives ",\"Coins\":5,\"PortalMinigameLevel\":1,\"Portal\":1".
            run.Adults(",\"Coins\":5,\"PortalMinigameLevel\":1" + ints, "", ("PinkyHeart", x, -1f));
            // The class name is needed here, because an unqualified call would go to this method's
            // own overload.
            return GameSceneTests.Play(run, commands);
        }

        /// <summary>
        /// Returns the output after the first echo of from, up to the echo of to.
        /// </summary>
        static string Between(string output, string from, string to)
        {
            string s = After(output, from);
            // If to is never echoed, IndexOf gives -1 and Substring throws, which fails the test.
            return s.Substring(0, s.IndexOf("> " + to + "\n", StringComparison.Ordinal));
        }

        /// <summary>
        /// Matches `name [Text "123"]` and parses the digits. The name goes into the pattern as it
        /// is, and a missing label throws in int.Parse.
        /// </summary>
        static int Text(string dump, string name) => int.Parse(Regex.Match(dump, name + @" \[Text ""(\d+)""\]").Groups[1].Value);

        [Fact]
        public void J44_HopsReachTheGiftRowWhichWinsAndStoresTheGift()
        {
            using var run = new PlayerRun();
            // Each hop is followed by the ad continue, which (after a fall) sets the pet on the row's path platform.
            string hops = Repeat(8, "tap Right\nwait 1.5\ntap AdWatch\nwait 1\ntap Left\nwait 1.5\ntap AdWatch\nwait 1\n");
            // The first dump is taken while the win popup shows, and prefs prints straight after
            // it; the second dump follows the return to the room.
            string output = Play(run, FromGames + hops + "dump\nprefs\ntap WinBack\nwait 3\ndump\n");
            Assert.Contains("scene 2 Jumper loaded", output);
            string won = Between(output, "dump", "tap WinBack");
            Assert.Contains("    WinPopup [Image, PopupController]", won);
            int score = Text(won, "WinPopupScore"), coins = Text(won, "WinPopupCoins");
            // Only a run that reaches the gift row wins; the hops above score 10 on the way.
            Assert.Equal(10, score);
            Assert.Equal(score, Text(won, "WinPopupHighscore"));
            Assert.Contains("GiftList = {\"list\":[{\"x\":0.0,\"z\":0.0,\"type\":1,\"coinAmount\":0,\"giftIndex\":0}]}", won);
            Assert.Contains("ToyGiftIndex = 1", won);
            Assert.Contains("MinigameLevel = 1", won);
            Assert.Contains("JumperHighscoreV2 = " + score, won);
            // The stored coins are the 5 seeded plus the popup's award; for example an award of 3
            // gives "Coins = 8".
            Assert.Contains("Coins = " + (5 + coins), won);
            string room = After(output, "tap WinBack");
            Assert.Contains("scene 1 Game loaded", room);
            Assert.Contains("    Gift(Clone) [Giftbox", room);
        }

        [Fact]
        public void J44_AFallOffersTheAdContinueThenTheLosePopupAndRetryReloadsTheJumper()
        {
            using var run = new PlayerRun();
            // The order is: fall, dump the ad offer, accept, dump, fall again, decline, dump the
            // lose popup, prefs, retry.
            string output = Play(run, FromGames + FallRight + "dump\ntap AdWatch\nwait 1\ndump\n" + FallRight + "tap AdNo\nwait 1\ndump\nprefs\ntap Retry\nwait 3\n");
            Assert.Contains("    WatchAdPopup [Image, PopupController]", Between(output, "dump", "tap AdWatch"));
            string continued = After(output, "tap AdWatch");
            Assert.Contains("SDK: reward video purchase_live_Jumper", continued);
            // This starts at the dump after the ad. The check up to the next "> tap Right" covers
            // only that dump.
            string playing = continued.Substring(continued.IndexOf("> dump\n"));
            Assert.DoesNotContain("WatchAdPopup", playing.Substring(0, playing.IndexOf("> tap Right")));
            Assert.Contains("    Right [Image]", playing);
            // This span holds the decline, the lose popup dump and prefs.
            string lost = Between(output, "tap AdNo", "tap Retry");
            Assert.Contains("    LosePopup [Image, PopupController]", lost);
            Assert.Contains("JumperHighscoreV2 = " + Text(lost, "LosePopupScore"), lost);
            // A lost run stores no gift.
            Assert.DoesNotContain("GiftList", lost);
            Assert.Contains("scene 2 Jumper loaded", After(output, "tap Retry"));
        }

        [Fact]
        public void J45_ALostEggRunHasNoAdNorRetryAndClosesThePortalInTheRoom()
        {
            using var run = new PlayerRun();
            // Portal 1 is the egg state, in which a fall goes straight to the lose popup.
            string output = Play(run, FromPortal + FallRight + "dump\ntap LoseBack\nwait 3\nprefs\n", ints: ",\"Portal\":1");
            Assert.Contains("scene 6 JumperPortal loaded", output);
            string lost = Between(output, "dump", "tap LoseBack");
            Assert.Contains("    LosePopup [Image, PopupController]", lost);
            Assert.DoesNotContain("WatchAdPopup", lost);
            Assert.DoesNotContain("Retry", lost);
            string room = After(output, "tap LoseBack");
            // The prefs printed after the return show that the portal closed once and that a
            // cooldown was set.
            foreach (string shown in new[] { "scene 1 Game loaded", "Portal = 1", "PortalMinigameLevel = 1", "PortalClosedTimes = 1", "PortalCooldownTime = " })
                Assert.Contains(shown, room);
        }

        [Fact]
        public void J45_RetryFromACoinsPortalRunReloadsThePortalJumper()
        {
            // Coins state with both stars collected and the portal's egg pet owned: the room's portal needs no star quest.
            using var run = new PlayerRun();
            // This coins state has both portal stars collected and the egg pet owned.
            string output = Play(run, FromPortal + FallRight + "tap AdNo\nwait 1\ntap Retry\nwait 3\n", ints:
                ",\"Portal\":2,\"CollectedJumperPortalStar\":1,\"CollectedBasketballPortalStar\":1,\"SkyDancer\":3,\"SkyDancerNumber\":1");
            Assert.Contains("scene 6 JumperPortal loaded", After(output, "tap Retry"));
            // Retrying a portal run never loads the plain jumper.
            Assert.DoesNotContain("scene 2 Jumper loaded", output);
        }
    }
}
