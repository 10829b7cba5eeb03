/*
 * A deprecated text input field, built on the emoji input field, that registers itself with the UI
 * test and ownership systems. It holds a serialized identifier and owner and builds a Status
 * snapshot of its settings, which can be logged as JSON. The base onValueChanged and onEndEdit
 * events are reached through lazily built trackers. SetHomebrewValues copies settings from an
 * element description onto the field and caches a Graphic on the object. In Start, two end-edit
 * listeners are added through the tracker: one moves selection to the continue button, the other
 * writes the final text into the text component.
 */
namespace GARRAREX.UI.Components
{
    using GARRAREX.UI.Emoji;
    using System;
    using System.Collections.Generic;
    using GARRAREX.Utils;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using GARRAREX.UI.Panels;
    using GARRAREX.Testing;
    using Homebrew.Elements;

    /// <summary>
    /// DEPRECATED: This component relies on Text and InputField, swap to LKWDTMPInputField
    /// </summary>
    [SelectionBase]
    [Obsolete("GARRAREXInputField is deprecated. Use LKWDTMPInputField instead.")]
    public class GARRAREXInputField : EmojiInputField, iGARRAREXComponentID, IOwnableComponent, IRemoteTestableComponent
    {
        /// <summary>
        /// Serialized identifier that the AUID property reads and writes with no checks; it starts
        /// as an empty string until one is assigned.
        /// </summary>
        [SerializeField]
        private string m_AUID = "";

        public string AUID
        {
            get { return m_AUID; }
            set { m_AUID = value; }
        }

        /// <summary>
        /// Gives the component interfaces this object's own transform; the getter adds nothing
        /// else.
        /// </summary>
        public Transform ComponentTransform
        {
            get
            {
                return this.transform;
            }
        }

        [SerializeField]
        private GARRAREXText m_PlaceholderText;
        [SerializeField]
        private Graphic m_TargetImage;
        [SerializeField]
        private ContentType m_ContentEnumType;
        [SerializeField]
        private int m_CharacterAllowance;
        [SerializeField] private Color m_Carot_Color = Color.white;
        /// <summary>
        /// Optional button that receives selection when editing ends; SelectContinueButton does
        /// nothing while it is unassigned.
        /// </summary>
        [SerializeField] private GARRAREXButton m_ContineButton;

        /// <summary>
        /// Filled once by SetHomebrewValues, with either the Graphic already on this object or a
        /// newly added GARRAREXHitArea; later calls reuse it.
        /// </summary>
        private Graphic m_CachedGraphic;
        private UnityEventTracker<OnChangeEvent, string> m_OnValueChangedTracker;
        /// <summary>
        /// Built on first access and built again whenever the stored tracker's event no longer
        /// equals the current base.onValueChanged. Listeners added through this property therefore
        /// always go to the live base event, even if that event object has been swapped.
        /// </summary>
        public UnityEventTracker<OnChangeEvent, string> onValueChanged
        {
            get
            {
                if(m_OnValueChangedTracker == null || !m_OnValueChangedTracker.Event.Equals(base.onValueChanged))
                {
                    m_OnValueChangedTracker = new UnityEventTracker<OnChangeEvent, string>(base.onValueChanged);
                }

                return m_OnValueChangedTracker;
            }
        }

        /// <summary>
        /// Obsolete alias that returns the same tracker instance as onValueChanged.
        /// </summary>
        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public UnityEventTracker<OnChangeEvent, string> onValueChange
        {
            get { return onValueChanged; }
        }

        private UnityEventTracker<EndEditEvent, string> m_OnEndEditTracker;
        /// <summary>
        /// Same lazy pattern as onValueChanged: a new tracker is wrapped around base.onEndEdit
        /// whenever the tracked event differs from the current one.
        /// </summary>
        public UnityEventTracker<EndEditEvent, string> onEndEdit
        {
            get
            {
                if(m_OnEndEditTracker == null || !m_OnEndEditTracker.Event.Equals(base.onEndEdit))
                {
                    m_OnEndEditTracker = new UnityEventTracker<EndEditEvent, string>(base.onEndEdit);
                }

                return m_OnEndEditTracker;
            }
        }

        /// <summary>
        /// Serialized reference that the OwnerComponent property reads and writes directly; nothing
        /// checks what kind of component it is.
        /// </summary>
        [SerializeField]
        private Component m_OwnerComponent;

        public Component OwnerComponent
        {
            get
            {
                return m_OwnerComponent;
            }

            set
            {
                m_OwnerComponent = value;
            }
        }

        /// <summary>
        /// Builds a new Status on each call, so the result holds the values at call time and does
        /// not update afterwards.
        /// </summary>
        public IComponentStatus GetComponentStatus()
        {
            return new Status(this);
        }

        /// <summary>
        /// Available from the Inspector context menu; it serializes the detailed status dictionary
        /// with Newtonsoft.Json and sends the text to the log service.
        /// </summary>
        [ContextMenu("Print Component Status")]
        public void PrintComponentStatus()
        {
            LogService.Log(Newtonsoft.Json.JsonConvert.SerializeObject(GetComponentStatus().ToDictionary(true)));
        }

        /// <summary>
        /// Snapshot of the field's settings and event trackers, read by the remote-testing status
        /// API.
        /// </summary>
        public class Status : SelectableComponentStatus
        {
            public string Text;
            public string PlaceholderText;

            public int CharacterLimit;

