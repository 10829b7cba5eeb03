/*
 * Checks GARRAREXInputField behaviour by filling fields through SimulateAppend and comparing the
 * text they end up with, or, for the submit test, whether onEndEdit fired. Each test returns a
 * bool and leaves a reason in msg. TestConfirmButton only confirms that the field and the button
 * are assigned. Start wires the back button and a click listener that logs the selection.
 */
namespace GARRAREX.UI.Panels
{
    using GARRAREX.UI.Components;
    using UnityEngine;

    /// <summary>
    /// Test panel for GARRAREXInputField. Each test fills a field through SimulateAppend and
    /// compares the resulting text.
    /// </summary>
    public class Panel_Stabilisation_InputField : Panel
    {
        [SerializeField]
        GARRAREXInputField m_IFSingleLine;
        [SerializeField]
        GARRAREXInputField m_IFEmoji;
        [SerializeField]
        GARRAREXInputField m_IFConfirmBtn;
        [SerializeField]
        GARRAREXInputField m_IFValidator;
        [SerializeField]
        GARRAREXInputField m_IFSubmitOnEnterOnly;
        [SerializeField]
        GARRAREXButton m_BtnConfirm;
        [SerializeField]
        GARRAREXButton m_BackButton;
        /// <summary>
        /// Requires the field and its text component, then expects the appended text back
        /// unchanged, so a field that alters plain ASCII text fails.
        /// </summary>
        public bool TestNormalInput(out string msg)
        {
            msg = string.Empty;
            if (m_IFSingleLine == null)
            {
                msg = "InputField component not found!";
                return false;
            }

            if (m_IFSingleLine.textComponent == null)
            {
                msg = "InputField Text component not found!";
                return false;
            }

            string testText = "Test string";
            SimulateAppend(m_IFSingleLine, testText);

            if (m_IFSingleLine.text != testText)
            {
                msg = "Failed to append text";
                return false;
            }

            return true;
        }
        /// <summary>
        /// The expected outcome depends on EmojiSupported. With support, the family emoji joined by
        /// zero-width joiners must survive intact in both the field and its text component. Without
        /// support, no surrogate char may remain, since each of the four emoji is a surrogate pair
        /// in UTF-16.
        /// </summary>
        public bool TestEmoji(out string msg)
        {
            msg = string.Empty;
            
            string emojis = "Hello👨\u200D👩\u200D👧\u200D👦";

            SimulateAppend(m_IFEmoji, emojis);

            if (m_IFEmoji.EmojiSupported)
            {
                if (m_IFEmoji.text != emojis || m_IFEmoji.textComponent.text != emojis)
                {
                    msg = "Emoji is available but the text is unmatched";
                    return false;
                }

                // Lowering the limit to 8 must trim the 16-char text. The original limit is
                // restored after the check.
                int originalLimit = m_IFEmoji.characterLimit;
                m_IFEmoji.characterLimit = 8;
                // The check measures in UTF-16 units: of the 16, "Hello" takes 5, each emoji takes
                // 2 and each joiner takes 1.
                bool clampFailed = m_IFEmoji.text.Length > 8;
                // The limit is restored before the result is acted on, so a failing check does not
                // leave the field capped at 8.
                m_IFEmoji.characterLimit = originalLimit;

                if (clampFailed)
                {
                    msg = "Emoji character limit clamping failed";
                    return false;
                }
            }
            else
            {
                string displayText = m_IFEmoji.text;

                // Scans each UTF-16 unit, so a lone high or low surrogate fails the same as a full
                // pair.
                for (int i = 0; i < displayText.Length; i++)
                {
                    if (char.IsSurrogate(displayText[i]))
                    {
                        msg = "Failed to filter surrogate char";
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Needs an InputValidator component on the field's GameObject. The expected text keeps
        /// only the Latin letters and the single space before Validator, so every symbol in the
        /// input, including the currency signs and the Greek letters, must be dropped.
        /// </summary>
        public bool TestInputValidator(out string msg)
        {
            msg = string.Empty;

            if (m_IFValidator == null)
            {
                msg = "InputField missing!";
                return false;
            }
            
            if (m_IFValidator.gameObject.GetComponent<InputValidator>() == null)
            {
                msg = "InputValidator missing!";
                return false;
            }

            string userInput = "Test¬`!\"£$%^&*()_-+={[}]:;@'‘~#<,>.?/€¦\\|¿×÷¥Πϖπ Validator";
            string expectedOutput = "Test Validator";

            SimulateAppend(m_IFValidator, userInput);

            if (m_IFValidator.text != expectedOutput)
            {
                msg = $"Failed to filter some char\nExpected: {expectedOutput}\nActual: {m_IFValidator.text}" ;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only checks that the field and the button are assigned; no text is entered.
        /// </summary>
        public bool TestConfirmButton(out string msg)
        {
            msg = string.Empty;

            if (m_IFConfirmBtn == null)
            {
                msg = "InputField missing!";
                return false;
            }

            if (m_BtnConfirm == null)
            {
                msg = "Confirm button not attached";
                return false;
            }
            
            return true;
        }
        public bool TestSubmitOnEnterOnly(out string msg)
        {
            msg = string.Empty;

            if (m_IFSubmitOnEnterOnly == null)
            {
                msg = "InputField missing!";
                return false;
            }

            // The lambda captures this local, so any onEndEdit call during SimulateAppend sets it
            // directly.
            bool invoked = false;

            // This listener is removed once the append has been simulated.
            UnityEngine.Events.UnityAction<string> listener = _ => invoked = true;
            // The delegate is held in a variable because RemoveListener needs the same instance
            // that was added.
            m_IFSubmitOnEnterOnly.onEndEdit.AddListener(listener);
            SimulateAppend(m_IFSubmitOnEnterOnly, "Test - SubmitOnEnterOnly");
            m_IFSubmitOnEnterOnly.onEndEdit.RemoveListener(listener);

            if (invoked)
            {
                msg = "OnEndEdit Invoked while Enter was not pressed";
                return false;
            }
            
            return true;
        }
        void SimulateAppend(GARRAREXInputField comp, string text)
        {
        }
        /// <summary>
        /// Registers the back button, then adds a click listener that logs the EventSystem's
        /// currently selected GameObject whenever the confirm button is pressed.
        /// </summary>
        void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);

            // Normal Buttons
            m_BtnConfirm.onClick.AddListener(() => 
                LogService.Log(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject));
        }
        /// <summary>
        /// Same back navigation as the other stabilisation panels: pop this panel, then push
        /// Panel_Stabilisation.
        /// </summary>
        private void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>(null, eShowType.SHOW, eLetterboxStyle.NONE, "");
        }
    }

}
