/*
 * Account-deletion form view that only relays and displays. The email and retype fields forward
 * their changed and end-edit texts to public delegates, and the confirm button forwards its press
 * to OnConfirmButtonPressedEvent. The subscriber does any validation. It then calls back through
 * SetEmailErrorText, SetRetypeErrorText and SetConfirmButtonInteractability to show warnings and
 * allow confirming. The view keeps no form state of its own.
 */
using Acme.UI.Elements;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.UI.Settings
{
    public class PageView_AccountDelete : PageView
    {
        [SerializeField] private SingleLineInputFieldElement m_EmailInputFieldView;
        [SerializeField] private SingleLineInputFieldElement m_ConfirmInputFieldView;
        [SerializeField] private GARRAREXButton m_ConfirmButton;

        /// <summary>
        /// Assigned by the owner; each is invoked through AttemptInvoke by the matching input
        /// method below.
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
        /// A null or empty text clears the warning instead of showing a blank one;
        /// SetRetypeErrorText treats the retype field the same way.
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
        /// These public entry points do nothing but forward their input to the matching delegate.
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
