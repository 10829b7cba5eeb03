/*
 * Shows a colour as an editable six-digit hex field on a swatch and reports edits through a colour
 * event. A colour enters through SetColour or through the input field's end-edit callback. Either
 * way it is stored in m_Colour, the element is marked dirty, and OnColourChanged is raised.
 * UpdateElement later paints the backgrounds in that colour, tints the text and edit icon with a
 * contrasting colour, and rewrites the field text from m_Colour. A failed parse keeps the old
 * colour and restores the field text.
 */
using System;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class ColourHexInputElement : BaseElement
    {
        #region Inspector

        [SerializeField] private GARRAREXImage m_ImgBackgroundLeft;
        [SerializeField] private GARRAREXImage m_ImgBackgroundRight;
        [SerializeField] private GARRAREXImage m_ImgEditIcon;
        [SerializeField] private LKWDTMPInputField m_InputField;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtInputField;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtHash;

        /// <summary>
        /// Holds the displayed colour. The field text is rebuilt from this value on every update
        /// and after a failed parse, not read back from the field.
        /// </summary>
        [SerializeField] private Color m_Colour = Color.white;

        [SerializeField]
        private OnColourChangedEvent m_OnColourChanged = new OnColourChangedEvent();

        [Serializable]
        public class OnColourChangedEvent : UnityEvent<Color>
        { }

        #endregion Inspector

        #region Tracker Properties

        /// <summary>
        /// Cached wrapper around m_OnColourChanged. The getter rebuilds it when it is missing or no
        /// longer wraps the same event instance as the serialized field, so listeners attach to the
        /// event that actually fires.
        /// </summary>
        private UnityEventTracker<OnColourChangedEvent, Color> m_OnColourChangedTracker;
        public UnityEventTracker<OnColourChangedEvent, Color> OnColourChanged
        {
            get
            {
                if (m_OnColourChangedTracker == null || !m_OnColourChangedTracker.Event.Equals(m_OnColourChanged))
                {
                    m_OnColourChangedTracker = new UnityEventTracker<OnColourChangedEvent, Color>(m_OnColourChanged);
                }

                return m_OnColourChangedTracker;
            }
        }

        #endregion Tracker Properties

        #region Properties

        public Color Colour => m_Colour;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Raises OnColourChanged on every call, even when the colour has not changed. The visual
        /// refresh waits for the next UpdateElement, which SetDirty requests.
        /// </summary>
        public void SetColour(Color color)
        {
            m_Colour = color;

            SetDirty();
            OnColourChanged.Invoke(m_Colour);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // UnityEvent accepts duplicate listeners, so removing first keeps a single
            // subscription if OnInitialize runs more than once.
            m_InputField.onEndEdit.RemoveListener(OnInputFinished);
            m_InputField.onEndEdit.AddListener(OnInputFinished);
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            m_ImgBackgroundLeft.color = m_Colour;
            m_ImgBackgroundRight.color = m_Colour;

            // The hash text, input text and edit icon share one contrast colour derived from the
            // swatch colour.
            Color contrastColor = m_Colour.GetContrastColourForText();
            m_TxtHash.color = contrastColor;
            m_TxtInputField.color = contrastColor;
            m_ImgEditIcon.color = contrastColor;

            // ToHtmlStringRGB writes six hex digits without alpha. For example, white becomes
            // FFFFFF, and any transparency in m_Colour does not appear in the field.
            m_InputField.text = ColorUtility.ToHtmlStringRGB(m_Colour);
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgBackgroundLeft);
            RegisterChildrenComponent(m_ImgBackgroundRight);
            RegisterChildrenComponent(m_ImgEditIcon);
            RegisterChildrenComponent(m_TxtHash);
            RegisterChildrenComponent(m_InputField);
            RegisterChildrenComponent(m_TxtInputField);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgBackgroundLeft);
            DeregisterChildrenComponent(m_ImgBackgroundRight);
            DeregisterChildrenComponent(m_ImgEditIcon);
            DeregisterChildrenComponent(m_TxtHash);
            DeregisterChildrenComponent(m_InputField);
            DeregisterChildrenComponent(m_TxtInputField);
        }

        #region Callbacks

        /// <summary>
        /// Runs when editing ends. If FromHexString throws, the catch logs the input and resets the
        /// field to the last stored colour; no event is raised and m_Colour keeps its old value.
        /// </summary>
        private void OnInputFinished(string text)
        {
            try
            {
                m_Colour = text.FromHexString();

                SetDirty();
                OnColourChanged.Invoke(m_Colour);
            }
            catch (Exception e)
            {
                LogService.Log(ZString.Format("ColourHexInputElement - Failed to parse colour from input {0}", text));
                m_InputField.text = ColorUtility.ToHtmlStringRGB(m_Colour);
            }
        }

        #endregion Callbacks

        #endregion Methods
    }
}
