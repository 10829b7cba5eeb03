/*
 * Shows a prize box for a list of rewards. The box opens on the first press, and when its
 * animation ends an award panel lists the rewards; viewing them pops the state. Entering without
 * data or without rewards pops straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;

public class State_PrizeBox : GameState
{
	private StateData m_Data;
	private Panel_PrizeBox m_Panel;
	/// <summary>
	/// Set on the first press so later taps neither replay the sound nor restart the opening.
	/// </summary>
	private bool m_Pressed;

	public override void AttachData(object obj)
	{
		base.AttachData(obj);
		StateData data = obj as StateData;
		if (data != null)
		{
			m_Data = data;
		}
	}
	protected override void OnEnter()
	{
		if (m_Data?.m_Rewards == null || m_Data.m_Rewards.Count == 0)
		{
			m_OwningManager.Pop();
			return;
		}

		m_Panel = UIManager.Push<Panel_PrizeBox>();
		m_Panel.OnPressedEvent = OnPressed;
		m_Panel.OnOpenBoxFinishedEvent = OnOpenBoxFinished;

		m_Panel.Init(m_Data.m_Title, m_Data.m_SubHeader, m_Data.m_BottomText);
		UIManager.TopBarManager.ToggleVisiblity("PrizeBox", false);
	   
		UIManager.NotificationManager.Lock(this);
	}

	protected override void OnExit()
	{
		UIManager.NotificationManager.Unlock(this);
		UIManager.TopBarManager.ToggleVisiblity("PrizeBox", true);

		// Null when OnEnter left early because there were no rewards.
		if (m_Panel != null)
		{
			UIManager.Pop(m_Panel);
		}
	}

	private void OnPressed()
	{
		if (!m_Pressed)
		{
			Services.SFXManager.PlaySound(SFXManager.eButtonType.Accept);
			m_Panel.TriggerOpenAnimation();

			m_Pressed = true;
		}
	}

	private void OnOpenBoxFinished()
	{
		UIManager.Push<Panel_AwardItem>().Initialise(m_Data.m_Title, m_Data.m_Rewards, OnRewardViewed);
	}

	private void OnRewardViewed()
	{
		m_OwningManager.Pop();
	}

	/// <summary>
	/// Statedata used for this state
	/// </summary>
	public class StateData
	{
		public string m_Title;
		/// <summary>
		/// Default texts are looked up when the data object is created; callers may overwrite them.
		/// </summary>
		public string m_SubHeader = Brivator.Localisation.GetText("PrizeText");
		public string m_BottomText = Brivator.Localisation.GetText("TouchOpen");
		public List<BaseClaimData> m_Rewards = new List<BaseClaimData>();
	}
}
