using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.GameSceneTests;

namespace Game.Tests
{
    /// <summary>Jobs J41-J43: the matching machine, the portal's star quest and the portal in the Game scene (1), driven through the Player.</summary>
    public class MachineTests
    {
        const string Enter = "wait 3.3\ntap Play\nwait 1.5\n";

        /// <summary>A saved game with two adults, PinkyHeart (id 0, at x) and the other kind (id 1, at x 5), plus the given ints and strings.</summary>
        static void Adults(PlayerRun run, string other, float x, string ints = "", string strings = "")
            => run.Adults(",\"PortalMinigameLevel\":1" + ints, strings, ("PinkyHeart", x, -1f), (other, 5f, -1f));

        [Fact]
        public void J41_TwoAdultsInThePodsMakeTheRecipesEggThroughARelaunchAndAreWrongOnceItExists()
        {
            // The machine is owned; the portal is open (its gift would draw the camera away on relaunch).
            using var run = new PlayerRun();
            Adults(run, "MintDrop", 3f, ",\"MatchingMachine\":1,\"MatchingMachineUnlocked\":1,\"Portal\":1");
            const string Pods = "drag Pet(Clone) pod1_snap 0.5\nwait 0.5\ndrag Pet(Clone)#2 pod2_snap 0.5\nwait 0.5\ndump MachineSpine\n";
            string working = Play(run, Enter + "dump Result\n" + Pods + "tap MachineScheme\nwait 1\ndump RecipeRainbowMane\ntap SchemeClose\nwait 1\n" +
                                       "tap MachineStart\nwait 0.5\ndump MachineSpine\nprefs");
            Assert.Contains("sprite = EggRainbowMane", After(working, "dump Result"));
            Assert.Contains("tracks=[0:correct] attachments=[eggs:RainbowMane]", After(working, "dump MachineSpine"));
            Assert.Matches("type1 = PinkyHeart\\s+type2 = MintDrop\\s+result = RainbowMane", After(working, "dump RecipeRainbowMane"));
            string started = After(working, "tap MachineStart");
            Assert.Contains("tracks=[0:processing]", started);
            Assert.Contains("MatchingMachineActive = 1", started);

            // The run ended while the machine worked: the relaunch finishes it. The same two are wrong now that the egg exists,
            // and start shows the hint of a recipe still to make (PinkyHeart with a StrawberryFluff egg).
            string resumed = Play(run, Enter + "wait 5\nprefs\n" + Pods + "tap MachineStart\nwait 0.5\ndump Animal2");
            string made = After(resumed, "prefs");
            foreach (string shown in new[] { "RainbowMane = 0", "RainbowManeNumber = 2", "MatchingMachineActive = 0", "MatchingCount = 1" })
                Assert.Contains(shown, made);
            Assert.Contains("tracks=[0:wrong] attachments=[]", After(resumed, "dump MachineSpine"));
            Assert.Contains("sprite = EggStrawberryFluff", After(resumed, "dump Animal2"));
        }

