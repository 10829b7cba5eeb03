// Stand-in for TextMeshPro (TMPro): TMP_InputField (text kept and validated as typed, shown through its text component,
// with the hooks of the game's fork) and TMP_Dropdown; TMP_Screen puts TextMeshPro's texts, inputs and dropdowns on the player's screen.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public partial class SubmitEvent : UnityEvent<string> { }
        [Serializable] public partial class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public partial class SelectionEvent : UnityEvent<string> { }
        [Serializable] public partial class TextSelectionEvent : UnityEvent<string, int, int> { }

        [SerializeField] protected RectTransform m_TextViewport;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_GlobalFontAsset;
        [SerializeField] protected float m_GlobalPointSize = 14f;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] LineType m_LineType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] TouchScreenKeyboardType m_KeyboardType;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] bool m_ReadOnly;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_isRichTextEditingAllowed;
        [SerializeField] bool m_HideMobileInput;
        [SerializeField] bool m_HideSoftKeyboard;
        [SerializeField] bool m_ResetOnDeActivation = true;
        [SerializeField] bool m_RestoreOriginalTextOnEscape = true;
        [SerializeField] bool m_OnFocusSelectAll = true;
        [SerializeField] bool m_ShouldActivateOnSelect = true;
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] float m_CaretBlinkRate = 0.85f;
        [SerializeField] int m_CaretWidth = 1;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] TextSelectionEvent m_OnTextSelection = new TextSelectionEvent();
        [SerializeField] TextSelectionEvent m_OnEndTextSelection = new TextSelectionEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        protected int m_StringPosition;
        protected int m_StringSelectPosition;
        protected int m_CaretPosition;
        protected int m_CaretSelectPosition;
        protected TouchScreenKeyboard m_SoftKeyboard;
        OnValidateInput m_OnValidateInput;
        bool m_Focused;
        string m_OriginalText = string.Empty;

        static TMP_InputField()
        {
            TMP_Screen.Register();
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected virtual void SetText(string value, bool sendCallback = true)
        {
            var sb = new StringBuilder(value ?? string.Empty);
            if (m_CharacterLimit > 0 && sb.Length > m_CharacterLimit) TrimText(sb, m_CharacterLimit);
            string result = sb.ToString();
            if (m_Text == result) return;
            m_Text = result;
            m_StringPosition = m_StringSelectPosition = m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            OnTextSet();
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>Shows the text (or asterisks for passwords) in the text component; the placeholder shows while it is empty.</summary>
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                bool hidden = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin || m_InputType == InputType.Password;
                m_TextComponent.text = hidden ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        public void ForceLabelUpdate() => UpdateLabel();

        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public RectTransform textViewport { get { return m_TextViewport; } set { m_TextViewport = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public TMP_FontAsset fontAsset { get { return m_GlobalFontAsset; } set { m_GlobalFontAsset = value; if (m_TextComponent != null) m_TextComponent.font = value; } }
        public float pointSize { get { return m_GlobalPointSize; } set { m_GlobalPointSize = value; if (m_TextComponent != null) m_TextComponent.fontSize = value; } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; EnforceContentType(); } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) SetText(m_Text); } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; if (m_TextComponent != null) m_TextComponent.richText = value; } }
        public bool isRichTextEditingAllowed { get { return m_isRichTextEditingAllowed; } set { m_isRichTextEditingAllowed = value; } }
        public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
        public bool shouldHideSoftKeyboard { get { return m_HideSoftKeyboard; } set { m_HideSoftKeyboard = value; } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }
        public bool resetOnDeActivation { get { return m_ResetOnDeActivation; } set { m_ResetOnDeActivation = value; } }
        public bool restoreOriginalTextOnEscape { get { return m_RestoreOriginalTextOnEscape; } set { m_RestoreOriginalTextOnEscape = value; } }
        public bool onFocusSelectAll { get { return m_OnFocusSelectAll; } set { m_OnFocusSelectAll = value; } }
        public Color caretColor { get { return m_CaretColor; } set { m_CaretColor = value; } }
        public bool customCaretColor { get { return m_CustomCaretColor; } set { m_CustomCaretColor = value; } }
        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }
        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }
        public int caretWidth { get { return m_CaretWidth; } set { m_CaretWidth = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public SelectionEvent onDeselect { get { return m_OnDeselect; } set { m_OnDeselect = value; } }
        public TextSelectionEvent onTextSelection { get { return m_OnTextSelection; } set { m_OnTextSelection = value; } }
        public TextSelectionEvent onEndTextSelection { get { return m_OnEndTextSelection; } set { m_OnEndTextSelection = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public bool isFocused => m_Focused;
        public bool wasCanceled { get; private set; }
        public TouchScreenKeyboard touchScreenKeyboard => m_SoftKeyboard;

        public int caretPosition { get { return m_CaretPosition; } set { m_CaretPosition = m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); m_StringPosition = m_StringSelectPosition = m_CaretPosition; } }
        public int stringPosition { get { return m_StringPosition; } set { m_StringPosition = m_StringSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionAnchorPosition { get { return m_CaretPosition; } set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_CaretSelectPosition; } set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionStringAnchorPosition { get { return m_StringPosition; } set { m_StringPosition = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionStringFocusPosition { get { return m_StringSelectPosition; } set { m_StringSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); } }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber: m_CharacterValidation = CharacterValidation.Integer; break;
                case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
                case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
                case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
                case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
                case ContentType.Pin: m_CharacterValidation = CharacterValidation.Digit; break;
                case ContentType.Standard:
                case ContentType.Autocorrected:
                case ContentType.Password: m_CharacterValidation = CharacterValidation.None; break;
            }
        }

        protected virtual char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Digit:
                    return char.IsDigit(ch) ? ch : '\0';
                case CharacterValidation.Integer:
                    return char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) ? ch : '\0';
                case CharacterValidation.Decimal:
                    return char.IsDigit(ch) || ((ch == '.' || ch == ',') && !text.Contains(".") && !text.Contains(",")) || (ch == '-' && pos == 0 && !text.Contains("-")) ? ch : '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                case CharacterValidation.Name:
                    return char.IsLetter(ch) || ch == ' ' || ch == '\'' || ch == '-' ? ch : '\0';
                case CharacterValidation.EmailAddress:
                    return char.IsLetterOrDigit(ch) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0 ? ch : '\0';
                default:
                    return ch;
            }
        }

        // ---- hooks of the game's fork ----

        /// <summary>The soft keyboard opens (true) or closes (false).</summary>
        protected virtual void OnActivateKeyboard(bool activate) { }

        /// <summary>After validation of an insert (isInsert) or a whole set: a subclass may strip what it does not allow.</summary>
        protected virtual void PostValidate(StringBuilder stringBuilder, bool isInsert) { }

        /// <summary>Cuts the text to the character limit.</summary>
        protected virtual void TrimText(StringBuilder stringBuilder, int limit)
        {
            if (limit > 0 && stringBuilder.Length > limit) stringBuilder.Remove(limit, stringBuilder.Length - limit);
        }

        protected virtual void OnTextSet() { }
        protected virtual void OnInsert(StringBuilder stringBuilder) { }
        protected virtual void OnDelete() { }

        // ---- focus and typing ----

        public void ActivateInputField()
        {
            if (m_Focused || m_ReadOnly && !IsInteractable()) return;
            m_Focused = true;
            wasCanceled = false;
            m_OriginalText = m_Text;
            m_SoftKeyboard = m_HideSoftKeyboard ? null : m_SoftKeyboard;
            OnActivateKeyboard(true);
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false;
            OnActivateKeyboard(false);
            m_OnEndEdit.Invoke(m_Text);
            if (clearSelection) m_StringSelectPosition = m_StringPosition;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            if (m_ShouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnSubmit.Invoke(m_Text);
        }

        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;
        public void MoveTextStart(bool shift) => caretPosition = 0;
        public void MoveToEndOfLine(bool shift, bool ctrl) => caretPosition = m_Text.Length;
        public void MoveToStartOfLine(bool shift, bool ctrl) => caretPosition = 0;

        /// <summary>The player's typing: each character validated and inserted at the caret; the edit ends as Enter ends it.</summary>
        public void TypeFromPlayer(string input)
        {
            if (m_ReadOnly || !IsInteractable()) return;
            ActivateInputField();
            foreach (char c in input ?? string.Empty)
            {
                int pos = Mathf.Clamp(m_StringPosition, 0, m_Text.Length);
                char ch = m_OnValidateInput != null ? m_OnValidateInput(m_Text, pos, c) : Validate(m_Text, pos, c);
                if (ch == '\0') continue;
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) break;
                var sb = new StringBuilder(m_Text);
                sb.Insert(pos, ch);
                OnInsert(sb);
                PostValidate(sb, true);
                if (m_CharacterLimit > 0 && sb.Length > m_CharacterLimit) TrimText(sb, m_CharacterLimit);
                SetText(sb.ToString(), true);
                m_StringPosition = m_StringSelectPosition = Mathf.Min(pos + 1, m_Text.Length);
            }
            bool submit = m_LineType != LineType.MultiLineNewline;
            DeactivateInputField();
            if (submit) m_OnSubmit.Invoke(m_Text);
        }
    }

    public partial class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public partial class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public partial class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable] public partial class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] TMP_Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        GameObject m_Dropdown;

        static TMP_Dropdown()
        {
            TMP_Screen.Register();
        }

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; } }
        public TMP_Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
        public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
        public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public int value { get { return m_Value; } set { Set(value, true); } }
        public bool IsExpanded => m_Dropdown != null;

        public void SetValueWithoutNotify(int input) => Set(input, false);

        void Set(int input, bool sendCallback)
        {
            if (options.Count > 0) input = Mathf.Clamp(input, 0, options.Count - 1);
            if (m_Value == input && Application.isPlaying) return;
            m_Value = input;
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData shown = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : null;
            if (m_CaptionText != null) m_CaptionText.text = shown != null && shown.text != null ? shown.text : string.Empty;
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = shown?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>Opens the list: a copy of the template (the subclass may register its canvas).</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            m_Dropdown = CreateDropdownList(m_Template != null ? m_Template.gameObject : new GameObject("Dropdown List"));
        }

        public void Hide()
        {
            if (m_Dropdown == null) return;
            DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            GameObject list = Instantiate(template, transform, false);
            list.name = "Dropdown List";
            list.SetActive(true);
            return list;
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }

    /// <summary>How TextMeshPro's elements show on the player's screen, and where its typing goes.</summary>
    internal static class TMP_Screen
    {
        static bool s_Registered;

        static string Q(string s) => "\"" + (s ?? string.Empty).Replace("\n", "\\n") + "\"";

        internal static void Register()
        {
            if (s_Registered) return;
            s_Registered = true;
            PlayerScreen.AddDescriber(c =>
            {
                switch (c)
                {
                    case TMP_InputField f:
                        return "input " + Q(f.text) + (f.placeholder is TMP_Text p && f.text.Length == 0 ? " (" + p.text + ")" : "");
                    case TMP_Dropdown d:
                        return "dropdown " + Q(d.captionText != null ? d.captionText.text : d.value.ToString());
                    case TMP_Text x:
                        return x.GetComponentInParent<Selectable>() == null && x.text.Length > 0 ? "text " + Q(x.text) : null;
                }
                return null;
            });
            PlayerScreen.AddTyper((c, text) =>
            {
                if (!(c is TMP_InputField f)) return false;
                f.TypeFromPlayer(text);
                return true;
            });
        }
    }
}
