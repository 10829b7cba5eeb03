using GARRAREX;
using GARRAREX.UI.Panels;

/// <summary>Shows a legal text (terms of service, privacy policy) read from its URL; back pops the state.</summary>
public class State_LegalText : GameState
{
	private Data_LegalText m_Data;
	private Panel_LegalText m_Panel;

	public override void AttachData(object obj)
	{
		m_Data = obj as Data_LegalText;
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_LegalText>();
		m_Panel.SetTitleText(string.IsNullOrEmpty(m_Data?.TitleKey) ? string.Empty : Brivator.Localisation.GetText(m_Data.TitleKey));
		// A policy address may name the CDN (cdn://), the language and the platform, as a consent's does.
		m_Panel.SetTextFromUrl(string.IsNullOrEmpty(m_Data?.Url) ? null : GDPRUtilities.EvaluatePolicyURL(m_Data.Url));
		m_Panel.OnBackPressed = OnBack;
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBack);
	}

	protected override void OnExit()
	{
		Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
		Services.UIManager.Pop<Panel_LegalText>();
		m_Panel = null;
	}

	private void OnBack()
	{
		m_OwningManager.PopExact<State_LegalText>();
	}
}
