// Stand-in for the Unity engine (UnityEngine.UI, with Canvas and CanvasGroup of UnityEngine): canvases laid out in screen pixels, graphics hit by rect, and the controls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    /// <summary>
    /// A UI root. A root screen-space canvas drives its own RectTransform (on wake and every frame): size = screen / scaleFactor,
    /// centred on the screen, scaled by scaleFactor, so a child's world position is its screen pixel (overlay), or its point on
    /// a plane in front of worldCamera (camera mode).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public bool overrideSorting;
        public int sortingOrder;
        [SerializeField] float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get => isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor;
            set => m_ScaleFactor = value;
        }

        public bool isRootCanvas => ParentCanvas() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); p != null; p = p.ParentCanvas()) c = p;
                return c;
            }
        }

        Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
                foreach (Canvas c in t.GetComponents<Canvas>())
                    if (c.enabled) return c;
            return null;
        }

        /// <summary>The canvas whose sortingOrder this one draws with (itself when root or overriding).</summary>
        internal Canvas SortingCanvas => isRootCanvas || overrideSorting ? this : ParentCanvas().SortingCanvas;

        /// <summary>Draw order of the root canvas among the scene objects (later = in front).</summary>
        internal int RenderOrder => Host.SceneObjects().ToList().IndexOf(rootCanvas.gameObject);

        /// <summary>The camera that sees this canvas's contents: null for overlay (world = screen pixels).</summary>
        internal Camera EventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                if (root.renderMode == RenderMode.ScreenSpaceOverlay || root.renderMode == RenderMode.ScreenSpaceCamera && root.worldCamera == null) return null;
                return root.worldCamera != null ? root.worldCamera : Camera.main;
            }
        }

        void Awake() => Drive();
        void OnEnable() => Drive();
        void Update() => Drive();
        void LateUpdate() => Drive();

        /// <summary>Lays out a root screen-space canvas to the screen (or the camera's view).</summary>
        internal void Drive()
        {
            if (renderMode == RenderMode.WorldSpace || !isRootCanvas || !(transform is RectTransform rt)) return;
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            if (scaler != null && scaler.enabled) m_ScaleFactor = scaler.ComputeScaleFactor();
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            float worldScale = s;
            rt.pivot = new Vector2(0.5f, 0.5f);
            if (cam == null)
            {
                rt.sizeDelta = new Vector2(Screen.width, Screen.height) / s;
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
            }
            else
            {
                float h = cam.pixelHeight > 0 ? cam.pixelHeight : 1f;
                float viewHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                worldScale = s * viewHeight / h;
                rt.sizeDelta = new Vector2(cam.pixelWidth, cam.pixelHeight) / s;
                rt.position = cam.transform.position + cam.transform.forward * planeDistance;
                rt.rotation = cam.transform.rotation;
            }
            Vector3 ps = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(Div(worldScale, ps.x), Div(worldScale, ps.y), Div(worldScale, ps.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    /// <summary>Fades and gates a UI subtree: interactable gates Selectables, blocksRaycasts hides graphics from raycasts.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }

        /// <summary>Walks up from t through enabled groups (stopping after one that ignores its parents); false when one fails the test.</summary>
        internal static bool Allow(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!test(g)) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) return true;
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Screen/rect geometry shared by the raycaster and the scroll view.</summary>
    internal static class UIGeometry
    {
        static Vector2 ToScreen(Vector3 world, Camera cam) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);

        /// <summary>True when the screen point lies inside the rect as drawn (corners projected to the screen).</summary>
        internal static bool Contains(RectTransform rt, Vector2 p, Camera cam)
        {
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            var s = new Vector2[4];
            for (int i = 0; i < 4; i++) s[i] = ToScreen(c[i], cam);
            float area = Cross(s[2] - s[0], s[3] - s[1]);
            if (Mathf.Abs(area) < 1e-6f) return false;
            for (int i = 0; i < 4; i++)
            {
                float cr = Cross(s[(i + 1) % 4] - s[i], p - s[i]);
                if (cr * area < 0f) return false;
            }
            return true;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        /// <summary>The screen point on the rect's plane, in the rect's local space.</summary>
        internal static bool ScreenToLocal(RectTransform rt, Vector2 screen, Camera cam, out Vector2 local)
        {
            local = Vector2.zero;
            Vector3 origin = cam == null ? new Vector3(screen.x, screen.y, 0f) : cam.ScreenPointToRay(screen).origin;
            Vector3 dir = cam == null ? Vector3.forward : cam.ScreenPointToRay(screen).direction;
            Vector3 n = rt.rotation * Vector3.back;
            float denom = Vector3.Dot(n, dir);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float d = Vector3.Dot(n, rt.position - origin) / denom;
            local = rt.InverseTransformPoint(origin + dir * d);
            return true;
        }

        internal static float Distance(RectTransform rt, Vector2 screen, Camera cam)
        {
            if (cam == null) return 0f;
            Ray ray = cam.ScreenPointToRay(screen);
            Vector3 n = rt.rotation * Vector3.forward;
            float denom = Vector3.Dot(n, ray.direction);
            return Mathf.Abs(denom) < 1e-6f ? 0f : Vector3.Dot(n, rt.position - ray.origin) / denom;
        }
    }

    /// <summary>Base of everything drawn on a canvas: color, material, raycast target.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        static Texture2D s_WhiteTexture;

        [SerializeField] protected Material m_Material;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        protected static Texture2D whiteTexture => s_WhiteTexture ??= Texture2D.whiteTexture;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
        public virtual Texture mainTexture => whiteTexture;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The nearest enabled Canvas above (or on) this object.</summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    foreach (Canvas c in t.GetComponents<Canvas>())
                        if (c.enabled) return c;
                return null;
            }
        }

        public virtual void SetNativeSize() { }

        /// <summary>Sets the rect to a native pixel size with the anchors collapsed (as SetNativeSize does).</summary>
        protected void SetSize(float w, float h)
        {
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
        }
    }

    /// <summary>
    /// Masking and clipping are absent here, so nothing ever cuts a graphic out of a raycast,
    /// unlike Unity, where a Mask or RectMask2D above a MaskableGraphic can.
    /// </summary>
    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                if (s != null && s.texture != null) return s.texture;
                return m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : whiteTexture;
            }
        }

        /// <summary>Pixel size of the shown sprite (sprite pixels per unit against the canvas's 100).</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null) return;
            // The divisor is fixed at 100 in this stub, whereas Unity divides by the canvas's
            // referencePixelsPerUnit (100 by default, but the CanvasScaler can change it).
            float ppu = s.pixelsPerUnit > 0f ? s.pixelsPerUnit / 100f : 1f;
            SetSize(s.rect.width / ppu, s.rect.height / ppu);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                return m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : whiteTexture;
            }
        }

        public override void SetNativeSize()
        {
            Texture t = mainTexture;
            if (t != null) SetSize(t.width, t.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };
    }

    /// <summary>Base of the controls: interactable (also gated by CanvasGroups), target graphic, colors.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        public Graphic targetGraphic
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>();
            set => m_TargetGraphic = value;
        }

        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allow(transform, g => g.interactable);

        // A control takes the press and hover of the pointers over it (as in Unity, which only changes its tint here;
        // nothing is drawn, so there is nothing else to do).
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    /// <summary>
    /// Only a left pointer click fires onClick in this stub; Unity's Button also fires it on the
    /// Submit event from keyboard or gamepad.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// This stub has no ToggleGroup, so setting isOn never turns other toggles off, unlike a Unity
    /// Toggle placed in a group.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    /// <summary>
    /// Pointer presses and drags never move this slider, and it has no maxValue property,
    /// wholeNumbers or direction; Unity's Slider has all of these.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value, m_Size = 0.2f;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting a new text shows it on textComponent and raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Drags move content (anchoredPosition) clamped to the viewport; no inertia or elasticity.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        /// <summary>
        /// This stub always clamps the content to the view, as Unity does only with
        /// MovementType.Clamped; Unity's default is Elastic, which lets the content overshoot and
        /// spring back, and it keeps inertia after a drag ends.
        /// </summary>
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public float scrollSensitivity = 1f;

        bool m_Dragging;
        Vector2 m_PointerStart, m_ContentStart, m_Velocity;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public void StopMovement() => m_Velocity = Vector2.zero;

        bool LocalCursor(PointerEventData data, out Vector2 local)
        {
            Canvas c = GetComponentInParent<Canvas>();
            return UIGeometry.ScreenToLocal(viewRect, data.position, c != null ? c.EventCamera : null, out local);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            if (!LocalCursor(eventData, out m_PointerStart)) return;
            m_ContentStart = content.anchoredPosition;
            m_Velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            if (!LocalCursor(eventData, out Vector2 local)) return;
            Vector2 before = content.anchoredPosition;
            Vector2 position = m_ContentStart + (local - m_PointerStart);
            SetContentPosition(position + Offset(position - before));
            float dt = Time.unscaledDeltaTime;
            if (dt > 0f) m_Velocity = (content.anchoredPosition - before) / dt;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (vertical && !horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (horizontal && !vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            Vector2 position = content.anchoredPosition + delta * scrollSensitivity;
            SetContentPosition(position + Offset(position - content.anchoredPosition));
        }

        void SetContentPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            content.anchoredPosition = position;
        }

        /// <summary>View and content bounds in the viewport's space; a content smaller than the view is widened around its pivot.</summary>
        void Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max)
        {
            Rect vr = viewRect.rect;
            viewMin = vr.min; viewMax = vr.max;
            min = max = Vector2.zero;
            if (content == null) return;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 c in corners)
            {
                Vector2 p = viewRect.InverseTransformPoint(c);
                min = Vector2.Min(min, p); max = Vector2.Max(max, p);
            }
            for (int a = 0; a < 2; a++)
            {
                float excess = (viewMax[a] - viewMin[a]) - (max[a] - min[a]);
                if (excess <= 0f) continue;
                float centre = (min[a] + max[a]) * 0.5f - excess * (content.pivot[a] - 0.5f);
                float half = (viewMax[a] - viewMin[a]) * 0.5f;
                min[a] = centre - half; max[a] = centre + half;
            }
        }

        /// <summary>The correction that keeps the content covering the view after moving it by delta.</summary>
        Vector2 Offset(Vector2 delta)
        {
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max);
            Vector2 offset = Vector2.zero;
            bool[] axes = { horizontal, vertical };
            for (int a = 0; a < 2; a++)
            {
                if (!axes[a]) continue;
                float lo = min[a] + delta[a], hi = max[a] + delta[a];
                if (lo > viewMin[a] + 0.001f) offset[a] = viewMin[a] - lo;
                else if (hi < viewMax[a] - 0.001f) offset[a] = viewMax[a] - hi;
            }
            return offset;
        }

        float GetNormalized(int a)
        {
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max);
            float hidden = (max[a] - min[a]) - (viewMax[a] - viewMin[a]);
            if (hidden <= 0f) return viewMin[a] > min[a] ? 1f : 0f;
            return (viewMin[a] - min[a]) / hidden;
        }

        void SetNormalized(float value, int a)
        {
            if (content == null) return;
            Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 min, out Vector2 max);
            float hidden = (max[a] - min[a]) - (viewMax[a] - viewMin[a]);
            float shift = viewMin[a] - value * hidden - min[a];
            if (Mathf.Abs(shift) <= 0.01f) return;
            Vector2 p = content.anchoredPosition;
            p[a] += shift;
            content.anchoredPosition = p;
            m_Velocity[a] = 0f;
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
    }

    /// <summary>
    /// Lays its active child rects out one after another from its top-left corner (Unity's default alignment), each keeping its
    /// size, with spacing between them; done each frame after Update, as Unity lays a canvas out before it is drawn.
    /// </summary>
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        internal abstract int Axis { get; }

        void LateUpdate()
        {
            float at = 0f;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform child) || !child.gameObject.activeSelf) continue;
                Vector2 size = child.rect.size;
                child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = size;
                Vector2 inset = Axis == 0 ? new Vector2(at, 0f) : new Vector2(0f, at);
                child.anchoredPosition = new Vector2(inset.x + size.x * child.pivot.x, -inset.y - size.y * (1f - child.pivot.y));
                at += size[Axis] + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int Axis => 0; }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int Axis => 1; }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        [Range(0f, 1f)] public float matchWidthOrHeight;

        /// <summary>ScaleWithScreenSize: 2^lerp(log2(w/refW), log2(h/refH), match); else scaleFactor.</summary>
        internal float ComputeScaleFactor()
        {
            // Only the match blend of ScaleWithScreenSize is done here; Unity also has the Expand
            // and Shrink screen match modes and a ConstantPhysicalSize mode.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f) return scaleFactor;
            float lw = Mathf.Log(Screen.width / referenceResolution.x, 2f), lh = Mathf.Log(Screen.height / referenceResolution.y, 2f);
            return Mathf.Pow(2f, Mathf.Lerp(lw, lh, matchWidthOrHeight));
        }
    }

    /// <summary>Finds the raycast-target graphics of its canvas under a screen point, front-most first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas canvas => GetComponent<Canvas>();

        public override Camera eventCamera => canvas != null ? canvas.EventCamera : null;

        internal override int SortOrderPriority => eventCamera == null && canvas != null ? canvas.SortingCanvas.sortingOrder : int.MinValue;
        internal override int RenderOrderPriority => eventCamera == null && canvas != null ? canvas.RenderOrder : int.MinValue;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            Canvas root = c.rootCanvas;
            root.Drive();
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            if (cam == null && (pos.x < 0f || pos.y < 0f || pos.x > Screen.width || pos.y > Screen.height)) return;
            var hits = new List<(Graphic g, int depth)>();
            int depth = 0;
            Collect(root.transform, c, pos, cam, hits, ref depth);
            int sortingOrder = c.SortingCanvas.sortingOrder;
            foreach (var h in hits.OrderByDescending(x => x.depth))
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = h.g.gameObject,
                    module = this,
                    distance = UIGeometry.Distance(h.g.rectTransform, pos, cam),
                    index = resultAppendList.Count,
                    depth = h.depth,
                    sortingOrder = sortingOrder,
                    screenPosition = pos,
                    worldPosition = h.g.transform.position,
                });
        }

        /// <summary>Pre-order walk of the root canvas (later = drawn in front), keeping this canvas's hit graphics.</summary>
        static void Collect(Transform t, Canvas c, Vector2 pos, Camera cam, List<(Graphic, int)> hits, ref int depth)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Graphic g in t.GetComponents<Graphic>())
            {
                if (!g.enabled) continue;
                depth++;
                // Graphics seen from behind (corners projected in the reverse winding) still count
                // as hits here, whereas Unity's GraphicRaycaster skips them by default through
                // ignoreReversedGraphics.
                if (g.raycastTarget && UIGeometry.Contains(g.rectTransform, pos, cam) && g.canvas == c && PassesFilters(g)) hits.Add((g, depth));
            }
            foreach (Transform child in t.m_Children.ToArray()) Collect(child, c, pos, cam, hits, ref depth);
        }

        /// <summary>CanvasGroups with blocksRaycasts off hide the graphic; the walk stops at a group ignoring its parents or an overriding canvas.</summary>
        static bool PassesFilters(Graphic g)
        {
            bool ignoreGroups = false;
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup grp in t.GetComponents<CanvasGroup>())
                {
                    if (!grp.enabled || ignoreGroups) continue;
                    if (!grp.blocksRaycasts) return false;
                    if (grp.ignoreParentGroups) ignoreGroups = true;
                }
                if (t.GetComponents<Canvas>().Any(cv => cv.enabled && cv.overrideSorting)) break;
            }
            return true;
        }
    }
}
