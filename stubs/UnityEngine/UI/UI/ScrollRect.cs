// Stand-in for the Unity engine: uGUI ScrollRect; it moves its content by drags, scroll wheel and velocity and reports normalized positions from the rects.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [SelectionBase]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private float m_ScrollSensitivity = 1.0f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] private ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] private float m_HorizontalScrollbarSpacing;
        [SerializeField] private float m_VerticalScrollbarSpacing;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStartLocalCursor = Vector2.zero;
        protected Vector2 m_ContentStartPosition = Vector2.zero;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }
        public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
        public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }
        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        protected ScrollRect() { }

        /// <summary>
        /// Rebuild does nothing in this stub, while Unity's ScrollRect uses it to refresh its
        /// cached rects, bounds and scrollbar sizes and values; nothing in this stub ever writes to
        /// the scrollbars.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        /// <summary>
        /// Unlike Unity, this stub only hooks up the scrollbar listeners here and does not register
        /// itself for canvas layout rebuilds.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        // Content and view extents along one axis, in the view's local space.
        private void GetExtents(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            RectTransform view = viewRect;
            Rect vr = view.rect;
            viewMin = axis == 0 ? vr.xMin : vr.yMin;
            viewSize = axis == 0 ? vr.width : vr.height;
            Rect cr = m_Content.rect;
            Vector3 local = view.InverseTransformPoint(m_Content.position);
            Vector3 scale = m_Content.localScale;
            float s = axis == 0 ? scale.x : scale.y;
            contentMin = (axis == 0 ? local.x + cr.xMin * s : local.y + cr.yMin * s);
            contentSize = (axis == 0 ? cr.width : cr.height) * s;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            float contentMin, contentSize, viewMin, viewSize;
            GetExtents(axis, out contentMin, out contentSize, out viewMin, out viewSize);
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
                return (viewMin > contentMin) ? 1 : 0;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            float contentMin, contentSize, viewMin, viewSize;
            GetExtents(axis, out contentMin, out contentSize, out viewMin, out viewSize);
            float hiddenLength = contentSize - viewSize;
            float contentBoundsMinPosition = viewMin - value * hiddenLength;
            float newAnchoredPosition = m_Content.anchoredPosition[axis] + contentBoundsMinPosition - contentMin;
            Vector2 anchoredPosition = m_Content.anchoredPosition;
            if (Mathf.Abs(anchoredPosition[axis] - newAnchoredPosition) > 0.01f)
            {
                anchoredPosition[axis] = newAnchoredPosition;
                m_Content.anchoredPosition = anchoredPosition;
                m_Velocity[axis] = 0;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                ClampIfNeeded();
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        /// <summary>
        /// Elastic is handled exactly like Clamped in this stub, and m_Elasticity is never read;
        /// Unity lets Elastic content overshoot while dragging and eases it back in LateUpdate.
        /// </summary>
        private void ClampIfNeeded()
        {
            if (m_MovementType == MovementType.Unrestricted) return;
            for (int axis = 0; axis < 2; axis++)
            {
                float contentMin, contentSize, viewMin, viewSize;
                GetExtents(axis, out contentMin, out contentSize, out viewMin, out viewSize);
                float offset = 0f;
                float viewMax = viewMin + viewSize;
                float contentMax = contentMin + contentSize;
                if (contentSize <= viewSize) offset = viewMax - contentMax;
                else if (contentMin > viewMin) offset = viewMin - contentMin;
                else if (contentMax < viewMax) offset = viewMax - contentMax;
                if (Mathf.Abs(offset) > 0.001f)
                {
                    Vector2 p = m_Content.anchoredPosition;
                    p[axis] += offset;
                    m_Content.anchoredPosition = p;
                    m_Velocity[axis] = 0f;
                }
            }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0;
            }
            if (horizontal && !vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0;
            }
            SetContentAnchoredPosition(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // This stub stores the raw screen position, whereas Unity converts it into the view
            // rect's local space, so drag distances here ignore canvas scale.
            m_PointerStartLocalCursor = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 pointerDelta = eventData.position - m_PointerStartLocalCursor;
            Vector2 position = m_ContentStartPosition + pointerDelta;
            float dt = Time.unscaledDeltaTime;
            Vector2 before = m_Content.anchoredPosition;
            SetContentAnchoredPosition(position);
            if (dt > 0f && m_Inertia) m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - before) / dt, dt * 10);
        }

        /// <summary>
        /// Only inertial gliding is handled here; Unity's LateUpdate also eases elastic overshoot
        /// back and refreshes the scrollbars.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_Content == null || m_Dragging) return;
            if (m_Velocity == Vector2.zero) return;
            float dt = Time.unscaledDeltaTime;
            if (!m_Inertia)
            {
                m_Velocity = Vector2.zero;
                return;
            }
            Vector2 position = m_Content.anchoredPosition + m_Velocity * dt;
            m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
            if (m_Velocity.magnitude < 1) m_Velocity = Vector2.zero;
            SetContentAnchoredPosition(position);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return -1; } }
        public virtual float preferredWidth { get { return -1; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return -1; } }
        public virtual float preferredHeight { get { return -1; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return -1; } }
        /// <summary>
        /// Empty in this stub, so the scrollbar visibility and spacing settings have no effect;
        /// Unity uses these calls to hide scrollbars and resize the viewport.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
