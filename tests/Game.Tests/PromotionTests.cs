/*
 * Exercises the cross-promotion UI inside an in-process engine. Each test builds a canvas and UI
 * objects carrying the promotion components, advances frames or seconds with Host, then checks
 * textures, active flags and the lines written to game.Log. The first test follows promotion data
 * to two icons and a banner, and then to taps that log clicks and open a store link. The second
 * runs without promotion data. The third shows and hides ads and interstitials and watches a big
 * more-game button hide and come back.
 */
using System.Linq;
using ContainerCoreMain;
using MoreGame;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these engine tests never share the
    /// engine with each other at once.
    /// </summary>
    [Collection("Engine")]
    public class PromotionTests
    {
        [Fact]
        public void J56_MoreGameIconShowsAndReportsTaps_RotatingIconTurns_BannerOpensItsGame()
        {
            using var game = new InProcessGame();
            Canvas canvas = InProcessGame.Canvas();
            GameObject icon = InProcessGame.Ui("MoreGameIcon", canvas, new Vector2(-600f, 0f), new Vector2(200f, 200f), typeof(WebImage), typeof(EmbededMoreGameScript));
            GameObject turning = InProcessGame.Ui("TurningIcon", canvas, new Vector2(-200f, 0f), new Vector2(200f, 200f), typeof(RawImage), typeof(IconScript));
            GameObject isNew = InProcessGame.Ui("New", canvas, Vector2.zero, new Vector2(50f, 50f), typeof(Image));
            // With worldPositionStays false, the New badge keeps its local placement under the
            // turning icon.
            isNew.transform.SetParent(turning.transform, false);
            GameObject banner = InProcessGame.Ui("BannerItem", canvas, new Vector2(400f, 0f), new Vector2(400f, 100f), typeof(RawImage), typeof(Button), typeof(BannerItemScript));
            var iconScript = turning.GetComponent<IconScript>();
            iconScript.newIcon = isNew.GetComponent<Image>();
            var defaultIcon = new Texture2D(10, 10) { name = "default" };
            // The turning icon takes its icons from GetRandomIcon and starts from defaultIcon, as
            // checked below.
            iconScript.SetAction(PromoteManager.Instance.GetRandomIcon, defaultIcon);
            // Twenty random draws are searched for the game whose launch URL ends in "zoo". First
            // throws if none of them does.
            DisplayModel zoo = Enumerable.Range(0, 20).Select(_ => PromoteManager.Instance.GetRandomIcon()).First(m => m.launchUrl.EndsWith("zoo"));
            banner.GetComponent<BannerItemScript>().Setup(zoo, 0);
            Host.Run(0.1f);

            Assert.Contains("SDK: promote data: 2 games", game.Log);
            Assert.Contains("SDK: more-game shown moregame_butt_game_own", game.Log);
            // Within 0.1 s the embedded icon shows a fetched texture named icon_….
            Assert.StartsWith("icon_", icon.GetComponent<WebImage>().texture.name);

            var turningImage = turning.GetComponent<RawImage>();
            Texture first = turningImage.material.GetTexture("_ToTex");
            // At 0.1 s the turning icon still shows the default, and the first fetched icon waits
            // in the material's _ToTex slot. The New badge is on only when that icon is icon_farm.
            Assert.Same(defaultIcon, turningImage.texture);
            Assert.StartsWith("icon_", first.name);
            Assert.Equal(first.name == "icon_farm", isNew.activeSelf);
            Host.Run(3f);
            // After 3 s the texture that was in _ToTex is the shown one, and _ToTex holds another
            // fetched icon.
            Assert.Same(first, turningImage.texture);
            Assert.StartsWith("icon_", turningImage.material.GetTexture("_ToTex").name);
            // It turns on through more icons than there are games, each shown icon alive (it destroys the ones it is done with),
            // while the embedded icon keeps its own.
            for (int turn = 0; turn < 6; turn++)
            {
                Host.Run(3f);
                Texture shown = turningImage.texture, next = turningImage.material.GetTexture("_ToTex");
                // A destroyed Unity object converts to false, so this fails if the shown, the
                // upcoming or the embedded icon texture was destroyed.
                Assert.True(shown && next && icon.GetComponent<WebImage>().texture, "a destroyed icon at turn " + turn);
                Assert.StartsWith("icon_", shown.name);
                float progress = turningImage.material.GetFloat("_Progress");
                Host.Frame();
                // _Progress must change over one frame, so the transition is still animating at
                // every turn.
                Assert.NotEqual(progress, turningImage.material.GetFloat("_Progress"));
            }

            // A tap on the embedded icon must log the dialog and the click with its button name.
            InProcessGame.Tap(icon);
            Assert.Contains("SDK: more-game dialog", game.Log);
            Assert.Contains("SDK: more-game click moregame_butt_game_own", game.Log);

            // The banner shows the zoo entry's banner texture. Tapping it logs a click sound and
            // opens the zoo's store URL.
            Assert.Same(zoo.banner, banner.GetComponent<RawImage>().texture);
            InProcessGame.Tap(banner);
            Assert.Contains("SDK: promote click sound", game.Log);
            Assert.Contains("SDK: OpenURL https://example.com/store/zoo", game.Log);
        }

        [Fact]
        public void J56_WithNoPromotedGamesTheMoreGameIconStartsWithItsDefaultLink()
        {
            // With promote false there is no promotion data, and the embedded icon must fall back
            // to its default link without any exception.
            using var game = new InProcessGame(promote: false);
            InProcessGame.Ui("MoreGameIcon", InProcessGame.Canvas(), Vector2.zero, new Vector2(200f, 200f), typeof(WebImage), typeof(EmbededMoreGameScript));
            Host.Run(0.1f);
            Assert.Contains("SDK: MoreGame Internal open default", game.Log);
            Assert.DoesNotContain("Exception", game.Log);
        }

        [Fact]
        public void J56_BigMoreGameButtonsHideWhileTwoAdsShowAndComeBackWhenNoneDoes()
        {
            using var game = new InProcessGame();
            Canvas canvas = InProcessGame.Canvas();
            GameObject big = InProcessGame.Ui("BigMoreGame", canvas, new Vector2(600f, 0f), new Vector2(200f, 200f), typeof(MoreGameBigButton));
            PromoteUIManager.InitCallback();
            Host.Frame();

            // Showing the banner ad brings the showing count to 2 and hides the big button.
            // HideAds makes it active again.
            WJUtils.ShowAds("banner", 'b', 0, 0);
            Assert.Contains("PROMOTE: showing count = 2", game.Log);
            Assert.False(big.activeSelf);
            WJUtils.HideAds();
            Assert.True(big.activeSelf);

            // A Chartboost interstitial hides the button when it starts. One frame later it stops
            // and the button returns.
            WJAdUtils.ShowChartboost(WJAdUtils.ChartboostLevel.inGame);
            Assert.Contains("PROMOTE: OnInterstitialStart", game.Log);
            Assert.False(big.activeSelf);
            Host.Frame();
            Assert.Contains("PROMOTE: OnInterstitialStop", game.Log);
            Assert.True(big.activeSelf);

            // The first ShowInterstitial returns true and spawns the _L picture panel showing its
            // data's banner. A second call returns false.
            Assert.True(PromoteUIManager.ShowInterstitial());
            Assert.Contains("SDK: native 0#$#crosspromote#$#119", game.Log);
            var panel = Object.FindObjectOfType<InterstitialPicPanel>();
            Assert.Equal("InterstitialPanelPic_L(Clone)", panel.name);
            Assert.Same(panel.data.banner, panel.GetComponentInChildren<RawImage>().texture);
            Assert.False(PromoteUIManager.ShowInterstitial());
        }
    }
}
