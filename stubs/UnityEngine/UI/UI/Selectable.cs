// Stand-in for the Unity engine: uGUI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar) holding their values and invoking their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_SelectedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;
        [SerializeField] private float m_FadeDuration;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color selectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.m_NormalColor = new Color32(255, 255, 255, 255);
                c.m_HighlightedColor = new Color32(245, 245, 245, 255);
                c.m_PressedColor = new Color32(200, 200, 200, 255);
                c.m_SelectedColor = new Color32(245, 245, 245, 255);
                c.m_DisabledColor = new Color32(200, 200, 200, 128);
                c.m_ColorMultiplier = 1f;
                c.m_FadeDuration = 0.1f;
                return c;
            }
        }

        public bool Equals(ColorBlock other)
        {
            return normalColor == other.normalColor && highlightedColor == other.highlightedColor && pressedColor == other.pressedColor &&
                selectedColor == other.selectedColor && disabledColor == other.disabledColor && colorMultiplier == other.colorMultiplier && fadeDuration == other.fadeDuration;
        }
        public override bool Equals(object obj) { return obj is ColorBlock && Equals((ColorBlock)obj); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(ColorBlock a, ColorBlock b) { return a.Equals(b); }
        public static bool operator !=(ColorBlock a, ColorBlock b) { return !a.Equals(b); }
    }

    [Serializable]
    public struct SpriteState : IEquatable<SpriteState>
    {
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;
        [SerializeField] private Sprite m_SelectedSprite;
        [SerializeField] private Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite selectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }

        public bool Equals(SpriteState other)
        {
            return highlightedSprite == other.highlightedSprite && pressedSprite == other.pressedSprite && selectedSprite == other.selectedSprite && disabledSprite == other.disabledSprite;
        }
    }

    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField] private string m_NormalTrigger = "Normal";
        [SerializeField] private string m_HighlightedTrigger = "Highlighted";
        [SerializeField] private string m_PressedTrigger = "Pressed";
        [SerializeField] private string m_SelectedTrigger = "Selected";
        [SerializeField] private string m_DisabledTrigger = "Disabled";

        public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
        public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
        public string pressedTrigger { get { return m_PressedTrigger; } set { m_PressedTrigger = value; } }
        public string selectedTrigger { get { return m_SelectedTrigger; } set { m_SelectedTrigger = value; } }
        public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
    }

    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private bool m_WrapAround;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;
        [SerializeField] private Selectable m_SelectOnLeft;
        [SerializeField] private Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public bool wrapAround { get { return m_WrapAround; } set { m_WrapAround = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation
        {
            get
            {
                Navigation n = new Navigation();
                n.m_Mode = Mode.Automatic;
                n.m_WrapAround = false;
                return n;
            }
        }

        public bool Equals(Navigation other)
        {
            return mode == other.mode && selectOnUp == other.selectOnUp && selectOnDown == other.selectOnDown && selectOnLeft == other.selectOnLeft && selectOnRight == other.selectOnRight;
        }
    }

    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        protected static List<Selectable> s_Selectables = new List<Selectable>();

        public static Selectable[] allSelectablesArray { get { return s_Selectables.ToArray(); } }
        public static int allSelectableCount { get { return s_Selectables.Count; } }
        public static List<Selectable> allSelectables { get { return s_Selectables; } }

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        private bool m_GroupsAllowInteraction = true;
        private bool isPointerInside;
        private bool isPointerDown;
        private bool hasSelection;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        protected Selectable() { }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected override void OnCanvasGroupChanged()
        {
            bool allow = CanvasGroup.AllowsInteraction(gameObject);
            if (allow != m_GroupsAllowInteraction)
            {
                m_GroupsAllowInteraction = allow;
                OnSetProperty();
            }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.AllowsInteraction(gameObject);
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        private void OnSetProperty()
        {
            DoStateTransition(currentSelectionState, false);
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(Color.white, true); break;
                case Transition.SpriteSwap: DoSpriteSwap(null); break;
                case Transition.Animation: TriggerAnimation(m_AnimationTriggers.normalTrigger); break;
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy) return;
            Color tintColor;
            Sprite transitionSprite;
            string triggerName;
            switch (state)
            {
                case SelectionState.Highlighted:
                    tintColor = m_Colors.highlightedColor; transitionSprite = m_SpriteState.highlightedSprite; triggerName = m_AnimationTriggers.highlightedTrigger; break;
                case SelectionState.Pressed:
                    tintColor = m_Colors.pressedColor; transitionSprite = m_SpriteState.pressedSprite; triggerName = m_AnimationTriggers.pressedTrigger; break;
                case SelectionState.Selected:
                    tintColor = m_Colors.selectedColor; transitionSprite = m_SpriteState.selectedSprite; triggerName = m_AnimationTriggers.selectedTrigger; break;
                case SelectionState.Disabled:
                    tintColor = m_Colors.disabledColor; transitionSprite = m_SpriteState.disabledSprite; triggerName = m_AnimationTriggers.disabledTrigger; break;
                default:
                    tintColor = m_Colors.normalColor; transitionSprite = null; triggerName = m_AnimationTriggers.normalTrigger; break;
            }
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(tintColor * m_Colors.colorMultiplier, instant); break;
                case Transition.SpriteSwap: DoSpriteSwap(transitionSprite); break;
                case Transition.Animation: TriggerAnimation(triggerName); break;
            }
        }

        private void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        private void DoSpriteSwap(Sprite newSprite)
        {
            if (image == null) return;
            image.overrideSprite = newSprite;
        }

        private void TriggerAnimation(string triggername)
        {
            Animator a = animator;
            if (m_Transition != Transition.Animation || a == null || !a.isActiveAndEnabled || a.runtimeAnimatorController == null || string.IsNullOrEmpty(triggername)) return;
            a.ResetTrigger(m_AnimationTriggers.normalTrigger);
            a.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
            a.ResetTrigger(m_AnimationTriggers.pressedTrigger);
            a.ResetTrigger(m_AnimationTriggers.selectedTrigger);
            a.ResetTrigger(m_AnimationTriggers.disabledTrigger);
            a.SetTrigger(triggername);
        }

        protected bool IsHighlighted() { return IsActive() && IsInteractable() && isPointerInside && !isPointerDown && !hasSelection; }
        protected bool IsPressed() { return IsActive() && IsInteractable() && isPointerDown; }

        /// <summary>
        /// Always gives null in this stub, whatever the direction. Unity instead searches the
        /// active selectables for the best candidate along that direction.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir) { return null; }
        /// <summary>
        /// Outside Explicit mode these four methods give null in this stub. In Unity, Automatic,
        /// Horizontal or Vertical mode falls back to a directional search through FindSelectable,
        /// so keyboard and gamepad moves reach a neighbour there but stop here unless explicit
        /// links are set.
        /// </summary>
        public virtual Selectable FindSelectableOnLeft() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : null; }
        public virtual Selectable FindSelectableOnRight() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : null; }
        public virtual Selectable FindSelectableOnUp() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : null; }
        public virtual Selectable FindSelectableOnDown() { return m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : null; }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable target = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: target = FindSelectableOnRight(); break;
                case MoveDirection.Up: target = FindSelectableOnUp(); break;
                case MoveDirection.Left: target = FindSelectableOnLeft(); break;
                case MoveDirection.Down: target = FindSelectableOnDown(); break;
            }
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(SelectionState.Pressed, false);
            // The stub goes back to the current state straight after the Pressed transition. Unity
            // starts a coroutine that holds the pressed look for the colour block's fade duration
            // before transitioning back.
            DoStateTransition(currentSelectionState, false);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ToggleTransition { None, Fade }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        protected Toggle() { }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); PlayEffect(true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected override void OnDestroy()
        {
            if (m_Group != null) m_Group.EnsureValidState();
            base.OnDestroy();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic != null)
            {
                bool oldValue = !Mathf.Approximately(graphic.canvasRenderer.GetColor().a, 0);
                if (m_IsOn != oldValue)
                {
                    m_IsOn = oldValue;
                    Set(!oldValue);
                }
            }
            base.OnDidApplyAnimationProperties();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        private void Set(bool value, bool sendCallback = true)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        protected override void Start()
        {
            PlayEffect(true);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected ToggleGroup() { }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        private void ValidateToggleIsInGroup(Toggle toggle)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            ValidateToggleIsInGroup(toggle);
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (m_Toggles[i] == toggle) continue;
                if (sendCallback) m_Toggles[i].isOn = false;
                else m_Toggles[i].SetIsOnWithoutNotify(false);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            if (m_Toggles.Contains(toggle)) m_Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            IEnumerable<Toggle> activeToggles = ActiveToggles();
            if (activeToggles.Count() > 1)
            {
                Toggle firstActive = GetFirstActiveToggle();
                foreach (Toggle toggle in activeToggles)
                {
                    if (toggle == firstActive) continue;
                    toggle.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() { return m_Toggles.Find(x => x.isOn) != null; }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(x => x.isOn).ToList(); }
        public Toggle GetFirstActiveToggle() { return ActiveToggles().FirstOrDefault(); }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (sendCallback) m_Toggles[i].isOn = false;
                else m_Toggles[i].SetIsOnWithoutNotify(false);
            }
            m_AllowSwitchOff = oldAllowSwitchOff;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue = 0;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private bool m_WholeNumbers = false;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider() { }

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }
        public virtual float value { get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float normalizedValue
        {
            get
            {
                if (Mathf.Approximately(minValue, maxValue)) return 0;
                return Mathf.InverseLerp(minValue, maxValue, value);
            }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) newValue = Mathf.Round(newValue);
            return newValue;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        private bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        private int axis { get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; } }

        /// <summary>
        /// The stub always moves the fill rect's anchors. Unity sets fillAmount instead when the
        /// fill rect carries an Image of type Filled, and moves the anchors only otherwise. With
        /// value 0.25 left to right, anchorMax.x becomes 0.25 here, even for a filled image.
        /// </summary>
        private void UpdateVisuals()
        {
            float n = normalizedValue;
            if (m_FillRect != null)
            {
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;
                if (reverseValue) anchorMin[axis] = 1 - n;
                else anchorMax[axis] = n;
                m_FillRect.anchorMin = anchorMin;
                m_FillRect.anchorMax = anchorMax;
            }
            if (m_HandleRect != null)
            {
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;
                anchorMin[axis] = anchorMax[axis] = (reverseValue ? (1 - n) : n);
                m_HandleRect.anchorMin = anchorMin;
                m_HandleRect.anchorMax = anchorMax;
            }
        }

        /// <summary>
        /// Empty in this stub, so dragging never changes the value. Unity's Slider turns the
        /// pointer position into a new value while the left button drags over an interactable
        /// slider.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
        /// <summary>
        /// includeRectLayouts is ignored here and only the direction property changes. In Unity,
        /// passing true also flips the RectTransform layout when the axis or reversal changes.
        /// </summary>
        public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps = 0;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get
            {
                float val = m_Value;
                if (m_NumberOfSteps > 1) val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return val;
            }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        /// <summary>
        /// Only the value is stored and the event raised. This Scrollbar has no visual update, so
        /// the handle's anchors never follow value, size or direction, while Unity's Scrollbar
        /// repositions the handle whenever these change.
        /// </summary>
        private void Set(float input, bool sendCallback = true)
        {
            float currentValue = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (currentValue == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        /// <summary>
        /// OnBeginDrag and OnDrag do nothing in this stub, so dragging the handle leaves the value
        /// unchanged. Unity's Scrollbar tracks the pointer and updates the value during the drag.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
        /// <summary>
        /// As with Slider, includeRectLayouts is ignored here. Unity can also flip the
        /// RectTransform layout.
        /// </summary>
        public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
    }
}
