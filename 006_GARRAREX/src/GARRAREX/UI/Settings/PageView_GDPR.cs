/*
 * GDPR form view built on email and retype input fields plus a confirm button. It passes each
 * field's changed and end-edit text, and the button press, to public delegates. It shows warnings
 * and enables confirming only when the owner calls SetEmailErrorText, SetRetypeErrorText and
 * SetConfirmButtonInteractability. It keeps no form state, so all checks live with whoever
 * subscribes.
 */
using Acme.UI.Elements;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageView_GDPR : PageView
    {
        [SerializeField] private SingleLineInputFieldElement m_EmailInputFieldView; 
        [SerializeField] private SingleLineInputFieldElement m_ConfirmInputFieldView;
        [SerializeField] private GARRAREXButton m_ConfirmButton;

        /// <summary>
        /// Set by the owner; each is invoked through AttemptInvoke from the input method of the
        /// same name.
        /// </summary>
        public Action<string> OnEmailChangedEventHandler;
        public Action<string> OnEmailEndEditEventHandler;
        public Action<string> OnRetypeChangedEventHandler;
        public Action<string> OnRetypeEndEditEventHandler;
        public Action OnConfirmButtonPressedEvent;

        #region Interface
        public void SetConfirmButtonInteractability(bool interactable)
        {
            m_ConfirmButton.interactable = interactable;
        }

        /// <summary>
        /// Null or empty text clears the field's warning, any other text replaces it;
        /// SetRetypeErrorText does the same for the retype field.
        /// </summary>
        public void SetEmailErrorText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                m_EmailInputFieldView.SetWarningText(text);
            }
            else
            {
                m_EmailInputFieldView.ClearWarningText();
            }
        }

        public void SetRetypeErrorText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                m_ConfirmInputFieldView.SetWarningText(text);
            }
            else
            {
                m_ConfirmInputFieldView.ClearWarningText();
            }
        }
        #endregion

        #region Input Events
        /// <summary>
        /// Handlers in this region add no logic; each hands its input straight to its delegate.
        /// </summary>
        public void OnConfirmButtonPressed()
        {
            OnConfirmButtonPressedEvent.AttemptInvoke();
        }

        public void OnEmailChanged(string text)
        {
            OnEmailChangedEventHandler.AttemptInvoke(text);
        }

        public void OnEmailEndEdit(string text)
        {
            OnEmailEndEditEventHandler.AttemptInvoke(text);
        }

        public void OnRetypeChanged(string text)
        {
            OnRetypeChangedEventHandler.AttemptInvoke(text);
        }

        public void OnRetypeEndEdit(string text)
        {
            OnRetypeEndEditEventHandler.AttemptInvoke(text);
        }
        #endregion
    }
}
