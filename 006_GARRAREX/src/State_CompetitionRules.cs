/*
 * Shows a contest's rules in a picker panel, using the contest, requirement callback and optional
 * web request attached as SetupData. If that request is still running, the panel shows loading
 * until it finishes, then reloads; on resume the check is repeated.
 */
using GARRAREX;
using GARRAREX.Contests;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using System;

public class State_CompetitionRules : State
{
	public struct SetupData
	{
		public Contest Contest;
		public Action<ContestPrerequisite> OnRequirementPressed;
		public IWebRequest CurrentRequest;
	}

	public State_CompetitionRules()
	{
		Id = this.GetType().Name;
	}

	private Panel_ItemPickerFashion m_Panel;
	/// <summary>
	/// Default values leave Contest and CurrentRequest null until SetupData is attached.
	/// </summary>
	private SetupData m_Data = new SetupData();

	public override void AttachData(object obj)
	{
		// Objects of any other type are ignored and leave the previous data in place.
		if (obj is SetupData)
		{
			SetupData data = (SetupData)obj;
			m_Data = data;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_ItemPickerFashion>(null, eShowType.SHOW);
		m_Panel.OnReturnPressed = OnRulesBack;
		m_Panel.OnRequirementPressed = m_Data.OnRequirementPressed;
		m_Panel.Initialise(m_Data.Contest);

		ProcessRequest();

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnRulesBack);
	}

	protected override void OnExit()
	{
		// Unsubscribing stops a later finish from reloading a panel that has been popped.
		if (m_Data.CurrentRequest != null)
		{
			m_Data.CurrentRequest.OnFinished -= OnLoadingFinished;
		}

		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel);
		}
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(true, false);
	}

	protected override void OnResume()
	{
		m_Panel.Show(true);
		ProcessRequest();
	}

	private void ProcessRequest()
	{
		if (m_Data.CurrentRequest != null && m_Data.CurrentRequest.IsDone == false)
		{
			m_Panel.ToggleLoading(true);

			// Removing before adding keeps a single subscription when resuming calls this again.
			m_Data.CurrentRequest.OnFinished -= OnLoadingFinished;
			m_Data.CurrentRequest.OnFinished += OnLoadingFinished;
		}
		else
		{
			// With no request, or one already done, the panel reloads immediately.
			OnLoadingFinished(null);
		}
	}

	private void OnLoadingFinished(IWebRequest request)
	{
		m_Panel.ToggleLoading(false);
		m_Panel.ReloadPanel();
	}

	private void OnRulesBack()
	{
		m_OwningManager.PopExact<State_CompetitionRules>();
	}
}
