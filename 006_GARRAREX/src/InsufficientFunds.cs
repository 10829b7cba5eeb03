using System;
using Cysharp.Text;
using GARRAREX;

/// <summary>
/// Checks the player's balance of a currency against a cost, and tells the player when it falls
/// short, offering the store to buy more.
/// </summary>
public static class InsufficientFunds
{
	private const string StoreOpenFrom = "insufficient_funds";

	/// <summary>True when the player holds at least the cost in that currency; a free cost always passes.</summary>
	public static bool CheckBalance(int cost, ShopItem.Types.eCostType costType = ShopItem.Types.eCostType.Coins)
	{
		if (cost <= 0)
		{
			return true;
		}

		switch (costType)
		{
			case ShopItem.Types.eCostType.Coins:
				return Services.User.Coins >= cost;
			case ShopItem.Types.eCostType.Gems:
				return Services.User.Gems >= cost;
			case ShopItem.Types.eCostType.Crowns:
				return Services.User.Currency.Crowns >= cost;
			default:
				return true;
		}
	}

	/// <summary>
	/// Tells the player the cost can't be met. Where the store may be used, the popup offers it:
	/// yes tells onPopupDismiss true and opens the store (onDemandDismiss hears, when it closes,
	/// whether something was bought and that the store was visited), no tells onPopupDismiss false;
	/// the answer is then true, as the store may come up. Otherwise only the message shows
	/// (onPopupDismiss hears false when it closes) and the answer is false.
	/// </summary>
	public static bool Show(int cost, ShopItem.Types.eCostType costType, Action<bool, bool> onDemandDismiss = null, Action<bool> onPopupDismiss = null)
	{
		string title = LocalisationKeys.InsufficientFunds.Localise();
		string body = Brivator.Localisation.GetText(ZString.Format("InsufficientFunds_{0}", costType));

		if (Services.User.IAPIsDisabled())
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, title, body, () => onPopupDismiss?.Invoke(false)));
			return false;
		}

		PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, title, body,
			() =>
			{
				onPopupDismiss?.Invoke(true);
				Services.GameStateManager.Push<State_Store>(new State_Store.AttachStoreData(StoreOpenFrom, purchased => onDemandDismiss?.Invoke(purchased, true)));
			},
			() => onPopupDismiss?.Invoke(false)));
		return true;
	}
}
