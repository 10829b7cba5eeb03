/*
 * Runs the email login form: the body slides in from the right when shown and back out through
 * AnimateOut. The submit button is enabled only while both fields pass StringValidator. Warnings
 * appear for a field only after the user has finished editing it once, which two flags track.
 * Typing disables submit until the next end-edit revalidates. Button presses are reported through
 * the public Action fields, and the entered text is read through EmailText and PasswordText.
 */
#region

using Acme.UI.Elements;
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using Brivator;
using Brivator.Core;
using UnityEngine;
using GARRAREX.Utils.Extensions;

#endregion // Using

namespace GARRAREX.UI.Panels
{
    public class Panel_LoginViaEmail : Panel
    {
        #region Unity Components

        [Header("Scene References")]
        [SerializeField]
        private SingleLineInputFieldElement m_EmailInputField;
        [SerializeField]
        private SingleLineInputFieldElement m_PasswordInputField;
        [SerializeField]
        private GARRAREXButton m_SubmitButton;
        [SerializeField]
        private RectTransform m_RectPanel;
        [SerializeField]
        private RectTransform m_BodyPanel;
        [SerializeField]
        private GameObject m_BtnHelpshift;

        #endregion

        #region Fields

        /// <summary>
        /// Set on the first end-edit and never cleared, so each field shows warnings only after it
        /// has been left once.
        /// </summary>
        private bool m_EmailEndEdit;
        private bool m_PasswordEndEdit;

        #endregion

        #region Const

        private const float TweenTimeIn = 0.25f;
        private const float TweenTimeOut = 0.4f;
        
        #endregion Const

        #region Properties

        public string EmailText => m_EmailInputField.Text;
        public string PasswordText => m_PasswordInputField.Text;

        #endregion

        #region Events
        
        public Action OnBackPressed;
        public Action OnHelpshiftPressed;
        public Action OnPasswordForgottenPressed;
        public Action OnSubmitPressed;
        
        #endregion Events

        #region Panel Tween Functions

        /// <summary>
        /// Places the body one panel width to the right before the panel becomes visible.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            //Check the rect
            m_BodyPanel.anchoredPosition = new Vector2(m_RectPanel.rect.width, 0);
        }

        /// <summary>
        /// Starts from one width to the right and tweens x to 0 over TweenTimeIn; finishedCallback
        /// runs only when the tween completes.
        /// </summary>
        protected override void OnTweenShow(Action finishedCallback)
        {
            //Check the rect
            m_BodyPanel.anchoredPosition = new Vector2(m_RectPanel.rect.width, 0);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);

            m_BodyPanel.DOAnchorPosX(0, TweenTimeIn).OnComplete(() => { finishedCallback(); });
        }

        /// <summary>
        /// Mirror of the show tween over TweenTimeOut, moving x back to the panel width; callback
        /// runs only when the tween completes.
        /// </summary>
        public void AnimateOut(Action callback)
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut);
            var targetx = m_RectPanel.rect.width;
            m_BodyPanel.DOAnchorPosX(targetx, TweenTimeOut)
                .OnComplete(() => { callback(); });
        }

        #endregion

        /// <summary>
        /// Both end-edit flags are still false here, so the initial validation shows no warnings
        /// and enables submit only if the fields already hold valid text.
        /// </summary>
        public void Initialise()
        {
            SetSubmitButton(m_SubmitButton);
            ValidateEmailPassword();

            EvleNo.InviteLanding.OnLoginViaEmail(this);
        }

        public void SetHelpshiftCount(int count)
        {
            // A count of zero or less hides the button.
            m_BtnHelpshift.SetActive(count > 0);
        }

        public void SetSubmitButtonInteractive(bool interactive)
        {
            m_SubmitButton.interactable = interactive;
        }

        private void ValidateEmailPassword()
        {
            var validEmail = StringValidator.ValidateEmail(m_EmailInputField.Text);
            var validPassword = StringValidator.ValidatePassword(m_PasswordInputField.Text);

            // A field with invalid text that has never been left shows no warning yet.
            if (validEmail || !m_EmailEndEdit)
            {
                m_EmailInputField.ClearWarningText();
            }
            else
            {
                m_EmailInputField.SetWarningText(Localisation.GetText("EmailInputFieldError_InvalidFormat"));
            }

            if (validPassword || !m_PasswordEndEdit)
            {
                m_PasswordInputField.ClearWarningText();
            }
            else
            {
                m_PasswordInputField.SetWarningText(Localisation.GetText("PasswordInputFieldError_TooShort"));
            }

            // Submit needs both fields valid, independent of the end-edit flags.
            SetSubmitButtonInteractive(validEmail && validPassword);
        }

        #region Unity Events

        /// <summary>
        /// Any edit disables submit until an end-edit runs ValidateEmailPassword again; e.g. typing
        /// into an already valid form greys the button until the field is left.
        /// </summary>
        public void OnValueChanged(string text)
        {
            m_SubmitButton.interactable = false;
        }

        public void OnEndEditPassword(string text)
        {
            m_PasswordEndEdit = true;
            ValidateEmailPassword();
        }

        public void OnEndEditEmail(string text)
        {
            m_EmailEndEdit = true;
            ValidateEmailPassword();
        }

        public void OnBtnBackPressed()
        {
            OnBackPressed.AttemptInvoke();
        }

        public void OnBtnHelpshiftPressed()
        {
            OnHelpshiftPressed.AttemptInvoke();
        }

        public void OnBtnPasswordForgottenPressed()
        {
            OnPasswordForgottenPressed.AttemptInvoke();
        }

        public void OnBtnSubmitPressed()
        {
            OnSubmitPressed.AttemptInvoke();
        }

        #endregion
    }
}
