/*
 * Lets the player pick a chat colour, with preview swatches. OnEnable builds a preview ChatData
 * carrying LifeSettings.ChatColour and marks the panel dirty, and Update redraws from that data
 * when it is dirty. Whenever the colour picker reports a change, Update also mirrors the picked
 * colour onto the swatch, hex background and hex text, with contrasting text colours. OnDisable
 * hands ReturnPanel the picker's colour if the picker has a selection, otherwise null. Save only
 * pops the panel, while close first puts the starting colour back into the picker.
 */
using System;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.Chat;
using GARRAREX.ConfigurationClasses;

namespace GARRAREX.UI.Panels
{
    public class Panel_ChatColour : Panel
    {
        [SerializeField] UIColourPicker ColourPicker = null;

        [Header("Current Selection")]
        [SerializeField] private GARRAREXImage ImgCurrentColour = null;
        [SerializeField] private GARRAREXTextMeshProUGUI TxtCurrentColour = null;

        [Header("Now Selection")]
        [SerializeField] private GARRAREXImage ImgNowColour = null;
        [SerializeField] private GARRAREXTextMeshProUGUI TxtNowColour = null;
        [SerializeField] GARRAREXImage[] ImgHexBackground = null;
        [SerializeField] GARRAREXTextMeshProUGUI TxtHash = null;
        [SerializeField] GARRAREXImage ImgEditIcon = null;

        [SerializeField] GARRAREXButton BtnSave = null;
        [SerializeField] GameObject ChatColourPicker = null;

        [SerializeField] GARRAREXTextMeshProUGUI m_TxtColourHex = null;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtInputColourHex = null;
        [SerializeField] LKWDTMPInputField m_InputFieldHex = null;

        [SerializeField] GameObject[] m_ColourPresets = null;

        /// <summary>
        /// Callback run from OnDisable with the chosen colour or null; the opener sets it to
        /// receive the result.
        /// </summary>
        public System.Action<Color?> ReturnPanel { get; set; }

        private ChatData m_chatData;
        private UIChatMsg m_currentChatMsg;
        private bool m_isDirty;

        /// <summary>
        /// Assigning the data also marks the panel dirty, so the next Update redraws it.
        /// </summary>
        private ChatData ChatInfo
        {
            get { return m_chatData; }
            set
            {
                m_chatData = value;
                SetDirty();
            }
        }

        private void SetDirty()
        {
            m_isDirty = true;
        }

        void Start()
        {
            // Preset colours come from the "ChatColours" configuration value. Only as many preset
            // objects as there are both slots and configured entries are switched on; the rest
            // keep their state from the scene.
            Services.Configuration.GetValue("ChatColours", out ChatColours c);

            for (int i = 0; i < m_ColourPresets.Length; i++)
            {
                string[] presets = c.presets;
                if (i > presets.Length - 1)
                {
                    break;
                }

                Color col = GARRAREXTools.ParseColor(presets[i], 0);
                m_ColourPresets[i].SetActive(true);
                m_ColourPresets[i].GetComponentInChildren<GARRAREXImage>().color = col;
            }
        }

        private void OnEnable()
        {
            // Rebuilt on each enable, so the "current" colour reflects LifeSettings.ChatColour at
            // the time the panel opens.
            ChatInfo = new ChatData(string.Empty, string.Empty, Brivator.Localisation.GetText("Chat_SelectColour"), LifeSettings.ChatColour, eChatType.Public);
            BtnSave.gameObject.SetActive(false);
            ChatColourPicker.SetActive(true);

            // Registered here and deregistered in OnDisable, so the back action closes this panel
            // only while it is shown.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnCloseClicked);

            if (ImgNowColour != null)
                m_isDirty = true;

            if (m_chatData.Colour.HasValue)
                ColourPicker.SetDefaultColour(m_chatData.Colour.Value);

            // Paired with RemoveAllListeners in OnDisable, so repeated enables do not stack
            // handlers.
            m_InputFieldHex.onEndEdit.AddListener(InputFieldEndEdit);
        }

        void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);

            ChatColourPicker.SetActive(false);
            BtnSave.gameObject.SetActive(false);

            m_InputFieldHex.onEndEdit.RemoveAllListeners();

            if (ColourPicker.Selected)
                ReturnPanel?.Invoke(ColourPicker.UserColour);

