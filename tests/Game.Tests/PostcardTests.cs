using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job J48: the hat decorating game (scene 5) driven through the Player.</summary>
    public class PostcardTests
    {
        [Fact]
        public void J48_ADecoratedHatIsSentToAPetAsItsPicture()
        {
            using var run = new PlayerRun();
            run.Adults(",\"Coins\":60", "", ("StrawberryFluff", 3f, -1f));
            // The party hat by the ad, back, the cap for 50 coins; the third sticker (blue, ad-locked) unlocked and a stamp
            // pulled up from it let go off the hat; the first (red) tapped onto the hat's centre and that stamp dragged to its
            // upper right; the second (green) tapped onto the centre; sent to StrawberryFluff.
            string output = run.Run("wait 3.3\ntap Play\nwait 2\ntap Games\nwait 1\ntap PlayPostcard\nwait 3\ntap HatPartyHat\nwait 0.2\n" +
                "dump DisplayHat\ntap Back\nwait 0.2\ntap HatCap\nwait 0.2\ntap 640 140\nwait 0.2\ndrag 640 140 640 900 0.5\n" +
                "wait 0.2\ntap 240 140\nwait 0.2\ndrag 960 540 1060 600 0.5\nwait 0.2\ntap 440 140\nwait 0.2\ndump\nprefs\ntap Send\nwait 0.2\ntap SendStrawberryFluff\nwait 4\ndump Hat");
            int back = output.IndexOf("> tap SendStrawberryFluff", StringComparison.Ordinal);
            string game = output.Substring(0, back);
            Assert.DoesNotContain("Exception", game);
            Assert.Contains("scene 5 PostCard loaded", game);
            Assert.Contains("SDK: reward video GetFreeHat_2", game);
            Assert.Contains("sprite = HatPartyHat", game);
            Assert.Contains("SDK: reward video GetFreeSticker_2", game);
            Assert.Contains("Coins = 10", game);
            Assert.Equal(2, game.Split("Stamp(Clone) [").Length - 1);
            Assert.Contains("scene 1 Game loaded", output.Substring(back));
            Assert.Contains("sharedMaterial = Postcard(Clone)", output.Substring(output.IndexOf("> dump Hat", StringComparison.Ordinal)));

            var hat = new Texture2D(2, 2);
            Assert.True(hat.LoadImage(File.ReadAllBytes(Path.Combine(run.Data, "HatStrawberryFluff.png"))));
            Assert.Equal((256, 256), (hat.width, hat.height));
            Assert.Equal(Color.white, hat.GetPixel(20, 20));
            Assert.Equal(Color.green, hat.GetPixel(128, 128));
            Assert.Equal(Color.red, hat.GetPixel(220, 183));
            Assert.Equal(Color.white, hat.GetPixel(220, 128));
        }
    }

    [Collection("Engine")]
    public class PostcardStickerTests
    {
        [Fact]
        public void J48_AStickerImageTakesItsSpritesAspectRatio()
        {
            using var game = new InProcessGame();
            SceneManager.LoadScene(5);
            Host.Frame();
            Sprite Sized(int w, int h) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            PostcardController postcard = PostcardController.instance;
            postcard.stickerSprites[0] = Sized(96, 64);
            postcard.stickerSprites[1] = Sized(64, 96);
            Host.Frame();
            postcard.SelectHat(0);
            Host.Run(0.1f);
            Assert.Equal(new Vector2(180f, 120f), ((RectTransform)postcard.stickerButtons[0].img.transform).sizeDelta);
            Assert.Equal(new Vector2(120f, 180f), ((RectTransform)postcard.stickerButtons[1].img.transform).sizeDelta);
        }
    }
}
