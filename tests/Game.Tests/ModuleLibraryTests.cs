/*
 * Drives library components directly inside an in-process engine host: a texture cache, an HTTP
 * image downloader served by a local HttpListener, a drawing board's fill ratio, and three Spine
 * outfit changers. Each test holds an InProcessGame in a using block. Host.Frame and Host.Run
 * advance the engine, so that deferred work such as texture release, downloads and component
 * start-up completes before the assertions. The tests share engine-wide state, such as
 * DynamicAssetManager.Instance, the camera list and RenderTexture.active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Spine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;
using UnityEngine;
using Xunit;
using Build = Player.Scenes.Build;

namespace Game.Tests
{
    /// <summary>
    /// xUnit never runs tests of the same collection in parallel, so engine-wide state is not
    /// touched by two tests at once.
    /// </summary>
    [Collection("Engine")]
    public class ModuleLibraryTests
    {
        [Fact]
        public void J58_TextureCacheDecodesCountsAndReleasesTextures()
        {
            using var game = new InProcessGame();
            DynamicAssetManager cache = DynamicAssetManager.Instance;
            Texture2D hat = cache.GetTexture("Cloth/hat.png.bytes", false, "Hat");
            // The texture is decoded to 8×8 and named after the last path segment.
            Assert.Equal((8, 8, "hat.png.bytes"), (hat.width, hat.height, hat.name));
            Assert.Equal(new Color(1f, 0f, 0f, 1f), hat.GetPixel(4, 4));
            // A repeated request returns the same instance and adds a reference, giving the count
            // of 2 checked below.
            Assert.Same(hat, cache.GetTexture("Cloth/hat.png.bytes", false));
            Assert.Contains("References: 2", cache.LogStatusInfo());

            // Each RemoveTexture drops one reference. Release happens later, so Host.Run gives it
            // time before the check.
            cache.RemoveTexture("Cloth/hat.png.bytes", false);
            Host.Run(2.5f);
            Assert.True(hat != null, "a texture still referenced once was released");
            cache.RemoveTexture("Cloth/hat.png.bytes", false);
            Host.Run(2.5f);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // texture was released.
            Assert.True(hat == null, "a texture no longer referenced was kept");
            Assert.Contains("Total Textures: 0", cache.LogStatusInfo());

            // A missing file gives null plus an error line in the log.
            Assert.Null(cache.GetTexture("Cloth/missing.png.bytes", false));
            Assert.Contains("E: Load Faild:Cloth/missing.png.bytes", game.Log);
        }

        [Fact]
        public void J58_ImageDownloaderHandsDownloadsToTheirCallbacksAndReportsErrors()
        {
            using var game = new InProcessGame();
            int port;
            // Binding port 0 lets the OS pick a free port. The listener is stopped so that
            // HttpListener can take that port.
            using (var probe = new TcpListener(IPAddress.Loopback, 0)) { probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); }
            string root = "http://127.0.0.1:" + port + "/";
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            var images = new Dictionary<string, byte[]> { ["/a.png"] = Build.Filled(4, 4, Color.green, "a").EncodeToPNG(), ["/b.png"] = Build.Filled(2, 3, Color.blue, "b").EncodeToPNG() };
            // The server loop runs in the background. When the listener is stopped or disposed at
            // the end of the test, GetContextAsync throws one of the two caught exceptions and the
            // loop returns.
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await server.GetContextAsync(); } catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
                    // A known path is answered with its PNG bytes; any other path gets 404.
                    if (images.TryGetValue(c.Request.Url.AbsolutePath, out byte[] png)) c.Response.OutputStream.Write(png);
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            });

            ImageDownloader downloader = ImageDownloader.Instance;
            Texture2D a = null, b = null;
            string error = null;
            downloader.OnError = (request, message) => error = request.url + " " + message;
            downloader.GetOne(root + "a.png", t => a = t);
            // Only one callback is passed, for b.png. c.png has no file on the server, so it
            // becomes the error case.
            downloader.GetAll(new List<string> { root + "b.png", root + "c.png" }, new List<Action<Texture2D>> { t => b = t });
            var clock = Stopwatch.StartNew();
            // Frames are pumped until all three results arrive or 10 s pass; the sleep gives the
            // server thread time. On timeout a null texture makes the asserts below throw.
            while ((a == null || b == null || error == null) && clock.ElapsedMilliseconds < 10000) { Host.Frame(); Thread.Sleep(2); }

            Assert.Equal((4, 4), (a.width, a.height));
            Assert.Equal(Color.green, a.GetPixel(1, 1));
            Assert.Equal((2, 3), (b.width, b.height));
            // The error text is the URL followed by the message the downloader passed, here the
            // HTTP status line.
            Assert.Equal(root + "c.png HTTP/1.1 404 Not Found", error);
            Assert.Contains("Start: " + root + "a.png", game.Log);
        }

        [Fact]
        public void J59_DrawingBoardFillRatioRisesWithStrokesAndClearResetsIt()
        {
            using var game = new InProcessGame();
            // The other cameras are switched off, and the new one is tagged MainCamera, so
            // Camera.main resolves to it.
            foreach (Camera other in Camera.allCameras) other.enabled = false;
            GameObject eye = Build.Make("BoardCamera", null, typeof(Camera));
            eye.tag = "MainCamera";
            var cam = eye.GetComponent<Camera>();
            cam.orthographic = false;
            eye.transform.position = new Vector3(0f, 0f, -10f);
            LBDrawingboard board = Build.DrawingBoard(null);
            // One frame lets the board set itself up before it is drawn on.
            Host.Frame();
            var scale = new Vector2(0.5f, 0.5f);

            // IsFinishDraw compares the painted share with a threshold. An empty board fails 0.01,
            // and one dot passes 0.01 but fails 0.02.
            Assert.False(board.IsFinishDraw(0.01f));
            Assert.True(board.DrawPoint(cam.WorldToScreenPoint(Vector3.zero), Color.blue, scale));
            Assert.True(board.IsFinishDraw(0.01f));
            Assert.False(board.IsFinishDraw(0.02f));
            // World x 3 lies off the board, so nothing is drawn and DrawPoint returns false.
            Assert.False(board.DrawPoint(cam.WorldToScreenPoint(new Vector3(3f, 0f, 0f)), Color.blue, scale));
            Assert.True(Painted(board) > 0);

            board.DrawLine(cam.WorldToScreenPoint(new Vector3(-1.9f, 0.5f, 0f)), cam.WorldToScreenPoint(new Vector3(1.9f, 0.5f, 0f)), Color.blue, scale);
            // A line across most of the board's width lifts the share past 8%.
            Assert.True(board.IsFinishDraw(0.08f));
            board.Clear();
            Assert.False(board.IsFinishDraw(0.01f));
            Assert.Equal(0, Painted(board));
        }

        /// <summary>Pixels of the board's render texture that differ from its clear colour.</summary>
        static int Painted(LBDrawingboard board)
        {
            // The board's material holds a RenderTexture. ReadPixels copies from
            // RenderTexture.active, so it is set for the copy and reset afterwards.
            var rt = (RenderTexture)board.GetComponent<Renderer>().material.mainTexture;
            var copy = new Texture2D(rt.width, rt.height);
            RenderTexture.active = rt;
            copy.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0);
            RenderTexture.active = null;
            int n = 0;
            // Both sides are compared as Color32, so the 8-bit rounding of the clear colour
            // matches the stored pixels.
            foreach (Color32 c in copy.GetPixels32()) if (!c.Equals((Color32)board.ClearColor)) n++;
            return n;
        }

        [Fact]
        public void J60_OutfitChangersPutTheNewAttachmentOrSkinOnTheSlot()
        {
            using var game = new InProcessGame();
            Texture2D blue = Build.Filled(16, 16, Color.blue, "blue");

            SkeletonAnimation first = Build.Outfit(null);
            var change = first.gameObject.AddComponent<SpineAttachmentChange>();
            // One frame lets the added component start.
            Host.Frame();
            Slot hat = first.Skeleton.FindSlot("hat"), shirt = first.Skeleton.FindSlot("shirt");
            Attachment plainHat = hat.Attachment;
            // Slots and sprites are paired by index. The hat keeps a region attachment and the
            // shirt a mesh attachment, and both now use the blue texture.
            change.ChangeTexture(first.Skeleton, first.GetComponent<MeshRenderer>(), new List<string> { "hat", "shirt" }, new List<Sprite> { Sprite.Create(blue, new Rect(0f, 0f, 16f, 16f), Vector2.zero), Sprite.Create(blue, new Rect(0f, 0f, 16f, 16f), Vector2.zero) });
            Assert.IsType<RegionAttachment>(hat.Attachment);
            Assert.Same(blue, hat.Attachment.GetMaterial().mainTexture);
            Assert.IsType<MeshAttachment>(shirt.Attachment);
            Assert.Same(blue, shirt.Attachment.GetMaterial().mainTexture);
            // A null sprite for a slot restores that slot's original attachment instance.
            change.ChangeTexture(first.Skeleton, first.GetComponent<MeshRenderer>(), "hat", null);
            Assert.Same(plainHat, hat.Attachment);

            SkeletonAnimation second = Build.Outfit(null);
            var change2 = second.gameObject.AddComponent<SpineAttachmentChange2>();
            Host.Frame();
            change2.ChangeSkin(second, "red");
            Assert.Equal("red", second.Skeleton.Skin.Name);
            Assert.Equal("hat_red", second.Skeleton.FindSlot("hat").Attachment.GetRegion().name);
            change2.ChangeTexture(second, "hat", blue);
            // The new attachment is named slot_texture, here "hat_blue".
            Assert.Equal("hat_blue", second.Skeleton.FindSlot("hat").Attachment.Name);
            Assert.Same(blue, second.Skeleton.FindSlot("hat").Attachment.GetMaterial().mainTexture);
            // The texture is loaded from the data's path, and the attachment is named slot_data,
            // here "shirt_hat".
            change2.ChangeTexture2(second, "shirt", new DynamicAssetData { name = "hat", path = "Cloth/hat.png.bytes" });
            Attachment cloth = second.Skeleton.FindSlot("shirt").Attachment;
            Assert.Equal("shirt_hat", cloth.Name);
            Assert.Equal("hat.png.bytes", cloth.GetMaterial().mainTexture.name);
            change2.ChangeSkin(second, "plain");
            // The custom hat survives the skin switch.
            Assert.Same(blue, second.Skeleton.FindSlot("hat").Attachment.GetMaterial().mainTexture);
            // The "plain" skin data still holds the original region, so the custom attachment was
            // not written into the shared skin.
            Assert.Equal("hat", second.Skeleton.Data.FindSkin("plain").GetAttachment(0, "hat").GetRegion().name);

            SkeletonAnimation third = Build.Outfit(null);
            var cover = third.gameObject.AddComponent<SpineClothRender>();
            Host.Frame();
            cover.ChangeTexture("hat", blue);
            // The frame lets SpineClothRender bake the hat into a RenderTexture that overrides the
            // atlas page material.
            Host.Frame();
            Material page = third.SkeletonDataAsset.atlasAssets[0].Materials.First();
            var baked = (RenderTexture)third.CustomMaterialOverride[page].mainTexture;
            var pixels = new Texture2D(baked.width, baked.height);
            RenderTexture.active = baked;
            pixels.ReadPixels(new Rect(0f, 0f, baked.width, baked.height), 0, 0);
            RenderTexture.active = null;
            // Pixel (10,10) lies inside the hat region and turns blue; (50,10) lies outside it and
            // keeps its colour.
            Assert.Equal(Color.blue, pixels.GetPixel(10, 10));
            Assert.NotEqual(Color.blue, pixels.GetPixel(50, 10));
            UnityEngine.Object.Destroy(third.gameObject);
            // Destroy is deferred, so the host must run before the baked texture is freed along
            // with the outfit.
            Host.Run(0.1f);
            Assert.True(baked == null, "the baked texture outlived its outfit");
        }
    }
}
