/*
 * Shared base for text input elements built around an input field with a label, placeholder,
 * optional border and icon, and a help line beneath. OnInitialize subscribes to the field's
 * value-changed and end-edit events, forwards them to serialized events exposed through cached
 * trackers, and caches the RectTransforms of the parts. The help line shows either the plain help
 * message or a warning. A warning also recolours the border and remembers the previous colour, so
 * clearing it restores both that colour and the last help message. The preferred height adds up
 * the field, the label when active and the help line when active.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public abstract class InputFieldBaseElement : BaseElement
    {
        /// <summary>
        /// Vertical gap counted together with the label's height in preferredHeight.
        /// </summary>
        protected const float Spacing = 16;

        protected const float TextHorizontalPadding = 38.0f;

        /// <summary>
        /// White at 60% alpha, used for the normal help message.
        /// </summary>
        private static readonly Color m_HelpTextColor = new(1f, 1f, 1f, 0.6f);

        [SerializeField] protected LKWDTMPInputField m_InputField;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtPlaceholder;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtInput;
        [SerializeField] protected GARRAREXImage m_ImgBorder;
        [SerializeField] protected GARRAREXImage m_ImgBackground;
        [SerializeField] protected RectTransform m_RTInputFieldParent;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtLabel;
        [SerializeField] protected GARRAREXImage m_ImgIcon;
        [SerializeField] protected GARRAREXButton m_BtnIcon;
        [SerializeField] protected HorizontalIconLabelElement m_HelpText;

        /// <summary>
        /// These rects are filled in OnInitialize from the serialized components they belong to.
        /// </summary>
        protected RectTransform m_RTInputField;
        protected RectTransform m_RTPlaceholderText;
        protected RectTransform m_RTBackground;
        protected RectTransform m_RTLabel;
        protected RectTransform m_RTBorder;
        protected RectTransform m_RTInputText;
        protected RectTransform m_RTIconButton;
        protected RectTransform m_RTCharacterLimit;

        [SerializeField] protected bool m_HasBorder;
        [SerializeField] protected bool m_IsIconButton;

        [SerializeField] private TMP_InputField.OnChangeEvent m_OnValueChangedEventHandler;
        [SerializeField] private TMP_InputField.SubmitEvent m_OnEndEditEventHandler;

        /// <summary>
        /// Last plain help message, shown again when a warning is cleared.
        /// </summary>
        private string m_HelpTextMessage;
        private bool m_Warning;
        /// <summary>
        /// Border colour saved when a warning starts and put back when it ends.
        /// </summary>
        private Color m_CachedBorderColor;
        
        private global::UnityEventTracker<TMP_InputField.OnChangeEvent, string> m_OnValueChangedTracker;
        private global::UnityEventTracker<TMP_InputField.SubmitEvent, string> m_OnEndEditTracker;

        public string               Text
        {
            get                     => m_InputField.text;
            set                     => SetText(value);
        }
        public TMP_InputField.CharacterValidation CharacterValidation
        {
            get                     => m_InputField.characterValidation;
            set                     => m_InputField.characterValidation = value;
        }
        public int                  CharacterLimit
        {
            get                     => m_InputField.characterLimit;
            set                     => SetCharacterLimit(value);
        }
        public bool                 HasWarning => m_Warning;
        public bool                 IsSelected => m_InputField.IsSelected;

        public global::UnityEventTracker<TMP_InputField.OnChangeEvent, string> OnValueChanged
        {
            get
            {
                // Casting to object compares references, so the tracker is rebuilt only when the
                // serialized event instance itself has been replaced.
                if (m_OnValueChangedTracker == null || (object)m_OnValueChangedTracker.Event != m_OnValueChangedEventHandler)
                {
                    m_OnValueChangedTracker = new global::UnityEventTracker<TMP_InputField.OnChangeEvent, string>(m_OnValueChangedEventHandler);
                }

                return m_OnValueChangedTracker;
            }
        }

        public global::UnityEventTracker<TMP_InputField.SubmitEvent, string> OnEndEdit
        {
            get
            {
                if (m_OnEndEditTracker == null || (object)m_OnEndEditTracker.Event != m_OnEndEditEventHandler)
                {
                    m_OnEndEditTracker = new global::UnityEventTracker<TMP_InputField.SubmitEvent, string>(m_OnEndEditEventHandler);
                }

                return m_OnEndEditTracker;
            }
        }
        public bool Interactable
        {
            get => m_InputField.interactable;
            set => m_InputField.interactable = value;
        }
        
        public HorizontalIconLabelElement HelpText => m_HelpText;

        public override float preferredHeight
        {
            get
            {
                // The height can be read before initialization, when the cached field rect is
                // still null, so initialization runs on demand.
                if (m_RTInputField == null)
                {
                    OnInitialize();
                }
                
                // For example, a field of 96, a label of 30 and a help line of 24 give 96 + 30 +
                // 16 + 24 + 8 = 174.
                float height =  m_RTInputField.rect.height;

                if (m_TxtLabel.gameObject.activeSelf)
                {
                    height +=  m_TxtLabel.preferredHeight + Spacing;
                }

                if (m_HelpText.gameObject.activeSelf)
                {
                    height += m_HelpText.preferredHeight + 8f;
                }

                return height;
            }
        }

        public void SetText(string text)
        {
            m_InputField.text = text;
        }

        public void SetPlaceholderText(string text)
        {
            m_TxtPlaceholder.text = text;
        }

        public virtual void SetCharacterLimit(int characters)
        {
            m_InputField.characterLimit = characters;
        }

        public void SetLabel(string text)
        {
            m_TxtLabel.text = text;
        }

        public void SetIcon(string url, GARRAREXImage.ImageSettings settings = null)
        {
            m_ImgIcon.LoadImage(url, null, settings);
        }

        /// <summary>
        /// Setting help text always ends any warning and becomes the message that ClearWarningText
        /// returns to.
        /// </summary>
        public void SetHelpText(string text)
        {
            m_HelpTextMessage = text;
            // Turning the warning off first restores the cached border colour.
            SetWarning(false);

            if (!string.IsNullOrEmpty(text))
            {
                m_HelpText.SetLabel(text);
                m_HelpText.SetColor(m_HelpTextColor);
                m_HelpText.SetIconVisibility(false);
                m_HelpText.SetLabelVisibility(true);

                SetLayoutDirty();
            }
            else
            {
                // A layout pass is requested only when the help object is active, since only then
                // does preferredHeight count it.
                if (m_HelpText.gameObject.activeSelf)
                {
                    SetLayoutDirty();
                }
                
                m_HelpText.SetIconVisibility(false);
                m_HelpText.SetLabelVisibility(false);
            }
        }

        public void SetBorderColour(Color color)
        {
            m_ImgBorder.color = color;
        }
        
        public void ResetBorderColour()
        {
            // Fixed grey, independent of the colour cached by SetWarning.
            m_ImgBorder.color = Color.gray;
        }

        /// <summary>
        /// A null or empty text clears the warning instead of showing an empty one.
        /// </summary>
        public void SetWarningText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                m_HelpText.SetLabel(text);
                m_HelpText.SetColor(ColorLibrary.Warning);
                m_HelpText.SetIconVisibility(true);
                m_HelpText.SetLabelVisibility(true);

                // SetWarning caches the border colour only when entering the warning state, so a
                // second warning keeps the original colour for restoring.
                SetWarning(true);
            }
            else
            {
                ClearWarningText();
            }
        }

        public void ClearWarningText()
        {
            // Reapplying the stored message turns the warning off and shows the normal text, or
            // hides the label and icon if there was no message.
            SetHelpText(m_HelpTextMessage);
        }

        public void SetHelpTextVisibility(bool visible)
        {
            // Unlike SetHelpText, this toggles the whole object, which is what preferredHeight
            // checks.
            m_HelpText.gameObject.SetActive(visible);
                    
            SetLayoutDirty();
        }
        
        public void SetContentType(TMP_InputField.ContentType contentType)
        {
            m_InputField.contentType = contentType;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            if (m_InputField != null)
            {
                // The field's events are relayed to the serialized handlers through the two
                // callbacks at the end.
                m_InputField.onValueChanged.AddListener(OnValueChangedCallback, true);
                m_InputField.onEndEdit.AddListener(OnEndEditCallback, true);
            }

            m_RTInputField = GetComponentIfNull(ref m_RTInputField, m_InputField);
            m_RTPlaceholderText = GetComponentIfNull(ref m_RTPlaceholderText, m_TxtPlaceholder);
            m_RTInputText = GetComponentIfNull(ref m_RTInputText, m_TxtInput);
            m_RTLabel = GetComponentIfNull(ref m_RTLabel, m_TxtLabel);
            m_RTBackground = GetComponentIfNull(ref m_RTBackground, m_ImgBackground);
            m_RTBorder = GetComponentIfNull(ref m_RTBorder, m_ImgBorder);
            
            // The icon rect comes from the icon button when one is assigned, otherwise from the
            // plain icon image.
            m_RTIconButton = GetComponentIfNull(ref m_RTIconButton, m_BtnIcon != null ? m_BtnIcon : m_ImgIcon);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // The label rect is sized to its text's preferred height.
            m_RTLabel.SetHeight(m_TxtLabel.preferredHeight);
            
            // The help line is capped at this element's width and resized to its preferred height
            // before its own layout runs, so wrapping is measured against the current width.
            m_HelpText.maxWidth = cachedTrans.rect.width;
            m_HelpText.cachedTrans.SetHeight(m_HelpText.preferredHeight);
            m_HelpText.UpdateLayout();
            
            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);
        }
        
        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_InputField);
            RegisterChildrenComponent(m_TxtPlaceholder);
            RegisterChildrenComponent(m_TxtInput);
            RegisterChildrenComponent(m_ImgBorder);
            RegisterChildrenComponent(m_ImgBackground);
            RegisterChildrenComponent(m_TxtLabel);
            RegisterChildrenComponent(m_ImgIcon);
            RegisterChildrenComponent(m_BtnIcon);
            RegisterChildrenComponent(m_HelpText);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_InputField);
            DeregisterChildrenComponent(m_TxtPlaceholder);
            DeregisterChildrenComponent(m_TxtInput);
            DeregisterChildrenComponent(m_ImgBorder);
            DeregisterChildrenComponent(m_ImgBackground);
            DeregisterChildrenComponent(m_TxtLabel);
            DeregisterChildrenComponent(m_ImgIcon);
            DeregisterChildrenComponent(m_BtnIcon);
            DeregisterChildrenComponent(m_HelpText);
        }

        protected void RefreshBorder()
        {
            // A warning forces the border on even when m_HasBorder is off.
            bool hasBorder = m_HasBorder || m_Warning;

            // With a border, the background shrinks by 3 units on every side so the border image
            // shows around it; without one, it fills its parent.
            Vector2 inset = hasBorder ? new Vector2(3, 3) : Vector2.zero;
            m_RTBackground.offsetMin = inset;
            m_RTBackground.offsetMax = -inset;

            if (m_Warning)
            {
                m_ImgBorder.color = ColorLibrary.Warning;
            }

            m_ImgBorder.gameObject.SetActive(hasBorder);
        }

        public void SetWarning(bool warning)
        {
            // Acting only on a real change keeps a repeated SetWarning(true) from overwriting the
            // cached colour with the warning colour.
            if (m_Warning != warning)
            {
                m_Warning = warning;

                if (m_Warning)
                {
                    m_CachedBorderColor = m_ImgBorder.color;
                    m_ImgBorder.color = ColorLibrary.Warning;
                }
                else
                {
                    m_ImgBorder.color = m_CachedBorderColor;
                }
            }
        }

        private void OnValueChangedCallback(string text)
        {
            // The null check covers a serialized event that was never assigned.
            m_OnValueChangedEventHandler?.Invoke(text);
        }

        private void OnEndEditCallback(string text)
        {
            m_OnEndEditEventHandler?.Invoke(text);
        }
    }
}
