using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.UI.MysteryBox;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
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
		m_Panel.ShowMBoxAnim();

		MysteryBoxOptionData coins = new MysteryBoxOptionData(CoinOptionId, "Coin", m_Config.Cost.ToString(),
			Brivator.Localisation.GetText("MysteryBoxOpen"), Color.white, Color.black, () => OnOptionPressed(CoinOptionId));
		MysteryBoxOptionData gems = m_Config.Gems != null && m_Config.Gems.Enabled
			? new MysteryBoxOptionData(GemOptionId, "Gem", m_Config.Gems.Cost.ToString(),
				Brivator.Localisation.GetText("MysteryBoxOpen"), Color.white, Color.black, () => OnOptionPressed(GemOptionId))
			: null;
		m_Panel.PushMysteryBoxOptions(coins, gems);
		// The reward dismissed, the box spins again and its options come back for another opening.
		m_Panel.OnPopupDismissEvent = () => m_Panel.PushMysteryBoxOptions(coins, gems);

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
	/// Opening the box is a purchase the server settles: a price the balance does not cover is
	/// refused as the shop refuses it; otherwise the server takes the price and draws the prize,
	/// which the box reveals once it has spun.
	/// </summary>
	private void OnOptionPressed(string optionId)
	{
		bool coins = optionId == CoinOptionId;
		int cost = coins ? m_Config.Cost : m_Config.Gems.Cost;
		ShopItem.Types.eCostType costType = coins ? ShopItem.Types.eCostType.Coins : ShopItem.Types.eCostType.Gems;
		if (!InsufficientFunds.CheckBalance(cost, costType))
		{
			InsufficientFunds.Show(cost, costType);
			return;
		}
		OpenBox(optionId, coins, cost).Forget();
	}

	private async UniTask OpenBox(string optionId, bool coins, int cost)
	{
		m_Panel.SetOptionViewLoading(optionId, true);
		m_Panel.LockBackButton(true);
		IWebRequest request = WebServices.MysteryBoxOpen(optionId);
		await request.ToUniTask();
		if (m_Panel == null)
		{
			return;
		}
		m_Panel.SetOptionViewLoading(optionId, false);
		m_Panel.LockBackButton(false);
		if (request.ResponseStatus != ResponseStatus.OK || !request.ResponseData.GetValidEntry("prize", out Dictionary<string, object> prize))
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error, LocalisationKeys.GenericError, null, null, false));
			return;
		}

		prize.GetValidEntry("type", out string type);
		prize.GetValidEntry("value", out string value);
		MysteryBoxRewardData reward;
		if (type == "item")
		{
			List<ShopItem> items = await Services.Shop.GetItemsUniTask(new List<string> { value });
			reward = new MysteryBoxRewardData(items.Find(item => item.ID == value));
		}
		else
		{
			int.TryParse(value, out int amount);
			reward = type == GemOptionId ? new MysteryBoxRewardData(null, 0, amount) : new MysteryBoxRewardData(null, amount);
		}
		if (m_Panel == null)
		{
			return;
		}
		// The balance was updated by the answer; the panel shows it less the price until the box opens.
		m_Panel.PushReward(reward, m_Config.DelayReveal, coins, 0);
		m_Panel.FinaliseBalance();
	}
}
