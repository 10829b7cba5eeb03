using System.Collections.Generic;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.MysteryBox;
using GARRAREX.UI.Panels;
using UnityEngine;

/// <summary>
/// The mystery box screen: Panel_MysteryBox with an option to open the box for coins and, when
/// the "MysteryBox" configuration enables it, one for gems; the info button shows the odds
/// (State_MysteryBoxOdds).
/// </summary>
public class State_MysteryBox : GameState
{
	private const string CoinOptionId = "coins";
	private const string GemOptionId = "gems";

	private Panel_MysteryBox m_Panel;
	private MysteryBox m_Config;

	public State_MysteryBox()
	{
		Id = GetType().Name;
	}

	/// <summary>
	/// The items the configuration marks as new in the box ("NewItems"): item id to the
	/// localisation key of the label its odds row shows.
	/// </summary>
	public static Dictionary<string, string> GetMysteryBoxExclusives()
	{
		var exclusives = new Dictionary<string, string>();
		MysteryBox config = MysteryBox.GetConfig();
		if (config?.NewItems == null)
		{
			return exclusives;
		}

		foreach (KeyValuePair<string, object> item in config.NewItems)
		{
			if (!string.IsNullOrEmpty(item.Key) && item.Value != null)
			{
				exclusives[item.Key] = item.Value.ToString();
			}
		}

		return exclusives;
	}

	protected override void OnEnter()
	{
		m_Config = MysteryBox.GetConfig();

		m_Panel = Services.UIManager.Push<Panel_MysteryBox>();
		m_Panel.OnBackPressedEvent = OnBackPressed;
		m_Panel.OnInfoPressedEvent = OnInfoPressed;
		m_Panel.ShowInfoButton(true);
		m_Panel.SetInitialSizeZ();
		m_Panel.TweenTitle();

		MysteryBoxOptionData coins = new MysteryBoxOptionData(CoinOptionId, "Coin", m_Config.Cost.ToString(),
			Brivator.Localisation.GetText("MysteryBoxOpen"), Color.white, Color.black, () => OnOptionPressed(CoinOptionId));
		MysteryBoxOptionData gems = m_Config.Gems != null && m_Config.Gems.Enabled
			? new MysteryBoxOptionData(GemOptionId, "Gem", m_Config.Gems.Cost.ToString(),
				Brivator.Localisation.GetText("MysteryBoxOpen"), Color.white, Color.black, () => OnOptionPressed(GemOptionId))
			: null;
		m_Panel.PushMysteryBoxOptions(coins, gems);

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}
	}

	private void OnBackPressed()
	{
		Services.GameStateManager.PopExact<State_MysteryBox>();
	}

	private void OnInfoPressed()
	{
		Services.GameStateManager.Push<State_MysteryBoxOdds>();
	}

	/// <summary>
	/// Opening the box is a purchase the server settles; the web services have no request for it,
	/// so the option is locked rather than taking the player's currency.
	/// </summary>
	private void OnOptionPressed(string optionId)
	{
		LogService.LogWarning("State_MysteryBox: no web request opens the mystery box (" + optionId + ")");
		m_Panel.SetOptionViewLocked(optionId, true);
	}
}