            public bool ReadOnly;
            
            public ContentType ContentType;
            public InputType InputType;
            public LineType LineType;

            public CharacterValidation CharacterValidation;

            public int EmojiLimit;
            public bool AllowEmoji;
            public bool SubmitOnlyOnEnter;

            public UnityEventTracker<OnChangeEvent, string> OnValueChanged;
            public UnityEventTracker<EndEditEvent, string> OnEndEdit;

            /// <summary>
            /// Copies each value once. PlaceholderText is null when no placeholder is assigned.
            /// Reading onValueChanged and onEndEdit goes through the properties, so the trackers
            /// are created here if they do not exist yet.
            /// </summary>
            public Status(GARRAREXInputField component) : base(component)
            {
                Text = component.text;
                PlaceholderText = component.m_PlaceholderText != null ? component.m_PlaceholderText.text : null;
                CharacterLimit = component.characterLimit;

                ReadOnly = component.readOnly;

                ContentType = component.contentType;
                InputType = component.inputType;
                LineType = component.lineType;

                CharacterValidation = component.characterValidation;

                AllowEmoji = component.m_AllowEmojiInput;
                EmojiLimit = component.EmojiLimit;
                SubmitOnlyOnEnter = component.SubmitOnlyOnEnter;
                
                OnValueChanged = component.onValueChanged;
                OnEndEdit = component.onEndEdit;
            }
            
            /// <summary>
            /// Adds this class's entries after the base entries, so a key with the same name here
            /// overwrites the base one. Enums are stored as their names, and each tracker becomes
            /// its own nested status dictionary.
            /// </summary>
            protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
            {
                base.PopulateFields(dict, detailed);

                dict["Text"] = Text;
                dict["PlaceholderText"] = PlaceholderText;
                dict["CharacterLimit"] = CharacterLimit;
                dict["ReadOnly"] = ReadOnly;
                dict["ContentType"] = ContentType.ToString();
                dict["InputType"] = InputType.ToString();
                dict["LineType"] = LineType.ToString();
                dict["CharacterValidation"] = CharacterValidation.ToString();
                dict["AllowEmoji"] = AllowEmoji;
                dict["EmojiLimit"] = EmojiLimit;
                dict["SubmitOnlyOnEnter"] = SubmitOnlyOnEnter;
                dict["OnValueChanged"] = OnValueChanged.GetStatusDictionary();
                dict["OnEndEdit"] = OnEndEdit.GetStatusDictionary();
            }
        }

        /// <summary>
        /// Copies a Homebrew element's settings onto the field. The text, placeholder and target
        /// graphic are replaced only when the element provides their objects; GetComponent may
        /// still give null if that object has no component of the requested type.
        /// </summary>
        public void SetHomebrewValues(GARRAREXInputFieldElement inputData)
        {
            if (m_CachedGraphic == null)
            {
                // Keeps any Graphic already on the object; only when none is found is a hit area
                // added.
                m_CachedGraphic = gameObject.GetComponent<Graphic>() ?? gameObject.AddComponent<GARRAREXHitArea>();
            }

            if (inputData.TextObject != null)
            {
                m_TextComponent = inputData.TextObject.GetComponent<GARRAREXText>();
            }
            if (inputData.PlaceholderObject != null)
            {
                m_PlaceholderText = inputData.PlaceholderObject.GetComponent<GARRAREXText>();
            }
            if (inputData.TargetGraphic != null)
            {
                m_TargetImage = inputData.TargetGraphic.GetComponent<GARRAREXImage>();
            }
            m_ContentEnumType = inputData.ContentType;

            m_CharacterAllowance = inputData.CharacterLimit;
            m_Carot_Color = inputData.CustomCaratColor;

            transition = inputData.Transition;

            // A fresh Navigation gets only its mode from the element, so all its other fields keep
            // their default values.
            var nav = new Navigation();
            nav.mode = inputData.NavigationMode;

            interactable = inputData.Interactable;

            navigation = nav;

            lineType = inputData.LineType;

            caretBlinkRate = inputData.BlinkRate;
            caretWidth = inputData.CaretWidth;
            // Only the flag that turns on the custom caret colour is set on the base field; the
            // colour value itself is stored in m_Carot_Color.
            customCaretColor = inputData.UseCaretColor;

            selectionColor = inputData.SelectionColor;
        }

        /// <summary>
        /// Moves the text object to the end of its sibling list so it renders after, and so above,
        /// the placeholder and other siblings. The two listeners run in the order added: selection
        /// moves to the continue button first, then the text is written back.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (m_TextComponent != null)
                m_TextComponent.gameObject.transform.SetAsLastSibling();

            onEndEdit.AddListener(SelectContinueButton);
            onEndEdit.AddListener(OnSubmitPressed);
        }

        /// <summary>
        /// Writes the text delivered by end-edit into the text component, so that component shows
        /// the final value.
        /// </summary>
        private void OnSubmitPressed(string text)
        {
            m_TextComponent.text = text;
        }

        /// <summary>
        /// Moves UI selection to the continue button when one is assigned; the text argument is
        /// ignored.
        /// </summary>
        private void SelectContinueButton(string text)
        {
            if (m_ContineButton != null)
            {
                m_ContineButton.Select();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            if (!Services.Ref.UIManager.Exists) return;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!Services.Ref.UIManager.Exists) return;
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            if (!Services.Ref.UIManager.Exists) return;
        }
    }
}
