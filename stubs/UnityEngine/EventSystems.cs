// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer events from touches/mouse to the UI handlers under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) => m_EventSystem = eventSystem;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float distance;
        public int index;
        public int depth;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        /// <summary>Overlay canvases sort by their sorting order and draw order before anything seen through a camera.</summary>
        internal virtual int SortOrderPriority => int.MinValue;
        internal virtual int RenderOrderPriority => int.MinValue;
    }

    /// <summary>
    /// Does the input module's job in its Update (only the current system): the touches of the frame (else the mouse button 0)
    /// are raycast through every GraphicRaycaster and sent as enter/exit, down, up, click, begin-drag, drag and end-drag
    /// to the handlers found by walking up from the front-most hit.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem() => Host.Resetting += () => s_Systems.Clear();

        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        [SerializeField] int m_DragThreshold = 10;
        readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();
        readonly List<RaycastResult> m_Results = new List<RaycastResult>();

        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }

        void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }

        void OnDisable()
        {
            s_Systems.Remove(this);
            foreach (PointerEventData data in m_Pointers.Values.ToArray()) Drop(data);
        }

        void Update()
        {
            if (current != this) return;
            // Only mouse button 0 is followed, and only from its press to its release, so moving
            // the mouse without pressing sends no enter or exit and the wheel sends no scroll,
            // unlike Unity's input module, which also handles the other buttons, hover and scroll.
            if (Input.touchCount > 0)
            {
                foreach (Touch t in Input.touches)
                    Process(t.fingerId, t.position, t.phase == TouchPhase.Began, t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            }
            else if (Input.GetMouseButtonDown(0) || m_Pointers.ContainsKey(-1))
                Process(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
        }

        void Process(int id, Vector2 position, bool pressed, bool released)
        {
            m_Pointers.TryGetValue(id, out PointerEventData data);
            if (pressed)
            {
                if (data != null) Drop(data);
                data = new PointerEventData(this) { pointerId = id, position = position };
                m_Pointers[id] = data;
                Raycast(data);
                Press(data);
            }
            else
            {
                if (data == null) return;
                data.delta = position - data.position;
                data.position = position;
                Raycast(data);
            }
            if (released) { Release(data); return; }
            ExitEnter(data, data.pointerCurrentRaycast.gameObject);
            Drag(data);
        }

        void Raycast(PointerEventData data)
        {
            RaycastAll(data, m_Results);
            data.pointerCurrentRaycast = m_Results.Count > 0 ? m_Results[0] : default;
        }

        void Press(PointerEventData data)
        {
            GameObject over = data.pointerCurrentRaycast.gameObject;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            ExitEnter(data, over);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data)) ?? GetEventHandler<IPointerClickHandler>(over);
            // Each press counts as one click, unlike Unity's input module, which raises clickCount
            // for presses that follow a click within a short time.
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;
            data.pointerPress = pressed;
            data.rawPointerPress = over;
            data.pointerDrag = GetEventHandler<IDragHandler>(over);
        }

        void Drag(PointerEventData data)
        {
            if (data.pointerDrag == null || data.delta.sqrMagnitude <= 0f) return;
            if (!data.dragging && (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= (float)m_DragThreshold * m_DragThreshold))
            {
                Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                data.dragging = true;
            }
            if (!data.dragging) return;
            if (data.pointerPress != data.pointerDrag)
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        void Release(PointerEventData data)
        {
            GameObject over = data.pointerCurrentRaycast.gameObject;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (data.pointerPress != null && data.eligibleForClick && data.pointerPress == GetEventHandler<IPointerClickHandler>(over))
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            // No drop event is sent to the object under the pointer, unlike Unity's input module,
            // which sends one there before end-drag when a drag ends.
            if (data.pointerDrag != null && data.dragging) Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.eligibleForClick = false;
            data.pointerPress = data.rawPointerPress = data.pointerDrag = null;
            data.dragging = false;
            // The mouse pointer also leaves every hovered object on release, while Unity keeps
            // mouse hover on the object under the pointer after the button comes up.
            ExitEnter(data, null);
            m_Pointers.Remove(data.pointerId);
        }

        /// <summary>Forgets a pointer without up or click (a new press on it, or the system going away): only exits are sent.</summary>
        void Drop(PointerEventData data)
        {
            ExitEnter(data, null);
            m_Pointers.Remove(data.pointerId);
        }

        /// <summary>Exit to the objects the pointer left and enter to those it reached, up to their common parent.</summary>
        static void ExitEnter(PointerEventData data, GameObject target)
        {
            if (target == null || data.pointerEnter == null)
            {
                foreach (GameObject h in data.hovered.ToArray()) Execute<IPointerExitHandler>(h, x => x.OnPointerExit(data));
                data.hovered.Clear();
                if (target == null) { data.pointerEnter = null; return; }
            }
            if (data.pointerEnter == target) return;
            Transform common = null;
            if (data.pointerEnter != null)
                for (Transform t = target.transform; t != null && common == null; t = t.parent)
                    if (data.pointerEnter.transform.IsChildOf(t)) common = t;
            if (data.pointerEnter != null)
                for (Transform t = data.pointerEnter.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerExitHandler>(t.gameObject, x => x.OnPointerExit(data));
                    data.hovered.Remove(t.gameObject);
                }
            data.pointerEnter = target;
            for (Transform t = target.transform; t != null && t != common; t = t.parent)
            {
                Execute<IPointerEnterHandler>(t.gameObject, x => x.OnPointerEnter(data));
                data.hovered.Add(t.gameObject);
            }
        }

        /// <summary>Raycasts every enabled raycaster and sorts the hits front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in FindObjectsOfType<BaseRaycaster>())
                if (r.isActiveAndEnabled) r.Raycast(eventData, raycastResults);
            var prio = new Dictionary<BaseRaycaster, (int sort, int render, float camDepth)>();
            foreach (RaycastResult r in raycastResults)
                if (!prio.ContainsKey(r.module))
                    prio[r.module] = (r.module.SortOrderPriority, r.module.RenderOrderPriority, r.module.eventCamera != null ? r.module.eventCamera.depth : float.NaN);
            RaycastResult[] sorted = raycastResults.OrderBy(r => r, Comparer<RaycastResult>.Create((a, b) =>
            {
                if (a.module != b.module)
                {
                    var pa = prio[a.module]; var pb = prio[b.module];
                    if (!float.IsNaN(pa.camDepth) && !float.IsNaN(pb.camDepth) && pa.camDepth != pb.camDepth) return pb.camDepth.CompareTo(pa.camDepth);
                    if (pa.sort != pb.sort) return pb.sort.CompareTo(pa.sort);
                    if (pa.render != pb.render) return pb.render.CompareTo(pa.render);
                }
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.module == b.module && a.depth != b.depth) return b.depth.CompareTo(a.depth);
                if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
                return 0;
            })).ToArray();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        // ---- handler lookup (as ExecuteEvents) ----
        static bool Valid(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        static bool CanHandle<T>(GameObject go) => go.GetComponents(typeof(T)).Any(Valid);

        static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (CanHandle<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f)
        {
            GameObject target = GetEventHandler<T>(go);
            Execute(target, f);
            return target;
        }

        /// <summary>Calls every active handler of the type on the object; a throwing handler is logged and the rest still run.</summary>
        static void Execute<T>(GameObject go, Action<T> f)
        {
            if (go == null) return;
            foreach (Component c in go.GetComponents(typeof(T)))
            {
                if (!Valid(c)) continue;
                try { f((T)(object)c); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Scroll = 7, BeginDrag = 13, EndDrag = 14 }

    /// <summary>Receives every pointer event through virtual methods, each invoking the matching entries of triggers.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id) e.callback?.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Execute(EventTriggerType.Scroll, eventData);
    }
}
