/*
 * Manage-my-data form: the user enters an email twice, and confirming sends a ManageMyData request
 * for it. Field values are stored only on end-edit and cleared on every change, so OnEndEdit
 * validates exactly what the user finished typing and the confirm button stays disabled while
 * typing. OnRequestFinished turns the response into a popup: a pending notice for status 417, a
 * retry prompt for other errors, and on success a notice whose confirmation closes the page.
 */
using Brivator;
using Brivator.Core;
using GARRAREX.Utils;
using GARRAREX.WebService;

namespace GARRAREX.UI.Settings
{
	public class PageState_GDPR : PageState_InputFieldForm
	{
		protected override PageView.eType m_PageViewType => PageView.eType.GDPR;
		
		private PageView_GDPR m_View => m_PageView as PageView_GDPR;

		private string m_Email;
		private string m_Retype;

		private bool m_EmailEndEdit;
		private bool m_RetypeEndEdit;

		/// <summary>
		/// Holds the request in flight, or null; while set it blocks a second request until the
		/// callback clears it.
		/// </summary>
		private IWebRequest m_Request;
		
		protected override void OnEnter()
		{
			base.OnEnter();

			m_View.SetConfirmButtonInteractability(false);
			m_View.OnEmailChangedEventHandler = OnEmailChanged;
			m_View.OnRetypeChangedEventHandler = OnRetypeChanged;
			m_View.OnEmailEndEditEventHandler = OnEmailEndEdit;
			m_View.OnRetypeEndEditEventHandler = OnRetypeEndEdit;
			m_View.OnConfirmButtonPressedEvent = OnConfirmPressed;
		}

		protected override bool IsCloseAllowed()
		{
			return string.IsNullOrEmpty(m_Email) && string.IsNullOrEmpty(m_Retype);
		}

		private void OnEmailChanged(string text)
		{
			// With the value cleared, closing is allowed and confirming does nothing until the
			// next end-edit.
			m_Email = null;
			m_View.SetConfirmButtonInteractability(false);
		}

		private void OnEmailEndEdit(string text)
		{
			m_EmailEndEdit = true;
			m_Email = text;
			OnEndEdit();
		}

		private void OnRetypeChanged(string text)
		{
			m_Retype = null;
			m_View.SetConfirmButtonInteractability(false);
		}

		private void OnRetypeEndEdit(string text)
		{
			m_RetypeEndEdit = true;
			m_Retype = text;
			OnEndEdit();
		}

		private void OnEndEdit()
		{
			bool email = StringValidator.ValidateEmail(m_Email);
			// Compared without trimming, so the retyped value must match exactly.
			bool retype = m_Email == m_Retype;

			m_View.SetEmailErrorText(!email && m_EmailEndEdit ? Localisation.GetText("EmailInputFieldError_InvalidFormat") : null);
			m_View.SetRetypeErrorText(!retype && m_RetypeEndEdit ? Localisation.GetText("RetypeEmailInputFieldError_NotMatch") : null);

			m_View.SetConfirmButtonInteractability(email && retype);
		}

		private void OnConfirmPressed()
		{
			// Only one request runs at a time, and never with an empty email.
			if (m_Request == null && !string.IsNullOrEmpty(m_Email))
			{
				Services.Broadcaster.SendStateEvent($"{nameof(PageState_GDPR)}_{nameof(OnConfirmPressed)}");
				// The spinner is keyed by the type name, which the callback uses to pop it.
				Services.UIManager.PushSpinner(GetType().ToString());
				m_Request = WebServices.ManageMyData(m_Email);
				m_Request.OnFinished += OnRequestFinished;
			}
		}

		private void OnRequestFinished(IWebRequest request)
		{
			m_Request = null;
			Services.UIManager.PopSpinner(GetType().ToString());

			PopupData data = null;

			if (request.ResponseStatus != ResponseStatus.NoError)
			{
				if (request.StatusCode == 417)
				{
					string message = string.Empty;
					// The header holds Unix seconds. It is parsed with long.Parse and shown in the
					// localisation culture's general format with a UTC suffix, replacing <TIME> in
					// the pending message.
					if (request.ResponseHeaders.TryGetValue("x-norravik-retry-at", out var value) && value.Count > 0)
					{
						string time = $"{UnixTime.SecondsToDateTimeUTC(long.Parse(value[0])).ToString("G", Localisation.CultureInfo)} UTC";
						message = LocalisationKeys.ManageMyDataPending.LocaliseWithReplacement("<TIME>", time);
					}
					else
					{
						message = Localisation.GetText("Manage_My_Data_RequestMade");
					}
					data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, "", message);
				}
				else
				{
					// The status code is added as the <ERROR> replacement before the network error
					// text is fetched.
					Localisation.AddReplacement("<ERROR>", request.StatusCode.ToString());
					data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelRetry, "", Localisation.GetText("Network_Error"), OnPopupRetry);
				}
			}
			else
			{
				data = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, "", Localisation.GetText("Manage_My_Data_EmailSent"), OnPopupConfirm);
			}

			if (data != null)
			{
				data.VisualStyle = PopupData.Style.eTheme.White;
				data.TopData = null;
				PopupController.Show(data);
			}
		}

		private void OnPopupRetry()
		{
			// Retry reruns the same path, which passes its guard because m_Request was cleared
			// first.
			OnConfirmPressed();
		}

		private void OnPopupConfirm()
		{
			PopCurrentState();
		}
	}
}
