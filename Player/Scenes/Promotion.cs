// The more-games promotion and the 002_part modules: the Resources assets their calls load (blank), and the
// objects a host gives those calls: an outfit skeleton with an atlas, slots and skins, and a drawing board mesh.
using System.Collections.Generic;
using ContainerCoreMain;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        static partial void RegisterPromotion()
        {
            foreach (string mark in new[] { "ad", "adcn" })
                Resources.Register(mark, () => new Texture2D(64, 32) { name = mark });
            foreach (string side in new[] { "L", "P" })
            {
                Resources.Register("InterstitialPanelPic_" + side, () => Interstitial("InterstitialPanelPic_" + side, typeof(InterstitialPicPanel)));
                Resources.Register("InterstitialPanelVid_" + side, () => Interstitial("InterstitialPanelVid_" + side, typeof(InterstitialVideoPanel)));
            }
            // the drawing board's brush and clearing texture: white, tinted by the paint colour
            Resources.Register("Textures/none_texture", () => Filled(32, 32, Color.white, "none_texture"));
            // DynamicAssetManager reads PNG bytes from TextAssets ("hat.png.bytes" in a bundle, "hat.png" in Resources)
            Resources.Register("Cloth/hat.png", () => new TextAsset(Filled(8, 8, Color.red, "hat").EncodeToPNG()) { name = "hat.png" });
        }

        /// <summary>An interstitial panel template: the panel and a RawImage child showing the promoted game's banner.</summary>
        static GameObject Interstitial(string name, System.Type panel)
        {
            GameObject go = Make(name, null, typeof(RectTransform), panel);
            Make("Banner", go.transform, typeof(RectTransform), typeof(RawImage));
            return Host.MakePrefab(go);
        }

        /// <summary>A texture of one colour.</summary>
        public static Texture2D Filled(int width, int height, Color color, string name)
        {
            var tex = new Texture2D(width, height) { name = name };
            var pixels = new Color[width * height];
            System.Array.Fill(pixels, color);
            tex.SetPixels(pixels);
            return tex;
        }

        /// <summary>
        /// A Spine outfit on a 64x32 atlas page: slot "hat" (a region attachment of skin "plain", shown first, or of
        /// skin "red") and slot "shirt" (a mesh attachment of the default skin); a SkeletonAnimation with its MeshRenderer.
        /// </summary>
        public static SkeletonAnimation Outfit(Transform parent)
        {
            var material = new Material(Shader.Find("Spine/Skeleton")) { name = "outfit", mainTexture = new Texture2D(64, 32) { name = "outfit" } };
            var page = new AtlasPage { name = "outfit.png", rendererObject = material, width = 64, height = 32 };
            AtlasRegion Region(string name, int x) => new AtlasRegion
            {
                page = page, name = name, x = x, width = 32, height = 32, originalWidth = 32, originalHeight = 32,
                u = x / 64f, v = 1f, u2 = (x + 32) / 64f, v2 = 0f,
            };
            var regions = new List<AtlasRegion> { Region("hat", 0), Region("shirt", 32), Region("hat_red", 0) };
            var atlas = ScriptableObject.CreateInstance<SpineAtlasAsset>();
            atlas.materials = new[] { material };
            atlas.atlas = new Atlas(new List<AtlasPage> { page }, regions);

            SkeletonData data = SkeletonData.Create("outfit", new[] { "plain", "red" }, new[] { "hat", "shirt" });
            data.FindSlot("hat").AttachmentName = "hat";
            data.FindSlot("shirt").AttachmentName = "shirt";
            RegionAttachment Hat(AtlasRegion region)
            {
                var hat = new RegionAttachment("hat") { Path = region.name, Width = 32f, Height = 32f };
                hat.SetUVs(region.u, region.v, region.u2, region.v2, false);
                hat.RendererObject = region;
                hat.UpdateOffset();
                return hat;
            }
            var shirt = new MeshAttachment("shirt")
            {
                RendererObject = regions[1], Path = "shirt", Vertices = new[] { -16f, -16f, 16f, -16f, 16f, 16f, -16f, 16f },
                WorldVerticesLength = 8, Triangles = new[] { 0, 1, 2, 0, 2, 3 }, HullLength = 8,
                RegionUVs = new[] { 0f, 1f, 1f, 1f, 1f, 0f, 0f, 0f }, RegionU = 0.5f, RegionV = 1f, RegionU2 = 1f, RegionV2 = 0f,
            };
            shirt.UpdateUVs();
            data.FindSkin("plain").SetAttachment(0, "hat", Hat(regions[0]));
            data.DefaultSkin.SetAttachment(1, "shirt", shirt);
            data.FindSkin("red").SetAttachment(0, "hat", Hat(regions[2]));

            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.atlasAssets = new AtlasAssetBase[] { atlas };
            asset.skeletonData = data;
            GameObject go = Make("Outfit", parent, typeof(MeshRenderer), typeof(MeshFilter));
            go.GetComponent<MeshRenderer>().sharedMaterial = material;
            var skeleton = go.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = asset;
            skeleton.initialSkinName = "plain";
            skeleton.Initialize(false);
            return skeleton;
        }

        /// <summary>An LBDrawingboard on a 4x4 quad (uv 0..1) in the xy plane, with a renderer and a non-convex MeshCollider.</summary>
        public static LBDrawingboard DrawingBoard(Transform parent)
        {
            var mesh = new Mesh
            {
                name = "board",
                vertices = new[] { new Vector3(-2f, -2f, 0f), new Vector3(2f, -2f, 0f), new Vector3(2f, 2f, 0f), new Vector3(-2f, 2f, 0f) },
                uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) },
                triangles = new[] { 0, 2, 1, 0, 3, 2 },
            };
            GameObject go = Make("Board", parent, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = mesh;
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "board" };
            go.AddComponent<MeshCollider>();
            return go.AddComponent<LBDrawingboard>();
        }
    }
}
