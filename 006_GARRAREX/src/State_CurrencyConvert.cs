using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using static GARRAREX.StateMachine;

/// <summary>
/// Offers to make up the coins an item lacks with crowns: the server quotes the crowns and signs
/// the conversion, the panel shows crowns to coins, and converting buys the item with that
/// signature. Closing cancels the purchase; the buy button goes to the usual insufficient-funds
/// offer instead.
/// </summary>
public class State_CurrencyConvert : GameState
{
	/// <summary>
	/// The purchase that fell short, and the conversion the server quoted for it (after
	/// ProcessData).
	/// </summary>
	public class ConvertData
	{
		public readonly ShopItem Item;
		public readonly int CoinCost;
		public readonly Friend FriendGift;
		public readonly PurchaseManager.OnItemPurchased Callback;
		public readonly PurchaseManager.MetricData MetricData;

		/// <summary>The panel's look; by default StyleA.</summary>
		public Panel_CurrencyConvert.ConvertStyle? OverrideStyle;

		public int CrownCost { get; private set; }
		public int CoinValue { get; private set; }
		public string Signature { get; private set; }

		public ConvertData(ShopItem item, int coinCost, Friend friendGift, PurchaseManager.OnItemPurchased callback, PurchaseManager.MetricData metricData)
		{
			Item = item;
			CoinCost = coinCost;
			FriendGift = friendGift;
			Callback = callback;
			MetricData = metricData;
		}

		/// <summary>
		/// Asks the server for the conversion; when it offers one the player can afford, the
		/// conversion state opens, else the usual insufficient-funds message shows.
		/// </summary>
		public async UniTask ProcessData()
		{
			if (Item != null)
			{
				Services.UIManager.PushSpinner(Services.PurchaseManager.gameObject);
				IWebRequest request = await WebServices.GetCurrencyConvertQuote(Item, CoinCost, FriendGift?.SouqaID).ToUniTask();
				Services.UIManager.PopSpinner(Services.PurchaseManager.gameObject);

				if (request.ResponseStatus == eResponseStatus.Successful
				    && request.ResponseData.GetValidEntry("crowns", out int crowns)
				    && request.ResponseData.GetValidEntry("signature", out string signature)
				    && !string.IsNullOrEmpty(signature)
				    && InsufficientFunds.CheckBalance(crowns, ShopItem.Types.eCostType.Crowns))
				{
					request.ResponseData.GetValidEntry("coins", out int coins);
					CrownCost = crowns;
					CoinValue = coins > 0 ? coins : CoinCost;
					Signature = signature;
					Services.GameStateManager.Push<State_CurrencyConvert>(this, PushState.Add);
					return;
				}

				LogService.Log("State_CurrencyConvert - no conversion offered: " + request.ResponseStatus);
			}

			InsufficientFunds.Show(CoinCost, ShopItem.Types.eCostType.Coins);
		}

		/// <summary>Opens the conversion panel without asking the server (debug): the signature stays empty.</summary>
		public void ProcessTest()
		{
			CrownCost = 1;
			CoinValue = CoinCost;
			Services.GameStateManager.Push<State_CurrencyConvert>(this, PushState.Add);
		}
	}

	private ConvertData m_Data;
	private Panel_CurrencyConvert m_Panel;

	public State_CurrencyConvert()
	{
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		base.AttachData(obj);
		m_Data = obj as ConvertData;
	}

	protected override void OnEnter()
	{
		if (m_Data == null)
		{
			Close();
			return;
		}

		m_Panel = Services.UIManager.Push<Panel_CurrencyConvert>();
		m_Panel.OnCloseAction = OnClose;
		m_Panel.OnConvertAction = OnConvert;
		m_Panel.OnBuyAction = OnBuy;
		m_Panel.Initialise(m_Data.OverrideStyle ?? Panel_CurrencyConvert.ConvertStyle.StyleA, m_Data.CrownCost, m_Data.CoinValue, m_Data.FriendGift != null);
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClose);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	private void Close()
	{
		m_OwningManager.PopExact<State_CurrencyConvert>(null);
	}

	private void OnClose()
	{
		Close();
		m_Data.Callback?.Invoke(PurchaseManager.ePurchaseState.Cancelled, new List<ShopItem> { m_Data.Item });
	}

	private void OnConvert()
	{
		ConvertData data = m_Data;
		Close();
		if (string.IsNullOrEmpty(data.Signature))
		{
			// Only the debug test opens the panel without a quote; there is nothing to buy with.
			data.Callback?.Invoke(PurchaseManager.ePurchaseState.Cancelled, new List<ShopItem> { data.Item });
			return;
		}
		Services.PurchaseManager.AttemptCurrencyConvertPurchase(data.Item, data.FriendGift, data.Callback, data.MetricData, data.Signature);
	}

	private void OnBuy()
	{
		ConvertData data = m_Data;
		Close();
		InsufficientFunds.Show(data.CoinCost, ShopItem.Types.eCostType.Coins);
	}
}
