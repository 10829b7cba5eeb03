using System;
using System.Collections.Generic;
using GARRAREX;

/// <summary>
/// The adverts' age gate: asked once, before the first advert the configuration's AdsAgeGate
/// show condition allows, whether the player is old enough for adverts. The answer is kept on the
/// user (AdsAgeGateChecked, AdsAgeGatePassed) and in his "ads_age_gate" user entry, which
/// User.LoadAdsAgeGateEntry reads back. The action attached as data runs after the answer (the
/// advert's reload), and the state pops itself.
/// </summary>
public class State_AdsAgeGate : GameState
{
	private const string k_AdsAgeGateEntry = "ads_age_gate";

	private Action m_OnComplete;
	private Panel_Popup m_Popup;

	public override void AttachData(object obj)
	{
		m_OnComplete = obj as Action;
	}

	protected override void OnEnter()
	{
		m_Popup = PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
			Brivator.Localisation.GetText("AdsAgeGateTitle"),
			Brivator.Localisation.GetText("AdsAgeGateBody"),
			() => OnAnswer(true),
			() => OnAnswer(false)));
	}

	protected override void OnExit()
	{
		if (m_Popup != null)
		{
			Services.UIManager.Pop(m_Popup);
			m_Popup = null;
		}
	}

	/// <summary>Keeps the answer, sends it as the player's entry, runs the attached action and leaves.</summary>
	private void OnAnswer(bool passed)
	{
		m_Popup = null;
		Services.User.AdsAgeGateChecked = true;
		Services.User.AdsAgeGatePassed = passed;
		Services.UserEntry.Set(k_AdsAgeGateEntry, UserEntryService.Options.Default, new Dictionary<string, object>
		{
			{ "checked", true },
			{ "passed", passed },
			{ "ads_sessions", Services.User.GetPastAdsSessionCount() },
		});
		Services.UserEntry.Push();

		m_OnComplete?.Invoke();
		m_OwningManager.PopExact<State_AdsAgeGate>();
	}
}
