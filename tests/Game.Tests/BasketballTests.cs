/*
 * Checks the basketball minigame (scene 4) end to end: three tests write a saved game with Saved,
 * drive the Player through a command script with Play and slice its output with After (both
 * imported from GameSceneTests), and then look for expected dump and prefs lines. Enter, Score and
 * Miss are script pieces joined in order, so each Score or Miss assumes the previous one left the
 * next pet in the cannon. BasketballRowTests instead loads the scene in this process and calls
 * MountNextAnimal directly on the controller's row of pets.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameSceneTests;

namespace Game.Tests
{
    /// <summary>Job J46: basketball (scene 4), entered from the room's games list with an adult PeachPuff.</summary>
    public class BasketballTests
    {
        /// <summary>Into the basketball scene: the pets walk to their spots and the first one gets into the cannon.</summary>
        const string Enter = "wait 3.3\ntap Play\nwait 1.5\ntap Games\nwait 1\ntap PlayBasketball\nwait 3\nwait 4\n";
        /// <summary>A shot at the basket, and a short lob that falls back before the basket; then the next pet is in the cannon.</summary>
        const string Score = "tap reward\nwait 8\n", Miss = "tap 636 216\nwait 8\n";

        /// <summary>A saved game with adult PinkyHeart and PeachPuff plus the given ints.</summary>
        static void Saved(PlayerRun run, string ints = "") => run.Adults(ints, "", ("PinkyHeart", 3f, -1f), ("PeachPuff", 5f, -1f));


        /// <summary>
        /// Asserts that each given text occurs somewhere in output; with no texts it asserts
        /// nothing.
        /// </summary>
        static void Shows(string output, params string[] texts)
        {
            foreach (string text in texts) Assert.Contains(text, output);
        }

        [Fact]
        public void J46_ThreeBasketsWinTheFirstTrophyThenARestartScoresOnAndHomeReturnsToTheRoom()
        {
            using var run = new PlayerRun();
            Saved(run);
            // Three Scores in a row reach score 3; the plain dump, prefs, restart, a fourth Score,
            // then Home give one output holding the win screen, the saved values, the restarted
            // round and the return to the room.
            string output = Play(run, Enter + "dump BasketballGame\n" + Score + Score + Score + "dump\nprefs\ntap WinRestart\nwait 6\n" + Score + "dump BasketballGame\ndump CoinsText\ntap Home\nwait 2");
            Assert.Contains("scene 4 Basketball loaded", output);
            Assert.Contains("skinNames = [StrawberryFluff, StrawberryFluff, StrawberryFluff]", output);
            Assert.Contains("availableSkins = [PinkyHeart, PeachPuff]", output);
            // After matches "> dump" followed by a newline, so it skips the earlier "dump
            // BasketballGame" and starts at the full dump taken after the third basket: 3 baskets
            // pay 15 coins, 5 each.
            Shows(GameSceneTests.After(output, "dump"), "WinScore [Text \"3\"]", "WinHighscore [Text \"3\"]", "WinCoins [Text \"15\"]", "WinTrophy [Image, TrophyForPopUp]",
                "Coins = 15", "BasketballHighscore = 3", "trophie3owned = 1", "trophieLevel = 1", "scrollToTrophy = 1");
            // After the restart the earlier 15 coins plus 5 for the fourth basket show as 20, and
            // the level counter is back at 1.
            Shows(GameSceneTests.After(output, "tap WinRestart"), "currentLevel = 1", "m_Text = \"20\"");
            // One Game scene load comes from tapping Play on the title and the second from Home,
            // so exactly two prove Home went back to the room.
            Assert.Equal(2, Regex.Matches(output, "scene 1 Game loaded").Count);
        }

        [Fact]
        public void J46_MissesUseUpThePetsAnAdContinuesAndNoAdLoses()
        {
            using var run = new PlayerRun();
            // A saved highscore of 2 and 40 coins make it possible to see a losing score left
            // below the highscore and coins added onto an existing balance.
            Saved(run, ",\"Coins\":40,\"BasketballHighscore\":2");
            string output = Play(run, Enter + Miss + Miss + Miss + "dump BasketballGame\ntap AdContinue\nwait 6\ndump BasketballGame\n"
                + Score + Miss + Miss + Miss + "tap AdNo\nwait 1\ndump\nprefs\ntap LoseHome\nwait 2");
            // The first "dump BasketballGame" follows the three misses; cutting before the ad tap
            // keeps the later dump out of this check.
            string usedUp = GameSceneTests.After(output, "dump BasketballGame");
            Assert.Contains("gamePlayAnimals = []", usedUp.Substring(0, usedUp.IndexOf("> tap AdContinue")));
            string continued = GameSceneTests.After(output, "tap AdContinue");
            Assert.Contains("SDK: reward video WatchAdToContinueBasketballGame", continued);
            // Watching the ad puts all three pets back into the row.
            Assert.Contains("gamePlayAnimals = [BasketballPet0, BasketballPet1, BasketballPet2]", continued);
            string lost = GameSceneTests.After(output, "tap AdNo");
            // One basket pays 5 coins, so 40 becomes 45, and a score of 1 leaves the saved
            // highscore at 2.
            Shows(lost, "LoseScore [Text \"1\"]", "LoseHighscore [Text \"2\"]", "LoseCoins [Text \"5\"]", "Coins = 45", "BasketballHighscore = 2");
            Assert.DoesNotContain("WinPopup", lost);
            Assert.Equal(2, Regex.Matches(output, "scene 1 Game loaded").Count);
        }

        [Fact]
        public void J46_WithAllTrophiesABetterEndlessRunWinsAndSavesTheHighscore()
        {
            using var run = new PlayerRun();
            // With every trophy owned and no saved highscore, the round has no trophy target, so
            // any score above 0 beats the highscore.
            Saved(run, ",\"trophieLevel\":3,\"trophie3owned\":1,\"trophie6owned\":1,\"trophie10owned\":1");
            // One basket then three misses use up the pets, ending the round at score 1.
            string output = Play(run, Enter + Score + Miss + Miss + Miss + "dump\nprefs");
            string end = GameSceneTests.After(output, "dump");
            // No progress bar toward a trophy shows, and no ad offer appears, because a score of 1
            // beats the empty highscore and the round ends on the win screen.
            Assert.DoesNotContain("Progress [BasketballProgress]", end);
            Shows(end, "WinScore [Text \"1\"]", "BasketballHighscore = 1");
            Assert.DoesNotContain("AdContinue", end);
        }
    }

    /// <summary>
    /// Shares the engine's static state with the other in-process tests, so it runs in the serial
    /// "Engine" collection.
    /// </summary>
    [Collection("Engine")]
    public class BasketballRowTests
    {
        [Fact]
        public void MountNextAnimalDropsEveryMissedPetAndMovesTheRestUp()
        {
            // Scene 4 is loaded in this process and run for 5 seconds, so that the controller's
            // instance and its row of three pets exist.
            using var game = new InProcessGame();
            SceneManager.LoadScene(4);
            Host.Run(5f);
            BasketballGameController controller = BasketballGameController.instance;
            var row = controller.gamePlayAnimals;
            BasketballAnimal last = row[2];
            // The first two pets are marked as missed; MountNextAnimal must drop both, not only
            // the front one.
            row[0].state = row[1].state = BasketballAnimalState.RemoveFromScreen;
            controller.MountNextAnimal();
            // The row is compared as a sequence: only the third pet remains, and it now targets
            // the first waiting spot.
            Assert.Equal(new[] { last }, row);
            Assert.Same(controller.waitingSpots[0], last.target);
        }
    }
}
