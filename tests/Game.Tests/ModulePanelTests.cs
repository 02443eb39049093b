/*
 * Calls each panel's static Show method with callbacks that record what happens, then drives the
 * panel with Player command lines through Program.Execute. Assertions read the panel's texts,
 * those records, PlayerPrefs and the SDK lines in the game log. xUnit builds a new instance for
 * every test, so the constructor gives each test a fresh InProcessGame and its own canvas. Dispose
 * clears the environment variables that tests set, which steer the language and the redeem server,
 * and then shuts the game down. Some rewards depend on a pause and resume, and one waits on real
 * elapsed time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Player;
using Player.Scenes;
using TORVILOR.MODULE.DailyBonus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The 001_MoreGame panels called as a library under the Player's host, in the Game scene on a canvas of their own.</summary>
    [Collection("Engine")]
    public sealed class ModulePanelTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the host exists before Build.Make
        /// is called.
        /// </summary>
        readonly InProcessGame m_Game = new InProcessGame();
        readonly Canvas m_Canvas;

        public ModulePanelTests()
        {
            m_Canvas = Build.Make("PanelCanvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
            // The panel canvas draws above canvases with a lower sorting order.
            m_Canvas.sortingOrder = 100;
            // UGUI clicks go through an EventSystem; one is made only if the scene lacks it.
            if (EventSystem.current == null) Build.Make("EventSystem", null, typeof(EventSystem));
        }

        public void Dispose()
        {
            // Environment variables are process-wide and would otherwise leak into later tests.
            foreach (string setting in new[] { "PLAYER_LANGUAGE", "PLAYER_REDEEM_URL" }) Environment.SetEnvironmentVariable(setting, null);
            m_Game.Dispose();
        }

        string Log => m_Game.Log;

        /// <summary>
        /// Runs each line of commands in order through the Player's command executor.
        /// </summary>
        static void Do(string commands)
        {
            foreach (string line in commands.Split('\n')) Program.Execute(line);
        }

        [Fact]
        public void J49_RateUsOpensTheStoreAndRewardsOnlyAReturnAfterFiveSeconds()
        {
            FiveStarRateScript star = Build.RateUs(m_Canvas.transform);
            star.url = "market://details?id=rate.me";
            int finished = 0;
            star.OnFinishRate = () => finished++;
            Vector3 at = star.transform.position;
            // Invariant formatting keeps a decimal point in the tap coordinates under any culture.
            // The pause and resume stand for leaving the app for the store and coming back.
            Do(FormattableString.Invariant($"wait 0.5\ntap {at.x} {at.y}\npause\nresume"));
            Assert.Contains("SDK: OpenURL market://details?id=rate.me", Log);
            // Returning at once gives no reward.
            Assert.Equal(0, finished);
            // This is real elapsed time, not engine time, waited past the five seconds before the
            // next return.
            Thread.Sleep(5200);
            Do("pause\nresume");
            Assert.Equal(1, finished);
            Assert.Equal(1, PlayerPrefs.GetInt("Is_Reviewed_Store"));
        }

        [Fact]
        public void J50_ClaimCoinsShowsItsTextsAndReportsTheWatchedVideo()
        {
            var results = new List<int>();
            // Show returns the panel, and results records each value passed to the report
            // callback.
            ClaimCoinScript claim = ClaimCoinManager.Show(true, new Texture2D(64, 64), 50, results.Add, m_Canvas);
            Do("wait 2.5");
            Assert.Equal("Want more coins?", claim.coinText.text);
            Assert.Equal("+50", claim.countText.text);
            Assert.Equal("Watch a video|Get free coins|No, thanks", claim.btnText1.text + "|" + claim.btnText2.text + "|" + claim.closeTextBtn.text);
            Assert.Equal("ads", claim.videoIcon.texture.name);
            Do("tap getBtn\nwait 0.1");
            Assert.Contains("SDK: reward video claimCoinKey", Log);
            // Watching the video reports 1.
            Assert.Equal(new[] { 1 }, results);
            Do("tap closeTextBtn\nwait 0.5");
            // Closing destroys the panel, and Unity's bool conversion of a destroyed object is
            // false.
            Assert.False(claim);
        }

        [Fact]
        public void J51_DailyBonusPaysTodaysStepOnceADay()
        {
            var claims = new List<(int, int)>();
            int closed = 0;
            // The step rewards are 10, 20 and 30. Today is step 0, so the label reads 10 and a
            // claim reports (0, 10).
            DailyBonusMainScript daily = DailyBonusManager.Show(new Texture2D[0], new[] { new Texture2D(8, 8) }, new[] { 10, 20, 30 }, "", null, (day, coins) => claims.Add((day, coins)), true, () => closed++);
            Do("wait 1");
            Assert.Equal("10", daily.coinText.text);
            Do("tap claimBtn\nwait 0.5");
            Assert.Equal(new[] { (0, 10) }, claims);
            Assert.Equal(1, closed);
            Assert.False(daily);
            // A second Show on the same day returns null and logs that the gift is not ready.
            Assert.Null(DailyBonusManager.Show(new Texture2D[0], new Texture2D[0], new[] { 10 }, "", null, null));
            Assert.Contains("daily gift NOT ready for claim !", Log);
        }

        [Fact]
        public void J52_SettingsPanelIsTheOneItsFlagsNameAndItsButtonsAct()
        {
            var calls = new List<string>();
            GameSettingPanelScript panel = GameSettingManager.Show(false, "https://privacy.example", "https://terms.example", "https://parents.example",
                () => calls.Add("store"), () => calls.Add("home"), r => calls.Add("redeem " + r), false, m_Canvas, null, "https://rate.example", null, "https://contact.example");
            // The prefab is picked by the flags, which appear in its name; show is off, so it has
            // no showBtn.
            Assert.Equal("settingpanel_home1_store1_show0_rate1_follow0_l(Clone)", panel.name);
            Assert.Null(GameObject.Find("showBtn"));
            Do("wait 1\ntap homeBtn\ntap storeBtn\ntap rateBtn\ntap contactBtn\ntap parentsBtn\ntap termsBtn\ntap privacyBtn\ntap redeemBtn\nwait 1");
            // Only home and store are callbacks; the link buttons log SDK lines and redeem opens
            // its own panel.
            Assert.Equal(new[] { "home", "store" }, calls);
            foreach (string line in new[] { "OpenURL https://rate.example", "OpenURL https://contact.example", "for-parents dialog https://parents.example", "OpenURL https://terms.example", "OpenURL https://privacy.example" })
                Assert.Contains("SDK: " + line, Log);
            // The title's line break is compared as Environment.NewLine.
            Assert.Equal("Enter your code\nto claim a reward".Replace("\n", Environment.NewLine), GameObject.Find("RedeemCodeL(Clone)").GetComponent<RedeemCodeScript>().titleText.text);
        }

        [Fact]
        public void J53_RedeemAsksTheServerAndTellsEachAnswer()
        {
            string codes = Path.Combine(Application.persistentDataPath, "codes.txt");
            // The second code is already marked as used.
            File.WriteAllLines(codes, new[] { "123456", "654321 used" });
            // The free-port probe is the same as in the image downloader test.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new RedeemServer.Server(codes, port);
            server.Start();
            // A background thread does not keep the process alive if Serve never returns.
            var serving = new Thread(server.Serve) { IsBackground = true };
            serving.Start();
            // The redeem panel sends its requests to this local server.
            Environment.SetEnvironmentVariable("PLAYER_REDEEM_URL", "http://127.0.0.1:" + port);
            try
            {
                var answers = new List<int>();
                GameSettingManager.Show(false, "p", "t", "f", null, null, answers.Add, false, m_Canvas);
                // Input that is not six digits is refused before any request is made.
                Do("wait 1\ntap redeemBtn\nwait 1\ntype inputBar 12ab56\ntap submitBtn");
                Assert.Contains("SDK: message Please enter the 6-digit code.", Log);
                foreach (string code in new[] { "111111", "654321", "123456" })
                {
                    int before = answers.Count;
                    Do("wait 0.5\ntype inputBar " + code + "\ntap submitBtn");
                    // Waits up to 500 frames of 10 ms, about 5 s, for the server's answer to each
                    // code.
                    for (int i = 0; i < 500 && answers.Count == before; i++) { Host.Frame(); Thread.Sleep(10); }
                }
                // The answers are 1 for an unknown code, 2 for a used code and 0 for a valid one.
                Assert.Equal(new[] { 1, 2, 0 }, answers);
                Assert.Contains("SDK: message This code is not valid.", Log);
                Assert.Contains("SDK: message This code has already been used.", Log);
                RedeemCodeScript redeem = UnityEngine.Object.FindObjectOfType<RedeemCodeScript>();
                Assert.True(redeem.congratContainer.gameObject.activeSelf);
                Assert.Equal("congrats_en", redeem.congratImg.texture.name);
                // The server rewrites the file to mark the redeemed code as used.
                Assert.Equal(new[] { "123456 used", "654321 used" }, File.ReadAllLines(codes));
            }
            finally
            {
                // Stopping in finally ends the serving thread even when an assertion fails; the
                // Join is bounded to 5 s.
                server.Stop();
                serving.Join(5000);
            }
        }

        [Fact]
        public void J54_NoticeShowsItsTexturesAndGoNowCallsBack()
        {
            Texture2D main = new Texture2D(8, 8), title = new Texture2D(8, 8), info = new Texture2D(8, 8);
            int go = 0;
            ShowNotifyScript notice = ShowNotifyManager.Show(main, title, info, () => go++, m_Canvas);
            Assert.Same(main, notice.mainImage.texture);
            Assert.Same(title, notice.title.texture);
            Assert.Same(info, notice.info.texture);
            Do("wait 1.5\ntap goBtn");
            Assert.Equal("Go now", notice.btnText.text);
            Assert.Equal(1, go);
        }

        [Fact]
        public void J55_PhotoViewerCallsBackAndPaysTheShareRewardOnceADay()
        {
            var calls = new List<string>();
            int rewarded = 0;
            // A local function builds a new viewer with the same arguments and callbacks.
            ViewScreenPhotoScript Show() => ViewScreenPhotoManager.Show(new Texture2D(1600, 900), new Texture2D(8, 8),
                t => calls.Add("show"), t => calls.Add("save"), t => calls.Add("share"), () => rewarded++, m_Canvas);
            ViewScreenPhotoScript viewer = Show();
            // The share bubble shows on the first open of the day.
            Assert.True(viewer.bubble.gameObject.activeSelf);
            // A pause and resume without sharing pays nothing.
            Do("wait 1\npause\nresume");
            Assert.Equal(0, rewarded);
            Do("tap showBtn\ntap saveBtn\ntap shareBtn\npause\nresume");
            Assert.Equal(new[] { "show", "save", "share" }, calls);
            Assert.Equal("Share", viewer.shareBtn.label.text);
            // Sharing and then coming back pays once.
            Assert.Equal(1, rewarded);
            viewer.Close();
            Do("wait 0.5\npause\nresume");
            Assert.False(viewer);
            // A second viewer on the same day hides the bubble and pays nothing more.
            Assert.False(Show().bubble.gameObject.activeSelf);
            Do("wait 1\npause\nresume");
            Assert.Equal(1, rewarded);
        }

        [Fact]
        public void J57_TextsFollowTheChannelLanguageAndAMissingKeyIsLogged()
        {
            // With no language variable set, the texts are English and the font is the bold
            // SourceHanSansSC face.
            Assert.Equal("Go now", I18N.Get("GO_NOW"));
            Assert.Equal("SourceHanSansSC-Bold", I18N.Font().name);
            // The variable is read again after it is set, so the switch to Chinese takes effect.
            Environment.SetEnvironmentVariable("PLAYER_LANGUAGE", "Chinese");
            Assert.Equal("立即前往", I18N.Get("GO_NOW"));
            Assert.True(I18N.isChinese);
            // A missing key gives an empty string and an error line in the log.
            Assert.Equal("", I18N.Get("NO_SUCH_KEY"));
            Assert.Contains("E: No text for :NO_SUCH_KEY", Log);
        }
    }
}
