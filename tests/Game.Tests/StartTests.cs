/*
 * Runs the player through the splash and checks, from its dumps, that the splash reports its
 * progress steps in order before scene 1 loads and that CalneNor carries over into the Game scene.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void J01_SplashShowsProgressAndLoadsTheGameSceneKeepingCalneNor()
        {
            using var run = new PlayerRun();
            string output = run.Run("wait 2.9\ndump\nwait 0.3\ndump");
            Assert.Contains("SDK: services initialised", output);
            // Requiring before > 0 also catches a missing first dump, where IndexOf returns -1.
            int before = output.IndexOf("scene 0 CalneNor\n"), loaded = output.IndexOf("scene 1 Game loaded");
            Assert.True(before > 0 && loaded > before, output);
            foreach (string step in new[] { "0.01", "0.10", "0.20", "0.75", "0.90", "1.00" })
                Assert.InRange(output.IndexOf("splash progress " + step), 0, before);
            string game = output.Substring(output.IndexOf("scene 1 Game\n"));
            Assert.Contains("CalneNor [CalneNor]", game);
            Assert.Contains("ApplicationScene [ApplicationScene]", game);
        }
    }
}
