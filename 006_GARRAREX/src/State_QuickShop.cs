using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.Sales;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;

/// <summary>
/// A small shop over the current screen for one item: buy it, or gift it to a friend picked in
/// the friend selector (or to the enforced recipient). The caller hears the outcome through
/// m_OnPurchaseComplete / m_OnGiftComplete with its m_CompleteContext; closing pops the state.
/// </summary>
public class State_QuickShop : GameState
{
	public class AttachmentData
	{
		public ShopItem Item;
		/// <summary>The panel the quick shop opens over (its tooltips anchor there); may be null.</summary>
		public Panel Parent;
		public bool UseWhoAvakin;
		public bool AllowGifting = true;
		/// <summary>When set, a purchase is a gift to this friend.</summary>
		public Friend EnforcedGift;
		public FlashSaleItem SaleData;
		public PurchaseManager.eScope Scope = PurchaseManager.eScope.Shop;
		public string PurchaseContext;
		public string m_CompleteContext;
		public Action<PurchaseManager.ePurchaseState, ShopItem, string> m_OnPurchaseComplete;
		public Action<PurchaseManager.ePurchaseState, ShopItem, string> m_OnGiftComplete;
	}

	private AttachmentData m_Data;
	private Panel_QuickShop m_Panel;

	public State_QuickShop()
	{
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		base.AttachData(obj);
		m_Data = obj as AttachmentData;
	}

	protected override void OnEnter()
	{
		if (m_Data?.Item == null)
		{
			Close();
			return;
		}

		m_Panel = UIManager.Push<Panel_QuickShop>();
		m_Panel.UseWhoAvakin = m_Data.UseWhoAvakin;
		m_Panel.OnPurchase = OnPurchase;
		m_Panel.OnGift = OnGift;
		m_Panel.OnClose = Close;
		m_Panel.Initialise(m_Data);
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
		m_OwningManager.PopExact<State_QuickShop>(null);
	}

	private void OnPurchase()
	{
		// A flash sale's item is bought at its sale price with the sale's signature; State_LightningSale
		// puts the item's own sale back once the purchase ends.
		if (m_Data.SaleData != null)
		{
			m_Data.Item.OnSale = true;
			m_Data.Item.SalePrice = m_Data.SaleData.SalePrice;
			m_Data.Item.SalePercent = m_Data.SaleData.SalePercentage;
			m_Data.Item.Signature = m_Data.SaleData.Signature;
		}
		List<ShopItem> items = new List<ShopItem> { m_Data.Item };
		Action<PurchaseManager.ePurchaseState, ShopItem, string> complete = m_Data.EnforcedGift != null ? m_Data.m_OnGiftComplete : m_Data.m_OnPurchaseComplete;
		Services.PurchaseManager.AttemptPurchase(items, m_Data.EnforcedGift, (state, purchased) =>
		{
			complete.AttemptInvoke(state, m_Data.Item, m_Data.m_CompleteContext);
			// The panel refreshes so an owned item no longer offers its buy button.
			if (state == PurchaseManager.ePurchaseState.Success && m_Panel != null)
			{
				m_Panel.Initialise(m_Data);
			}
		}, true, m_Data.Scope, m_Data.PurchaseContext);
	}

	private void OnGift()
	{
		if (m_Data.EnforcedGift != null)
		{
			OnPurchase();
			return;
		}
		Services.GameStateManager.Push<State_FriendSelector>(new FriendSelectorData(State_FriendSelector.Style.Gift, State_FriendSelector.FilterType.Friends, (List<Friend> friends) =>
		{
			// Only one friend is gifted; no or several selected friends are ignored.
			if (friends == null || friends.Count != 1)
			{
				return;
			}
			Services.PurchaseManager.AttemptPurchase(new List<ShopItem> { m_Data.Item }, friends[0], (state, gifted) =>
			{
				m_Data.m_OnGiftComplete.AttemptInvoke(state, m_Data.Item, m_Data.m_CompleteContext);
			}, true, m_Data.Scope, m_Data.PurchaseContext);
		}));
	}
}
