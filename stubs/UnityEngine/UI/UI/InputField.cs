// Stand-in for the Unity engine: uGUI InputField and Dropdown holding their text, options and selection and invoking their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private char m_AsteriskChar = '*';
        [SerializeField] private TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private bool m_HideMobileInput = false;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private int m_CharacterLimit = 0;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private OnValidateInput m_OnValidateInput;
        [SerializeField] private Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] private bool m_CustomCaretColor = false;
        [SerializeField] private Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private float m_CaretBlinkRate = 0.85f;
        [SerializeField] private int m_CaretWidth = 1;
        [SerializeField] private bool m_ReadOnly = false;
        [SerializeField] private bool m_ShouldActivateOnSelect = true;

        protected int m_CaretPosition;
        protected int m_CaretSelectPosition;
        private bool m_AllowInput;
        private bool m_WasCanceled;
        private string m_OriginalText = "";

        protected InputField() { }

        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }
        public string text { get { return m_Text; } set { SetText(value, true); } }
        public bool isFocused { get { return m_AllowInput; } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public int caretWidth { get { return m_CaretWidth; } set { m_CaretWidth = value; } }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public Color caretColor { get { return m_CustomCaretColor ? m_CaretColor : (m_TextComponent != null ? m_TextComponent.color : m_CaretColor); } set { m_CaretColor = value; } }
        public bool customCaretColor { get { return m_CustomCaretColor; } set { m_CustomCaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) SetText(m_Text.Substring(0, m_CharacterLimit), true);
            }
        }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; m_ContentType = ContentType.Custom; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; m_ContentType = ContentType.Custom; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool multiLine { get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool wasCanceled { get { return m_WasCanceled; } }
        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set { selectionAnchorPosition = value; selectionFocusPosition = value; }
        }
        public int selectionAnchorPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretSelectPosition; } set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionStringAnchorPosition { get { return selectionAnchorPosition; } set { selectionAnchorPosition = value; } }
        public int selectionStringFocusPosition { get { return selectionFocusPosition; } set { selectionFocusPosition = value; } }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        /// <summary>
        /// Only nulls, single-line breaks and tabs, and the character limit are applied here.
        /// Neither onValidateInput nor characterValidation is run on the new text, unlike Unity,
        /// which passes each character through the validator when either is set.
        /// </summary>
        protected void SetText(string value, bool sendCallback = true)
        {
            if (m_Text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            m_Text = value;
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>
        /// Only the line type, input type and character validation are changed. Unlike Unity, this
        /// stub never sets the keyboard type for a content type (for example a number pad for
        /// IntegerNumber).
        /// </summary>
        private void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.IntegerNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Password: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.None; break;
                case ContentType.Pin: m_LineType = LineType.SingleLine; m_InputType = InputType.Password; m_CharacterValidation = CharacterValidation.Integer; break;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null) m_Text = string.Empty;
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        protected void UpdateLabel()
        {
            if (m_TextComponent == null) return;
            string shown = m_Text;
            if (m_InputType == InputType.Password) shown = new string(m_AsteriskChar, m_Text.Length);
            m_TextComponent.text = shown;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected char Validate(string text, int pos, char ch)
        {
            if (m_CharacterValidation == CharacterValidation.None || !enabled) return ch;
            if (m_CharacterValidation == CharacterValidation.Integer || m_CharacterValidation == CharacterValidation.Decimal)
            {
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                if (!cursorBeforeDash)
                {
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0) return ch;
                    if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && text.IndexOf('.') < 0 && text.IndexOf(',') < 0) return ch;
                }
                return (char)0;
            }
            if (m_CharacterValidation == CharacterValidation.Alphanumeric)
            {
                if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                return (char)0;
            }
            if (m_CharacterValidation == CharacterValidation.Name)
            {
                if (char.IsLetter(ch))
                {
                    if (pos == 0 || text[pos - 1] == ' ') return char.ToUpper(ch);
                    return char.ToLower(ch);
                }
                if (ch == '\'' || ch == ' ') return ch;
                return (char)0;
            }
            if (m_CharacterValidation == CharacterValidation.EmailAddress)
            {
                if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                if (ch == '@' && text.IndexOf('@') == -1) return ch;
                if ("!#$%&'*+-/=?^_`{|}~.".IndexOf(ch) != -1) return ch;
                return (char)0;
            }
            return ch;
        }

        protected virtual void Append(string input)
        {
            if (m_ReadOnly || !InPlaceEditing()) return;
            for (int i = 0; i < input.Length; ++i)
            {
                char c = input[i];
                if (c >= ' ' || c == '\t' || c == '\r' || c == 10 || c == '\n') Append(c);
            }
        }

        /// <summary>
        /// The character goes in at the lower selection end and the selected text is kept. Unity's
        /// InputField deletes the selection first, so typing over a selection replaces it there.
        /// </summary>
        protected virtual void Append(char input)
        {
            if (char.IsSurrogate(input)) return;
            if (m_ReadOnly || m_Text.Length >= 16382) return;
            if (!InPlaceEditing()) return;
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) return;
            int insertionPoint = Math.Min(m_CaretPosition, m_CaretSelectPosition);
            if (insertionPoint > m_Text.Length) insertionPoint = m_Text.Length;
            if (m_OnValidateInput != null) input = m_OnValidateInput(m_Text, insertionPoint, input);
            else if (m_CharacterValidation != CharacterValidation.None) input = Validate(m_Text, insertionPoint, input);
            if (input == 0) return;
            m_Text = m_Text.Insert(insertionPoint, input.ToString());
            m_CaretPosition = m_CaretSelectPosition = insertionPoint + 1;
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>
        /// This is always true in this stub, unlike Unity, where the result depends on the touch
        /// screen keyboard.
        /// </summary>
        private bool InPlaceEditing() { return true; }

        public void MoveTextEnd(bool shift) { m_CaretSelectPosition = m_Text.Length; if (!shift) m_CaretPosition = m_CaretSelectPosition; }
        public void MoveTextStart(bool shift) { m_CaretSelectPosition = 0; if (!shift) m_CaretPosition = 0; }

        /// <summary>
        /// Focus is granted at once and the caret moves to the end. Unity instead defers activation
        /// to its next update and opens the touch screen keyboard where one is supported.
        /// </summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isFocused) return;
            m_AllowInput = true;
            m_OriginalText = text;
            m_WasCanceled = false;
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            UpdateLabel();
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_WasCanceled) text = m_OriginalText;
            m_OnEndEdit.Invoke(m_Text);
            m_CaretPosition = m_CaretSelectPosition = 0;
            UpdateLabel();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (shouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>
        /// A left click only gives focus. Unlike Unity, the caret is not placed at the click point.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        // Keys typed this frame arrive through Input.inputString while the field has focus.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused) return;
            // Only Input.inputString is read, so arrow keys, Delete, Home, End and clipboard
            // shortcuts have no effect here. Unity handles those through its key events.
            string typed = Input.inputString;
            if (string.IsNullOrEmpty(typed)) return;
            for (int i = 0; i < typed.Length; i++)
            {
                char c = typed[i];
                // Backspace removes the one character before the anchor and ignores any selection.
                // In Unity, backspace deletes the selected range when there is one.
                if (c == '\b')
                {
                    if (!m_ReadOnly && m_Text.Length > 0 && m_CaretPosition > 0)
                    {
                        int p = Math.Min(m_CaretPosition, m_Text.Length);
                        m_Text = m_Text.Remove(p - 1, 1);
                        m_CaretPosition = m_CaretSelectPosition = p - 1;
                        m_OnValueChanged.Invoke(m_Text);
                        UpdateLabel();
                    }
                }
                else if ((c == '\n' || c == '\r') && m_LineType != LineType.MultiLineNewline)
                {
                    m_OnSubmit.Invoke(m_Text);
                    DeactivateInputField();
                    eventData.Use();
                    return;
                }
                else if (c == 27)
                {
                    m_WasCanceled = true;
                    DeactivateInputField();
                    return;
                }
                else
                {
                    Append(c);
                }
            }
            eventData.Use();
        }

        /// <summary>
        /// These drag handlers are empty, so dragging never changes the selection. In Unity,
        /// dragging extends the selection.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// These bodies are empty, so no caret or selection highlight is ever drawn, unlike Unity,
        /// which builds them while rebuilding the canvas.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options;
            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
            public OptionDataList() { options = new List<OptionData>(); }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private Text m_ItemText;
        [SerializeField] private Image m_ItemImage;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] private float m_AlphaFadeSpeed = 0.15f;

        private bool m_Shown;

        protected Dropdown() { }

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
        public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float alphaFadeSpeed { get { return m_AlphaFadeSpeed; } set { m_AlphaFadeSpeed = value; } }
        public int value { get { return m_Value; } set { Set(value); } }
        public bool IsExpanded { get { return m_Shown; } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int value, bool sendCallback = true)
        {
            if (Application.isPlaying && (value == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = null;
            if (options.Count > 0) data = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options)
        {
            for (int i = 0; i < options.Count; i++) this.options.Add(new OptionData(options[i]));
            RefreshShownValue();
        }
        public void AddOptions(List<Sprite> options)
        {
            for (int i = 0; i < options.Count; i++) this.options.Add(new OptionData(options[i]));
            RefreshShownValue();
        }
        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }

        /// <summary>
        /// Showing only sets the expanded flag. Unlike Unity, no option list is built from the
        /// template and no blocker is added, so m_ItemText, m_ItemImage and m_AlphaFadeSpeed go
        /// unused.
        /// </summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Shown) return;
            m_Shown = true;
        }

        /// <summary>
        /// Hiding only clears the flag. There is no fade-out and no list to destroy.
        /// </summary>
        public void Hide()
        {
            m_Shown = false;
        }
    }
}
