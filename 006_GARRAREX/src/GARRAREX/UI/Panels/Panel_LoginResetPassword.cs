/*
 * Collects an email address for a password reset and reports back, help and submit presses through
 * public callbacks, while EmailText exposes the entered address. Initialise resets the panel to
 * its input state with confirm disabled, and validates any prefilled email at once. Editing the
 * text disables confirm until OnEmailEntered validates the field again. DisplaySuccessConfirmation
 * swaps the input and button for a localised message.
 */
using Acme.UI.Elements;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using Brivator;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils;
using System;

namespace GARRAREX.UI.Panels
{
	public class Panel_LoginResetPassword : Panel
	{
		private const float TweenTimeIn = 0.25f;

		private const float TweenTimeOut = 0.4f;

		public Action OnBackPressed;

		public Action OnHelpshiftPressed;

		public Action OnSubmitPressed;

		[SerializeField]
		private SingleLineInputFieldElement m_EmailInputField;

		[SerializeField]
		private ContainedButtonElement m_ConfirmButton;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtConfirm;

		[SerializeField]
		private GameObject m_HelpShiftIcon;

		[SerializeField]
		private RectTransform m_BodyPanel;

		public string EmailText
		{
			get
			{
				return this.m_EmailInputField.Text;
			}
		}

		public override eBackgroundFaderType BackgroundFaderType
		{
			get
			{
				return eBackgroundFaderType.Black;
			}
		}

		/// <summary>
		/// A null or empty email leaves confirm disabled with no warning shown.
		/// </summary>
		public void Initialise(string email)
		{
			this.m_TxtConfirm.gameObject.SetActive(false);
			this.m_ConfirmButton.gameObject.SetActive(true);
			this.m_ConfirmButton.interactable = false;
			this.m_EmailInputField.gameObject.SetActive(true);
			this.m_EmailInputField.Text = email;
			if (!string.IsNullOrEmpty(email))
			{
				this.OnEmailEntered(email);
			}
		}

		public void SetHelpshiftCount(int count)
		{
			this.m_HelpShiftIcon.SetActive(count > 0);
		}

		public void DisplaySuccessConfirmation()
		{
			this.m_EmailInputField.gameObject.SetActive(false);
			this.m_ConfirmButton.gameObject.SetActive(false);
			this.m_TxtConfirm.gameObject.SetActive(true);
			// The "<EMAIL>" placeholder is replaced with the address still held by the hidden
			// input field.
			this.m_TxtConfirm.text = LocalisationKeys.ForgottenPasswordSuccess.LocaliseWithReplacement("<EMAIL>", this.m_EmailInputField.Text);
		}

		/// <summary>
		/// Any edit disables confirm so that an earlier valid result cannot be submitted; only
		/// OnEmailEntered turns it back on.
		/// </summary>
		public void OnValueChanged(string val)
		{
			this.m_ConfirmButton.interactable = false;
		}

		/// <summary>
		/// This validates the field's current Text, not val, so it gives the same result whichever
		/// caller passes the string.
		/// </summary>
		public void OnEmailEntered(string val)
		{
			bool isValid = Brivator.Core.StringValidator.ValidateEmail(this.m_EmailInputField.Text);
			if (isValid)
			{
				this.m_EmailInputField.ClearWarningText();
			}
			else
			{
				this.m_EmailInputField.SetWarningText(Brivator.Localisation.GetText("EmailInputFieldError_InvalidFormat"));
			}
			this.m_ConfirmButton.interactable = isValid;
		}

		public void OnBtnBackPressed()
		{
			this.OnBackPressed.AttemptInvoke();
		}

		public void OnBtnHelpshiftPressed()
		{
			this.OnHelpshiftPressed.AttemptInvoke();
		}

		public void OnBtnSubmitPressed()
		{
			this.OnSubmitPressed.AttemptInvoke();
		}
	}
}
