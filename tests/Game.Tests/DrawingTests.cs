using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job J47: the drawing game (scene 3) driven through the Player.</summary>
    public class DrawingTests
    {
        [Fact]
        public void J47_APaintedPictureIsSavedAndHungInTheRoom()
        {
            using var run = new PlayerRun();
            run.Adults("", ",\"AvailableDrawingStars\":\"[2]\"", ("MintDrop", 3f, -1f));
            // Picture 2 is locked (ad); the bucket in green (the palette's fourth button) on its corner part, a brush stroke in
            // blue (the sixth) across the canvas part at y -0.3, the eraser over its right half, the star, Done.
            string output = run.Run("wait 3.3\ntap Play\nwait 2\ntap Games\nwait 1\ntap PlayDrawing\nwait 3\ndump\ntap Picture2\nwait 0.5\n" +
                "tap Bucket\ntap 1800 590\ntap 1133 713\ntap Brush\ntap 1800 390\ndrag 690 459 1095 459 0.5\ntap Eraser\ndrag 960 459 1095 459 0.3\n" +
                "tap Star\nwait 0.2\nprefs\ntap Done\nwait 3\ndump Painting2");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("scene 3 Drawing loaded", output);
            string selection = output.Substring(output.IndexOf("> dump\n", StringComparison.Ordinal));
            Assert.Contains("Picture1 [Image, Button]\n        Icon [Image]\n      Picture2", selection); // the free ones show no lock
            Assert.Equal(2, selection.Split("        Lock [Image]\n").Length - 1);
            Assert.Contains("SDK: reward video GetFreePicture_2", output);
            Assert.Contains("AvailableDrawingStars = []", output);
            string room = output.Substring(output.IndexOf("> tap Done", StringComparison.Ordinal));
            Assert.Contains("scene 1 Game loaded", room);
            Assert.Contains("willDestroy = False", room);

            var picture = new Texture2D(2, 2);
            Assert.True(picture.LoadImage(File.ReadAllBytes(Path.Combine(run.Data, "Picture2.png"))));
            Assert.Equal((256, 256), (picture.width, picture.height));
            Assert.Equal(Color.green, picture.GetPixel(192, 192));
            Assert.Equal(Color.blue, picture.GetPixel(60, 98));
            Assert.Equal(Color.white, picture.GetPixel(160, 98));
            Assert.Equal(Color.white, picture.GetPixel(60, 30));
        }
    }
}
