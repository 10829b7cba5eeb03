using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

/// <summary>
/// The maintenance screen (Panel_Maintenance) over whatever pushed it. Retry and Back each pop this
/// state first and then run the model's action, so the caller decides what follows.
/// </summary>
public class State_Maintenance : GameState
{
	private const string IdKey = "State_Maintenance";

	private Model_Maintenance m_Model;
	private Panel_Maintenance m_Panel;

	public State_Maintenance()
	{
		Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		if (obj is Model_Maintenance lModel)
		{
			m_Model = lModel;
		}
	}

	protected override void OnEnter()
	{
		Show();
	}

	protected override void OnReset()
	{
		Show();
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.UIManager.Pop<Panel_Maintenance>();
			m_Panel = null;
		}
	}

	private void Show()
	{
		if (m_Panel == null)
		{
			m_Panel = Services.UIManager.Push<Panel_Maintenance>();
		}

		bool lHideBack = m_Model.HideBackButton || m_Model.BackAction == null;
		m_Panel.Setup(m_Model.AvailabilityData, OnBack, OnRetry, lHideBack);
		m_Panel.SetRefreshButtonActiveState(true);
	}

	/// <summary>A maintenance of known length counts down its time left (from when the answer came), as the login's does.</summary>
	protected override void ActiveUpdate()
	{
		WebServices.AvailabilityData lData = m_Model.AvailabilityData;
		if (m_Panel != null && lData.TimeInMaintenance.HasValue)
		{
			m_Panel.SetTimeText(Brivator.Generic.GetTimeRemainingText(lData.TimeInMaintenance.Value - (long)(Time.realtimeSinceStartup - lData.TimeStamp)));
		}
	}

	private void OnRetry()
	{
		Model_Maintenance lModel = m_Model;
		m_OwningManager.PopExact<State_Maintenance>();
		lModel.RetryAction.AttemptInvoke();
	}

	private void OnBack()
	{
		Model_Maintenance lModel = m_Model;
		m_OwningManager.PopExact<State_Maintenance>();
		lModel.BackAction.AttemptInvoke();
	}
}
