/*
 * Runs the flash sale screen for a FlashSaleData attached before entry, and pops itself with a
 * logged error if there is no data, the list is empty, or a panel already exists. Selecting an
 * item caches its current sale price and percent if it is already on sale, then pushes QuickShop
 * with OnPurchaseComplete as the callback. That callback pauses the expiry timer while a purchase
 * is in progress. On success it sends a metric, marks the item dirty, restores the sale fields and
 * either asks to view the item or closes. Any other state restarts the timer and restores the sale
 * fields. On exit notifications are unlocked, the purchase and sale panels are popped, and
 * State_Levelup is pushed if a level reward is pending.
 */
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.Sales;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using UnityEngine;
using Brivator;

public class State_LightningSale : GameState
{
	private Panel_LightningSale m_Panel;

	private FlashSaleData m_SaleData;

	private Button_LGTSale m_Selected;

	private bool m_OnSale;

	private int m_SaleCost;

	private int m_SalePercentage;

	public State_LightningSale()
	{
		base.Id = "State_LightningSale";
	}

	/// <summary>
	/// Objects of any other type are ignored, leaving the previously attached sale data in place.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is FlashSaleData)
		{
			m_SaleData = obj as FlashSaleData;
		}
	}

	protected override void OnEnter()
	{
		if (m_SaleData != null && m_SaleData.HasList)
		{
			if (m_Panel == null)
			{
				m_Panel = Services.UIManager.Push<Panel_LightningSale>();
				m_Panel.Initialise(m_SaleData, OnSelectItem, OnClosePressed, OnStorePressed);
				// Locked with this state as the key and released by Unlock(this) in OnExit, so
				// notifications stay held while the sale is open.
				Services.UIManager.NotificationManager.Lock(this);
				Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
			}
			else
			{
				LogService.LogError("Error: State_LightningSale : m_Panel already exists");
				m_OwningManager.PopExact<State_LightningSale>();
			}
		}
		else
		{
			LogService.LogError("Error: State_LightningSale : missing sale data");
			m_OwningManager.PopExact<State_LightningSale>();
		}
	}

	protected override void OnExit()
	{
		Services.UIManager.NotificationManager.Unlock(this);
		Services.UIManager.Pop<Panel_PurchaseItem>(forceCancel: true);
		// Without a panel reference there is no back delegate to deregister, so the panel is
		// popped by type instead.
		if (m_Panel == null)
		{
			Services.UIManager.Pop<Panel_LightningSale>(forceCancel: true);
		}
		else
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel, forceCancel: true);
		}
		m_Panel = null;
		// A pending level reward is shown only after the sale closes, as an overlay level-up
		// state.
		if (Services.XPManager.LevelReward != null)
		{
			Services.GameStateManager.Push<State_Levelup>(default(State_Levelup), GARRAREX.StateMachine.PushState.CLOSE_OVERLAY);
		}
	}

	/// <summary>
	/// Restores the selected item's sale fields after a purchase attempt. If the item was on sale
	/// when it was selected, the cached price and percent are written back, e.g. 80 at 20% is
	/// restored as 80 and 20. Otherwise the sale flag is turned off and the price and percent are
	/// zeroed. In both cases the signature is cleared.
	/// </summary>
	private void ResetSaleData()
	{
		if (!(m_Selected == null))
		{
			ShopItem shopItem = m_Selected.SaleData.ShopItem;
			if (!shopItem.OnSale)
			{
				return;
			}
			if (m_OnSale)
			{
				m_OnSale = false;
				shopItem.SalePrice = m_SaleCost;
				shopItem.SalePercent = m_SalePercentage;
				shopItem.Signature = string.Empty;
			}
			else
			{
				shopItem.OnSale = false;
				shopItem.SalePrice = 0;
				shopItem.SalePercent = 0;
				shopItem.Signature = string.Empty;
			}
		}
	}

	private void OnSelectItem(Button_LGTSale button)
	{
		m_Selected = button;
		if (!(m_Selected == null))
		{
			// Caches the current sale values so that ResetSaleData can write them back once the
			// purchase attempt ends.
			if (m_Selected.SaleData.ShopItem.OnSale)
			{
				m_OnSale = true;
				ShopItem shopItem = m_Selected.SaleData.ShopItem;
				m_SaleCost = shopItem.SalePrice;
				m_SalePercentage = shopItem.SalePercent;
			}
			State_QuickShop.AttachmentData attachData = new State_QuickShop.AttachmentData
			{
				Item = m_Selected.SaleData.ShopItem,
				SaleData = m_Selected.SaleData,
				AllowGifting = false,
				Scope = PurchaseManager.eScope.LightningSale,
				Parent = m_Panel,
				PurchaseContext = "From_LightningSale",
				m_OnPurchaseComplete = OnPurchaseComplete,
				m_CompleteContext = "lightning_sales"
			};
			Services.GameStateManager.Push<State_QuickShop>(attachData);
		}
	}

	private void OnPurchaseComplete(PurchaseManager.ePurchaseState state, ShopItem item, string key)
	{
		switch (state)
		{
		case PurchaseManager.ePurchaseState.InProgress:
			m_Panel.DisableExpiryTimer();
			break;
		case PurchaseManager.ePurchaseState.Success:
			new ShopFlashSalePurchased(m_Selected.SaleData.ShopItem.ID).SetCost(m_Selected.SaleData.SalePrice).SetDiscount(m_Selected.SaleData.SalePercentage)
				.Send();
			ShopUtils.DirtyItems.Add(item);
			ResetSaleData();
			// When the success question is enabled, No closes the sale and Yes deep-links to the
			// bought item and then closes.
			if (m_SaleData.EnableSuccessQuestion)
			{
				PopupData message = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText("FlashSale_ViewItem_Title"), Localisation.GetText("FlashSale_ViewItem_Message"), OnViewItem, OnClosePressed);
				message.VisualStyle = PopupData.Style.eTheme.White;
				PopupController.Show(message);
			}
			else
			{
				OnClosePressed();
			}
			break;
		default:
			m_Panel.StartExpiryTimer();
			ResetSaleData();
			break;
		}
	}

	private void OnViewItem()
	{
		if (m_Selected != null)
		{
			new ShopFlashSaleViewItem(m_Selected.SaleData.ShopItem.ID).SetItemsInSale(m_SaleData.List.Count).SetDiscount(m_Selected.SaleData.SalePercentage)
				.SetSourceItemId(string.IsNullOrEmpty(m_SaleData.OriginItemId) ? "unknown" : m_SaleData.OriginItemId)
				.Send();
			Services.DeepLinkingService.ProcessDeepLinkAsync(Cysharp.Text.ZString.Format("avakinlife://shop/item/{0}", m_Selected.SaleData.ShopItem.ID));
		}
		OnClosePressed();
	}

	private void OnStorePressed()
	{
		if (!Services.User.IAPIsDisabled())
		{
			// One id is generated for each press, so every per-item event from that press carries
			// the same id.
			string uniqueId = System.Guid.NewGuid().ToString();
			{
				foreach (FlashSaleItem item in m_SaleData.List)
				{
					new ShopFlashSaleStorePressed(uniqueId, item.ShopItem.ID).Send();
				}
				Services.GameStateManager.Push<State_Store>(new State_Store.AttachStoreData("lightning_sales"));
			}
		}
	}

	/// <summary>
	/// Order matters here. Any popup is closed first, then QuickShop if it is open, then every
	/// state above this one. The final Pop removes this state, which is then on top.
	/// </summary>
	private void OnClosePressed()
	{
		if (Services.UIManager.GetActive<Panel_Popup>() != null)
		{
			Services.UIManager.Pop<Panel_Popup>(forceCancel: true);
		}
		Services.GameStateManager.PopExact<State_QuickShop>();
		m_OwningManager.PopUntil<State_LightningSale>();
		m_OwningManager.Pop(null, forceCancel: true);
	}
}
