// Stand-in for the Unity engine: EventSystem, UIBehaviour, ExecuteEvents, EventTrigger, raycasters and input modules (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnValidate() { }
        protected virtual void Reset() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
        public bool IsDestroyed() { return this == null; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T t = data as T;
            if (t == null) throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IScrollHandler> scrollHandler { get { return (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d)); } }
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return (h, d) => h.OnUpdateSelected(d); } }
        public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }
        public static EventFunction<IMoveHandler> moveHandler { get { return (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d)); } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
        public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }

        private static void GetEventList<T>(GameObject go, List<IEventSystemHandler> results) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return;
            Component[] components = go.GetComponents<Component>();
            for (int i = 0; i < components.Length; i++)
            {
                Component c = components[i];
                if (!(c is T)) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                results.Add((IEventSystemHandler)c);
            }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(target, handlers);
            for (int i = 0; i < handlers.Count; i++)
            {
                try
                {
                    functor((T)handlers[i], eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            Transform t = root == null ? null : root.transform;
            while (t != null)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(go, handlers);
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            Transform t = root == null ? null : root.transform;
            while (t != null)
            {
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        /// <summary>
        /// Unlike Unity, whose current returns null when no event system is enabled, this stub
        /// first drops destroyed entries and then falls back to FindObjectOfType.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                for (int i = m_EventSystems.Count - 1; i >= 0; i--)
                    if (m_EventSystems[i] == null) m_EventSystems.RemoveAt(i);
                if (m_EventSystems.Count > 0) return m_EventSystems[0];
                return Object.FindObjectOfType<EventSystem>();
            }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;
        [SerializeField] private int m_DragThreshold = 10;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }
        /// <summary>
        /// Always true in this stub, while Unity tracks application focus.
        /// </summary>
        public bool isFocused { get { return true; } }

        /// <summary>
        /// Returns the first BaseInputModule component on this object. Unity instead keeps a module
        /// it picks in Update by IsModuleSupported and ShouldActivateModule.
        /// </summary>
        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        private BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null) m_DummyData = new BaseEventData(this);
                return m_DummyData;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_EventSystems.Contains(this)) m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// This stub selects the first object in Start. In Unity, the StandaloneInputModule selects
        /// it when the module is activated.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call is ignored silently here, while Unity logs an error before returning.
            if (m_SelectionGuard) return;
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        /// <summary>
        /// Unity's sort also compares camera depth, sort and render priority and sorting layer.
        /// This stub compares only sortingOrder, depth, distance and index.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            BaseRaycaster[] raycasters = Object.FindObjectsOfType<BaseRaycaster>();
            for (int i = 0; i < raycasters.Length; i++)
            {
                if (raycasters[i] == null || !raycasters[i].IsActive()) continue;
                raycasters[i].Raycast(eventData, raycastResults);
            }
            raycastResults.Sort((a, b) =>
            {
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.depth != b.depth) return b.depth.CompareTo(a.depth);
                if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
                return a.index.CompareTo(b.index);
            });
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>
        /// This stub stores pointerId but always raycasts at the mouse position. Unity asks the
        /// current input module instead.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData data = new PointerEventData(this);
            data.pointerId = pointerId;
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Count > 0;
        }

        /// <summary>
        /// Unity also ticks every module with UpdateModule and activates or deactivates modules
        /// each frame. This stub only calls Process on the first module.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this) return;
            BaseInputModule module = currentInputModule;
            if (module != null && module.IsActive()) module.Process();
        }

        public override string ToString() { return "EventSystem: selected " + m_CurrentSelected; }
    }

    [Serializable]
    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler,
        IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get
            {
                if (m_Delegates == null) m_Delegates = new List<Entry>();
                return m_Delegates;
            }
            set { m_Delegates = value; }
        }

        public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            List<Entry> list = triggers;
            for (int i = 0; i < list.Count; i++)
            {
                Entry ent = list[i];
                if (ent.eventID == id && ent.callback != null) ent.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }
        public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
        public virtual void OnMove(AxisEventData eventData) { Execute(EventTriggerType.Move, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected, eventData); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
        public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel, eventData); }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
        /// <summary>
        /// Always returns itself, while Unity walks up the parents to the topmost raycaster.
        /// </summary>
        public BaseRaycaster rootRaycaster { get { return this; } }
        public override string ToString() { return "Name: " + gameObject + "\neventCamera: " + eventCamera; }
    }

    public class Physics2DRaycaster : PhysicsRaycaster
    {
        /// <summary>
        /// This stub tests one world point with OverlapPointAll and sets distance to 0. Unity casts
        /// a ray from the camera and records the hit distance.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Camera cam = eventCamera;
            if (cam == null) return;
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0f));
            Collider2D[] hits = Physics2D.OverlapPointAll(new Vector2(world.x, world.y), eventMask);
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastResult result = new RaycastResult();
                result.gameObject = hits[i].gameObject;
                result.module = this;
                result.distance = 0f;
                result.worldPosition = world;
                result.screenPosition = eventData.position;
                result.index = resultAppendList.Count;
                SpriteRenderer sr = hits[i].GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    result.sortingLayer = sr.sortingLayerID;
                    result.sortingOrder = sr.sortingOrder;
                }
                resultAppendList.Add(result);
            }
        }
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        [SerializeField] protected LayerMask m_EventMask = -1;
        [SerializeField] protected int m_MaxRayIntersections = 0;

        public override Camera eventCamera
        {
            get
            {
                Camera cam = GetComponent<Camera>();
                return cam != null ? cam : Camera.main;
            }
        }

        public int depth { get { return eventCamera != null ? (int)eventCamera.depth : 0xFFFFFF; } }
        public int finalEventMask { get { return eventCamera != null ? eventCamera.cullingMask & m_EventMask : -1; } }
        public LayerMask eventMask { get { return m_EventMask; } set { m_EventMask = value; } }
        public int maxRayIntersections { get { return m_MaxRayIntersections; } set { m_MaxRayIntersections = value; } }

        /// <summary>
        /// The empty body adds nothing, so 3D colliders are never hit. Unity casts a camera ray
        /// against them.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        private AxisEventData m_AxisEventData;
        private BaseEventData m_BaseEventData;

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        public virtual bool IsModuleSupported() { return true; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void DeactivateModule() { }
        public virtual void ActivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            for (int i = 0; i < candidates.Count; i++)
                if (candidates[i].gameObject != null) return candidates[i];
            return new RaycastResult();
        }

        /// <summary>
        /// moveDeadZone is ignored and moveDir stays None. Unity derives moveDir from x and y once
        /// they pass the dead zone.
        /// </summary>
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            if (m_AxisEventData == null) m_AxisEventData = new AxisEventData(eventSystem);
            m_AxisEventData.Reset();
            m_AxisEventData.moveVector = new Vector2(x, y);
            return m_AxisEventData;
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;
    }

    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField] private string m_HorizontalAxis = "Horizontal";
        [SerializeField] private string m_VerticalAxis = "Vertical";
        [SerializeField] private string m_SubmitButton = "Submit";
        [SerializeField] private string m_CancelButton = "Cancel";
        [SerializeField] private float m_InputActionsPerSecond = 10;
        [SerializeField] private float m_RepeatDelay = 0.5f;
        [SerializeField] private bool m_ForceModuleActive;

        private PointerEventData m_MouseData;

        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }
        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public float repeatDelay { get { return m_RepeatDelay; } set { m_RepeatDelay = value; } }
        public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

        /// <summary>
        /// This stub handles only left-button press and release, plus update-selected events.
        /// Unity's module also drives hover enter and exit, drag, scroll, touch and axis, submit
        /// and cancel navigation, so the axis, button, repeat and force-active settings are never
        /// read here.
        /// </summary>
        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null) return;
            if (es.currentSelectedGameObject != null)
                ExecuteEvents.Execute(es.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.updateSelectedHandler);
            bool down = Input.GetMouseButtonDown(0);
            bool up = Input.GetMouseButtonUp(0);
            if (!down && !up) return;
            if (m_MouseData == null) m_MouseData = new PointerEventData(es);
            PointerEventData data = m_MouseData;
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            data.delta = pos - data.position;
            data.position = pos;
            data.button = PointerEventData.InputButton.Left;
            es.RaycastAll(data, m_RaycastResultCache);
            RaycastResult hit = FindFirstRaycast(m_RaycastResultCache);
            data.pointerCurrentRaycast = hit;
            GameObject target = hit.gameObject;
            if (down)
            {
                data.eligibleForClick = true;
                data.pressPosition = pos;
                data.pointerPressRaycast = hit;
                // A press off the selected object deselects it.
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
                GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                float time = Time.unscaledTime;
                if (pressed == data.lastPress && time - data.clickTime < 0.3f) data.clickCount++;
                else data.clickCount = 1;
                data.clickTime = time;
                data.pointerPress = pressed;
                data.rawPointerPress = target;
            }
            // Release sends no drop, end-drag or exit events here, unlike Unity.
            if (up)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
        }
    }
}
