// Scene 3 (Drawing): the coloring game — ColoringController with four pictures of two parts each, the draw camera that
// paints stroke sprites into the touched part's render texture, the save camera, palette, tools, locks and the star.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static partial class Build
    {
        /// <summary>
        /// Layer 9 separates the strokes from everything else: the main camera draws every layer
        /// but this one, and the draw camera draws only this one.
        /// </summary>
        const int DrawLayer = 9;

        /// <summary>
        /// Ties build index 3 and the name Drawing to the builder below; it is called from
        /// RegisterAll in Build.cs.
        /// </summary>
        static partial void RegisterDrawing() => SceneManager.Register(3, "Drawing", Drawing);

        static void Drawing()
        {
            // The main camera object also carries ColoringSave, but ColoringSave is pointed at the
            // separate save camera below.
            var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(ColoringSave));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            // ~(1 << 9) sets every mask bit except bit 9, so the stroke sprites never appear in
            // the game view.
            cam.GetComponent<Camera>().cullingMask = ~(1 << DrawLayer);
            var c = Make("ColoringController", null, typeof(ColoringController)).GetComponent<ColoringController>();
            c.gameCamera = cam.GetComponent<Camera>();

            // The draw camera sees only the stroke sprites and keeps what its target holds; the save camera sees the parts.
            c.drawCamera = Make("DrawCamera", null, typeof(Camera)).GetComponent<Camera>();
            c.drawCamera.clearFlags = CameraClearFlags.Depth;
            c.drawCamera.cullingMask = 1 << DrawLayer;
            c.saveCamera = Make("SaveCamera", null, typeof(Camera)).GetComponent<Camera>();
            c.saveCamera.backgroundColor = Color.white;
            // A mask of 1 is layer 0 only; the parts made by Make stay on that default layer,
            // while the stroke templates are moved to layer 9.
            c.saveCamera.cullingMask = 1;
            // Disabled, so Unity does not render it each frame on its own.
            c.saveCamera.enabled = false;
            c.save = cam.GetComponent<ColoringSave>();
            c.save.cam = c.saveCamera;
            c.save.imageName = "Picture";
            var background = Make("Background", null, typeof(ColoringBackground)).GetComponent<ColoringBackground>();
            // A blank 1920 by 1080 texture for the background, which is also given the game
            // camera.
            background.tex = new Texture2D(1920, 1080) { name = "background" };
            background.gameCam = c.gameCamera;
            // The circle's pivot is its centre; the rect's pivot is the middle of its left edge,
            // so scaling the rect along x lengthens it from that end only.
            c.prefabDrawCircle = Stroke("DrawCircle", new Vector2(0.5f, 0.5f));
            c.prefabDrawRect = Stroke("DrawRect", new Vector2(0f, 0.5f));
            c.drawSize = 20f;

            // Four slots each for pictures and their canvas parts, matching the loop count and the
            // four camera sizes.
            c.pictures = new GameObject[4];
            c.pictureCanvases = new GameObject[4];
            c.pictureCamSizes = new[] { 2f, 2f, 2f, 2f };
            // One material and one unit quad, with corners at ±0.5, are shared by every part of
            // every picture.
            var material = new Material(Shader.Find("Coloring")) { name = "Coloring" };
            var quad = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(0.5f, 0.5f), new Vector3(-0.5f, 0.5f) } };
            for (int i = 0; i < 4; i++)
            {
                var picture = Make("Picture" + i, null, typeof(PictureDrawArea));
                Make("Frame", picture.transform);
                var area = Make("DrawArea", picture.transform, typeof(BoxCollider2D));
                // The draw area sits at local z 1, behind the parts at z 0; its 2.56 square
                // matches the Canvas part's collider, 256 / 100.
                area.transform.localPosition = new Vector3(0f, 0f, 1f);
                area.GetComponent<BoxCollider2D>().size = new Vector2(2.56f, 2.56f);
                picture.GetComponent<PictureDrawArea>().drawAreaCollider = area.GetComponent<BoxCollider2D>();
                var parts = Make("Parts", picture.transform).transform;
                // Only the Canvas part is kept in pictureCanvases; the Corner part is stored in no
                // field here.
                c.pictureCanvases[i] = Part("Canvas", parts, Vector2.zero, 256, material, quad);
                // Corner is 128 pixels, so 1.28 units; centred at (0.64, 0.64), it covers x and y
                // from 0 to 1.28, the upper right quarter of the Canvas part's -1.28 to 1.28.
                Part("Corner", parts, new Vector2(0.64f, 0.64f), 128, material, quad);
                picture.SetActive(false);
                c.pictures[i] = picture;
            }

            var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(EventSystem), typeof(BannerLogic));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            Transform ui = canvas.transform;

            c.uiSelection = Rect("Selection", ui, 0, 0, 1920, 1080).gameObject;
            Btn("Back", c.uiSelection.transform, -850, 450, c, nameof(ColoringController.Back));
            c.pictureButtons = new Button[4];
            c.pictureLocks = new bool[4];
            var stars = new System.Collections.Generic.List<Image>();
            for (int i = 0; i < 4; i++)
            {
                // Picture buttons get no target or method here; the star, icon and lock images are
                // added as their children.
                var b = Btn("Picture" + i, c.uiSelection.transform, -600 + i * 400, 0, null, null);
                stars.Add(Rect("Star", b.transform, 60, 60, 60, 60, typeof(Image)).GetComponent<Image>());
                stars[i].gameObject.SetActive(false);
                Rect("Icon", b.transform, 0, 0, 120, 120, typeof(Image));
                Rect("Lock", b.transform, 0, 0, 80, 80, typeof(Image)).gameObject.SetActive(i >= 2); // pictures 2 and 3 start locked
                c.pictureButtons[i] = b;
            }
            // The list holds one hidden star per picture button, in button order, and is stored by
            // name through Set.
            Set(c, "starIcons", stars);

            c.uiGame = Rect("GameUi", ui, 0, 0, 1920, 1080).gameObject;
            Transform game = c.uiGame.transform;
            Btn("Done", game, 850, 450, c, nameof(ColoringController.Done));
            Btn("BackToSelection", game, -850, 450, c, nameof(ColoringController.BackSelection));
            Btn("Clear", game, 850, -450, c, nameof(ColoringController.Clear));
            // Save is only an Image, with no Button added here, unlike the tool buttons.
            c.btnSave = Rect("Save", game, 650, 450, 120, 120, typeof(Image)).gameObject;
            c.btnBrush = Btn("Brush", game, -850, 200, c, nameof(ColoringController.Brush));
            c.btnBucket = Btn("Bucket", game, -850, 0, c, nameof(ColoringController.Bucket));
            c.btnEraser = Btn("Eraser", game, -850, -200, c, nameof(ColoringController.Eraser));
            // Each tool button gets an empty On child as its marker.
            c.goBrush = Make("BrushOn", c.btnBrush.transform, typeof(RectTransform));
            c.goBucket = Make("BucketOn", c.btnBucket.transform, typeof(RectTransform));
            c.goEraser = Make("EraserOn", c.btnEraser.transform, typeof(RectTransform));
            c.colors = Rect("Colors", game, 850, 0, 120, 800, typeof(VerticalLayoutGroup));
            // Eight colours; drawColor starts at the first of them, red.
            c.colorsList = new[] { Color.red, new Color(1f, 0.5f, 0f), new Color(1f, 1f, 0f), Color.green, new Color(0f, 1f, 1f), Color.blue, new Color(1f, 0f, 1f), Color.black };
            c.drawColor = Color.red;
            var color = Rect("Color", null, 0, 0, 100, 100, typeof(Image), typeof(Button), typeof(ColoringPalette)).gameObject;
            // The swatch template is given its own Button as btn before Host.MakePrefab gets it.
            color.GetComponent<ColoringPalette>().btn = color.GetComponent<Button>();
            c.prefabColor = Host.MakePrefab(color);
            c.paletteMark = Rect("PaletteMark", c.colors, 0, 0, 100, 100);
            var starButton = Rect("StarButton", game, 0, 400, 120, 120, typeof(CollectableStarButton)).GetComponent<CollectableStarButton>();
            var starBtn = Btn("Star", starButton.transform, 0, 0, null, null);
            Set(starButton, "starButton", starBtn);
            var glow = Rect("Glow", starButton.transform, 0, 0, 200, 200, typeof(Image)).GetComponent<Image>();
            // The glow is made after the Star button and draws over it; without raycasts, it lets
            // clicks reach the button.
            glow.raycastTarget = false;
            Set(starButton, "glow", glow);
            Set(starButton, "clickFxPrefab", Fx("StarClickFx"));
            Set(starButton, "mainCamera", c.gameCamera);
            Set(c, "starButton", starButton);
            starButton.gameObject.SetActive(false);
            // The game UI starts hidden, so the selection UI is what shows when the scene opens.
            c.uiGame.SetActive(false);
            // Made last under the UI canvas, the fade draws over both screens, and with raycasts
            // off it lets clicks through.
            c.imgFade = Rect("Fade", ui, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
            c.imgFade.raycastTarget = false;
        }

        /// <summary>A stroke template on the draw layer: a white 1.28-unit square sprite with the given pivot.</summary>
        static GameObject Stroke(string name, Vector2 pivot)
        {
            var go = Make(name, null, typeof(SpriteRenderer));
            go.layer = DrawLayer;
            // Texture2D.whiteTexture is 4 by 4 pixels; at 4 / 1.28 = 3.125 pixels per unit, the
            // sprite is 4 / 3.125 = 1.28 units wide.
            go.GetComponent<SpriteRenderer>().sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), pivot, 4f / 1.28f);
            return Host.MakePrefab(go);
        }

        /// <summary>A square ColoringPart with its collider and its mesh (the part scales the mesh to its texture).</summary>
        static GameObject Part(string name, Transform parent, Vector2 position, int size, Material material, Mesh quad)
        {
            var go = Make(name, parent, typeof(BoxCollider2D), typeof(ColoringPart));
            go.transform.localPosition = position;
            // The collider's side is size / 100 units: 256 gives 2.56, and 128 gives 1.28.
            go.GetComponent<BoxCollider2D>().size = Vector2.one * (size / 100f);
            var part = go.GetComponent<ColoringPart>();
            // Each part gets a new texture of size by size pixels, named after the part.
            part.texture = new Texture2D(size, size) { name = name };
            part.originalMaterial = material;
            var mesh = Make("Mesh", go.transform, typeof(MeshFilter), typeof(MeshRenderer));
            mesh.GetComponent<MeshFilter>().sharedMesh = quad;
            // rend is the renderer of the child Mesh object, not one on the part itself.
            part.rend = mesh.GetComponent<MeshRenderer>();
            return go;
        }
    }
}
