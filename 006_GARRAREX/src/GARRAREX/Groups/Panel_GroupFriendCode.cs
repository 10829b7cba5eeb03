/*
 * Dialog for entering a friend code. The input accepts only letters, digits and dashes,
 * upper-cases letters, and rewrites the text into dash-separated groups of three as the user
 * types. Submit becomes pressable once the formatted code is at least seven characters long, and
 * OnSubmitAction receives the field text with its dashes. SetStatus shows a localised message that
 * the next edit hides again.
 */
#region Using Directives

using System;
using System.Text;
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupFriendCode : Panel
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables

        [SerializeField] private LKWDTMPInputField m_InputField;
        [SerializeField] private GARRAREXButton m_BtnSubmit;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus;
        [SerializeField] private CanvasGroup m_CanvasGroup;
        #endregion

        #region Properties & Variables
        
        /// <summary>
        /// Reused for every edit, so reformatting does not create a new builder each time.
        /// </summary>
        private StringBuilder FriendCodeBuilder { get; } = new StringBuilder();
        /// <summary>
        /// Set while OnValueChanged writes the field, because that write raises onValueChanged
        /// again and would otherwise re-enter the method.
        /// </summary>
        private bool LockInput { get; set; }
        #endregion

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();
            m_InputField.onValueChanged.AddListener(OnValueChanged);
            m_InputField.onValidateInput = OnValidateInput;
            m_BtnSubmit.interactable = false;
        }
        #endregion

        #region Base Class Methods

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            if (!showAnimation)
            {
                return;
            }

            m_CanvasGroup.alpha = 0;
            m_CanvasGroup.DOFade(1f, 0.25f);
        }
        
        #endregion
        
        #region Event Handling

        private void OnValueChanged(string text)
        {
            if (LockInput)
            {
                return;
            }

            LockInput = true;
            
            m_TxtStatus.gameObject.SetActive(false);
            FriendCodeBuilder.Length = 0;
            FriendCodeBuilder.Append(text);
            FriendCodeBuilder.Replace("-","");
            
            // Walking backwards, a dash goes after every third character from the start but never
            // after the last one, and each insertion shifts only later indices. Example: ABCDEFG
            // becomes ABC-DEF-G.
            for (var i = FriendCodeBuilder.Length - 1; i >= 0; i--)
            {
                if (i == FriendCodeBuilder.Length - 1 || ((i + 1) % 3 != 0))
                {
                    continue;
                }

                FriendCodeBuilder.Insert(i + 1, '-');
            }

            m_InputField.text = FriendCodeBuilder.ToString();
            // The length counts dashes, so six code characters are needed. ABCDEF gives ABC-DEF
            // with length 7, while ABCDE gives ABC-DE with length 6.
            m_BtnSubmit.interactable = FriendCodeBuilder.Length >= 7;
            
            LockInput = false;
        }

        private static char OnValidateInput(string text, int index, char c)
        {
            if (!char.IsLetterOrDigit(c) && (c != '-'))
            {
                // Returning the null character makes the input field drop the typed character; any
                // Unicode letter or digit passes.
                return '\0';
            }
            
            if (char.IsLower(c))
            {
                c = char.ToUpper(c);
            }

            return c;
        }
        #endregion

        #region Buttons
        #endregion

        #region UI Methods

        #endregion

        #region Public Methods

        public void ClearInput()
        {
            // Clearing the text also goes through OnValueChanged, which hides the status and
            // disables submit as well.
            m_InputField.text = string.Empty;
            m_BtnSubmit.interactable = false;
        }      
        
        public void SetStatus(LocalisationKey key)
        {
            m_TxtStatus.gameObject.SetActive(true);
            m_TxtStatus.text = key.Localise();
        }

        public Action<string> OnSubmitAction;

        public void OnSubmitPressed()
        {
            OnSubmitAction.AttemptInvoke(m_InputField.text);
        }

        public Action OnCloseAction;

        public void OnClosePressed()
        {
            OnCloseAction.AttemptInvoke();
        }

        #endregion

        #region Private Methods
        #endregion
    }
}
