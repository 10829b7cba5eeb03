using GARRAREX;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;

/// <summary>
/// The space info screen for the space the player is in: laid out for its owner, a public
/// space or a private one (Panel_SpaceInfo.Setup), with the summary filled from the space's
/// header; dismiss or back closes it.
/// </summary>
public class State_SpaceInfo : GameState
{
	private Panel_SpaceInfo m_Panel;

	public State_SpaceInfo()
	{
		Id = GetType().Name;
	}

	protected override void OnEnter()
	{
		HeaderData header = Services.Ref.Apartment.Exists ? Services.Apartment.HeaderData : null;
		if (header == null)
		{
			Close();
			return;
		}

		m_Panel = UIManager.Push<Panel_SpaceInfo>();
		m_Panel.OnBtnPressedEvent_Dismiss = Close;
		m_Panel.Setup(Services.Main.AreaState);

		SpaceInfo_SummaryInfoController summary = m_Panel.SummaryInfoController;
		summary.SetCategory(header.category ?? string.Empty);
		summary.SetSubCategory(header.subCategory ?? string.Empty);
		summary.SetAgeRestricted(header.MinAgeRestriction);
		summary.SetCountry(header.languagePref ?? string.Empty);
		summary.SetVisitCount(header.visits);

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Close);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	private void Close()
	{
		m_OwningManager.PopExact<State_SpaceInfo>(null);
	}
}
