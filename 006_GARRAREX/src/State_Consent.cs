using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Asks for one consent (terms, marketing, …): its text from the consent's URL, accept or reject.
/// An accepted consent is recorded in GDPRDataHandler before the caller hears the answer.
/// </summary>
public class State_Consent : GameState
{
	private Data_Consent m_Data;
	private Panel_Consent m_Panel;

	public override void AttachData(object obj)
	{
		m_Data = obj as Data_Consent;
	}

	protected override void OnEnter()
	{
		Consent consent = m_Data.Consent.Value;
		consent.data.GetValidEntry("title_key", out string titleKey, string.Empty);
		consent.data.GetValidEntry("url", out string url, null);
		m_Panel = Services.UIManager.Push<Panel_Consent>();
		m_Panel.SetTitleText(titleKey.Localise());
		m_Panel.SetTextFromUrl(GDPRUtilities.EvaluatePolicyURL(url));
		m_Panel.SetBackButtonEnabled(m_Data.EnableBackButton);
		m_Panel.OnAcceptPressed = () => Answer(true);
		m_Panel.OnRejectPressed = () => Answer(false);
		m_Panel.OnBackPressed = () => m_Data.BackAction?.Invoke();
		// The terms and the privacy policy each open in the legal text, as at the age gate.
		consent.data.GetValidEntry("privacy_title_key", out string privacyTitleKey, null);
		consent.data.GetValidEntry("privacy_url", out string privacyUrl, null);
		m_Panel.TermsButtonEnabled = url != null;
		m_Panel.PrivacyButtonEnabled = privacyUrl != null;
		m_Panel.OnTermsOfServicePressed = () => State_AgeGating.PushLegalTextState(new Data_LegalText(titleKey, GDPRUtilities.EvaluatePolicyURL(url)));
		m_Panel.OnPrivacyPolicyPressed = () => State_AgeGating.PushLegalTextState(new Data_LegalText(privacyTitleKey, GDPRUtilities.EvaluatePolicyURL(privacyUrl)));
	}

	protected override void OnExit()
	{
		Services.UIManager.Pop<Panel_Consent>();
		m_Panel = null;
	}

	private void Answer(bool accepted)
	{
		Consent consent = m_Data.Consent.Value;
		if (accepted && consent?.uuid != null)
		{
			GDPRDataHandler.ConsentsAcceptedData[consent.uuid] = true;
		}
		m_Data.ContinueAction?.Invoke(accepted, null);
	}
}