            else
                ReturnPanel?.Invoke(null);
        }

        private void Update()
        {
            if (m_isDirty)
            {
                m_isDirty = false;
                GenerateChatWidget();
                BtnSave.gameObject.SetActive(false);
            }
            // The Unity object test yields false for a missing picker; the redraw runs only on a
            // frame where the picker reports a change.
            if (ColourPicker ? ColourPicker.CheckDirtyAndClean() : false)
            {
                Color col = ColourPicker.UserColour;
                if (null != ImgNowColour)
                {
                    ImgNowColour.color = col;
                    TxtNowColour.color = Panel_Chat.FindContrastColour(col);
                }

                if (ImgHexBackground.Length > 0)
                {
                    for (int i = 0; i < ImgHexBackground.Length; i++)
                        ImgHexBackground[i].color = col;
                }

                if (m_TxtColourHex != null)
                {
                    // ToHtmlStringRGB gives six hex digits with no '#' and no alpha, so pure red
                    // becomes "FF0000"; the input field is set to the same text.
                    m_TxtColourHex.text = ColorUtility.ToHtmlStringRGB(col);
                    m_TxtColourHex.color = Panel_Chat.FindContrastColour(col);
                    m_InputFieldHex.text = m_TxtColourHex.text;
                    m_TxtInputColourHex.color = Panel_Chat.FindContrastColour(col);
                    TxtHash.color = Panel_Chat.FindContrastColour(col);
                }

                ImgEditIcon.color = Panel_Chat.FindContrastColour(col);
            }
        }

        /// <summary>
        /// Shows the picker's colour on the "now" swatch and the data's colour on the "current"
        /// swatch, hex background and hex text. Each gets a contrasting text colour from
        /// Panel_Chat.FindContrastColour.
        /// </summary>
        private void GenerateChatWidget()
        {
            if (m_chatData == null)
                return;

            if (ImgNowColour != null)
            {
                Color col = ColourPicker.UserColour;
                ImgNowColour.color = col;
                TxtNowColour.color = Panel_Chat.FindContrastColour(col);
            }

            Color? newColour = m_chatData.Colour;
            Color colour = newColour.Value;
            if (ImgCurrentColour != null)
            {
                ImgCurrentColour.color = colour;
                TxtCurrentColour.color = Panel_Chat.FindContrastColour(colour);
            }

            if (ImgHexBackground.Length > 0)
            {
                for (int i = 0; i < ImgHexBackground.Length; i++)
                    ImgHexBackground[i].color = colour;
            }

            if (m_TxtColourHex != null)
            {
                m_TxtColourHex.text = ColorUtility.ToHtmlStringRGB(colour);
                m_TxtColourHex.color = Panel_Chat.FindContrastColour(colour);
                m_InputFieldHex.text = m_TxtColourHex.text;
                m_TxtInputColourHex.color = Panel_Chat.FindContrastColour(colour);
                TxtHash.color = Panel_Chat.FindContrastColour(colour);
            }
            ImgEditIcon.color = Panel_Chat.FindContrastColour(colour);
        }

        private void InputFieldEndEdit(string text)
        {
            // Empty text is ignored. Otherwise the text is applied only when
            // Valmetix.SoftKeyboard.Enter() returns true, and it is then written back into the
            // field.
            if (text.Length == 0)
                return;

            if (Valmetix.SoftKeyboard.Enter())
            {
                ColourPicker.SetColourFromText(text);
                m_InputFieldHex.text = text;
            }

        }

        /// <summary>
        /// The Save button stays hidden until this is called with true; every dirty redraw in
        /// Update, every enable and every disable hide it again.
        /// </summary>
        public void EnableSaveButton(bool state)
        {
            BtnSave.gameObject.SetActive(state);
        }

        public void OnSaveClicked()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.ClickX, 1f, 1f);
            Services.UIManager.Pop<Panel_ChatColour>();
        }

        public void OnCloseClicked()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.ClickX, 1f, 1f);
            // Restores the colour the panel opened with, so when the picker has a selection
            // OnDisable reports that colour rather than an unsaved edit.
            ColourPicker.UserColour = m_chatData.Colour.Value;
            Services.UIManager.Pop<Panel_ChatColour>();
        }
    }
}