        [Fact]
        public void J42_TheLockedEggsStarsAreTappedIntoTheBarUntilTheEggAppears()
        {
            // The won portal egg run left the star state: the locked egg shoots five stars; the three mini-game stars count too.
            using var run = new PlayerRun();
            Adults(run, "MintDrop", 3f, ",\"Portal\":3");
            string quest = Play(run, Enter + "wait 7\ndump\ntap Star(Clone)\nwait 1.5\ndump\nprefs\ntap StarsBar\nwait 0.5\ndump");
            string shot = After(quest, "dump");
            Assert.Equal(5, Regex.Matches(shot.Substring(0, shot.IndexOf("> tap")), @"Star\(Clone\) \[CollectableStar").Count);
            Assert.Contains("StarsLabel [MeshRenderer, TextMeshPro \"8\"]", shot);
            Assert.Contains("StarsCount [Text \"8\"]", shot);
            string collected = After(After(quest, "tap Star(Clone)"), "dump");
            Assert.Contains("StarsLabel [MeshRenderer, TextMeshPro \"7\"]", collected);
            Assert.Contains("StarsCount [Text \"7\"]", collected);
            Assert.Contains("AvailableStars = [1,2,3,4]", collected);
            string hints = After(quest, "tap StarsBar");
            foreach (string shown in new[] { "StarHintsPopup [Image, StarHintsPopupController]", "MiniGameHints [Image, Button]", "MapHints [Image, Button]", "JumperStar [Image]", "DrawingStar [Image]" })
                Assert.Contains(shown, hints);

            // The last two map stars, the mini-game stars collected: map hints move the camera to either star (the last one too),
            // taps take both, the egg appears.
            using var last = new PlayerRun();
            Adults(last, "MintDrop", 3f, ",\"Portal\":3,\"SpawnedPortalLockedEgg\":1,\"CollectedJumperPortalStar\":1,\"CollectedBasketballPortalStar\":1",
                   ",\"AvailableStars\":\"[1,4]\",\"AvailableDrawingStars\":\"[]\"");
            string hint = Repeat(3, "tap StarsBar\nwait 0.5\ntap MapHints\nwait 2.5\ndump Main Camera\n");
            string found = Play(last, Enter + hint + "tap Star(Clone)\nwait 1.5\ntap Star(Clone)\nwait 3\ndump\nprefs");
            foreach (string x in new[] { "-18.00", "18.00" })
                Assert.Contains("Main Camera active=True tag=MainCamera position=(" + x + ", 2.50", found);
            string egg = After(found, "wait 3");
            Assert.DoesNotContain("Star(Clone)", egg);
            Assert.DoesNotContain("LockedEgg(Clone)", egg);
            Assert.Contains("    Egg(Clone) [AnimalBabyBehaviour", egg);
            Assert.Contains("AvailableStars = []", egg);
            Assert.Contains("SkyDancer = 0", egg);

            // The second star reaches the bar while the bar hides after the first: the bar still goes.
            using var quick = new PlayerRun();
            Adults(quick, "MintDrop", 3f, ",\"Portal\":3,\"SpawnedPortalLockedEgg\":1,\"CollectedJumperPortalStar\":1,\"CollectedBasketballPortalStar\":1",
                   ",\"AvailableStars\":\"[1,4]\",\"AvailableDrawingStars\":\"[]\"");
            string hidden = After(Play(quick, Enter + "tap Star(Clone)\nwait 0.7\ntap Star(Clone)#2\nwait 3\ndump"), "wait 3");
            Assert.Contains("    Egg(Clone) [AnimalBabyBehaviour", hidden);
            Assert.DoesNotContain("StarsBar [", hidden);
        }

        [Fact]
        public void J43_ThePortalTakesAPetToItsJumperAndOnReturnShowsTheResultAndACooldownTheAdSkips()
        {
            using var run = new PlayerRun();
            Adults(run, "MintDrop", 3f);
            string output = Play(run, Enter + "drag 1800 500 100 500 1\nwait 1\ntap Gift(Clone)\nwait 3\ndump monitor\n" +
                                      "drag Pet(Clone) 1326 270 1\nwait 3\n" + JumperTests.FallRight + "tap LoseBack\nwait 5\ndump\ndump monitor\ntap Timer\nwait 1\ndump\n" +
                                      "tap PortalWatch\nwait 2\ndump gates\nprefs");
            Assert.Contains("sprite = eggImage", After(output, "dump monitor"));
            Assert.Contains("scene 6 JumperPortal loaded", After(output, "drag Pet(Clone) 1326 270 1"));
            string back = After(output, "tap LoseBack");
            Assert.Contains("scene 1 Game loaded", back);
            Assert.Matches("TimerText \\[MeshRenderer, TextMeshPro \"<mspace=0.6em>0[45]:\\d\\d\"\\]", back);
            Assert.Contains("sprite = sadFace", After(back, "dump monitor"));
            string popup = After(output, "tap Timer");
            Assert.Contains("    PortalPopup [Image, PopupController]", popup);
            Assert.Matches("PortalTime \\[TextMeshPro \"<mspace=0.6em>0[45]:\\d\\d\"\\]", popup);
            string skipped = After(output, "tap PortalWatch");
            Assert.Contains("SDK: reward video watchAdToPortal", skipped);
            Assert.Contains("sprite = openGates", skipped);
            Assert.Contains("PortalCooldownTime = 01/01/0001", skipped);
            Assert.Contains("PortalClosedTimes = 1", skipped);
        }
    }
}
