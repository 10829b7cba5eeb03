/*
 * Shows a popup for one in-app purchase offer and reports a purchase or a request to view its
 * items back to the caller. AttachData must run before OnEnter, because OnEnter reads the offer
 * and callbacks that AttachData stores. A purchase subscribes to the shared StoreFront purchase
 * events only while a purchase is pending. Whichever of completion, cancellation or exit comes
 * first removes those handlers.
 */
using System;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_Store_Popup : GameState
{
	private const string IdKey = "State_Store_Popup";

	private Panel_Store_Popup m_Panel;

	private IAPOffer m_ItemData;

	/// <summary>
	/// Stays null unless the caller passed a view callback; OnEnter uses this to tell the panel
	/// whether viewing items is offered.
	/// </summary>
	private Action<IAPOffer> m_OnViewItems;

	/// <summary>
	/// Filled from the data's public OnPurchaseItem field, which its constructor does not set, so
	/// callers assign it separately.
	/// </summary>
	private Action<bool, IAPOffer> m_OnPurchaseItem;

	public State_Store_Popup()
	{
		base.Id = IdKey;
	}

	/// <summary>
	/// Any other object type is ignored and leaves earlier values in place.
	/// </summary>
	public override void AttachData(object obj)
	{
		if (obj is AttachStorePopupData attachStorePopupData)
		{
			m_ItemData = attachStorePopupData.IAPOffer;
			m_OnViewItems = attachStorePopupData.OnViewItems;
			m_OnPurchaseItem = attachStorePopupData.OnPurchaseItem;
		}
	}

	protected override void OnEnter()
	{
		// With no offer there is nothing to show, so the state pops itself before any panel is
		// pushed.
		if (m_ItemData == null)
		{
			OnBackPressed();
			return;
		}
		m_Panel = Services.UIManager.Push<Panel_Store_Popup>();
		m_Panel.Initialise(m_ItemData, m_OnViewItems != null);
		m_Panel.OnClosePressHandler = OnBackPressed;
		m_Panel.OnPurchaseSelected += OnItemPurchased;
		m_Panel.OnViewItemsSelected += OnViewItems;
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		// Unsubscribing here covers exiting while a purchase is still pending, so a later store
		// event cannot reach a state that has left.
		Services.StoreFront.PurchaseEventHandler -= OnPurchaseCompleted;
		Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;
		if (m_Panel != null)
		{
			Services.UIManager.Pop(m_Panel);
		}
	}

	protected override void OnSuspend()
	{
		if (m_Panel != null)
		{
			m_Panel.Hide(animation: false, destroy: false);
		}
	}

	protected override void OnResume()
	{
		if (!(m_Panel == null))
		{
			m_Panel.Show(noAnimation: false);
		}
	}

	private void OnItemPurchased(IAPOffer iapOffer)
	{
		// Handlers are added before the purchase call so that a result raised during the call is
		// still caught.
		Services.StoreFront.PurchaseEventHandler += OnPurchaseCompleted;
		Services.StoreFront.PurchaseCancelledEventHandler += OnPurchaseCancelled;
		Services.StoreFront.PurchaseProduct(iapOffer, StoreFront.eMetricScope.StorePopup);
		new UserRetailShopAvacoinsBundles(iapOffer.UniqueID, iapOffer.ItemProduct.metadata.localizedPrice, iapOffer.ItemProduct.metadata.isoCurrencyCode, iapOffer.Goody.Items.Count, "preview_buy_now").Send();
	}

	private void OnViewItems(IAPOffer iapOffer)
	{
		if (iapOffer?.Goody != null && iapOffer.Goody.HasItems)
		{
			m_OnViewItems.AttemptInvoke(iapOffer);
		}
	}

	private void OnPurchaseCompleted(bool successful, IAPOffer iapOffer)
	{
		Services.StoreFront.PurchaseEventHandler -= OnPurchaseCompleted;
		Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;
		// The StoreFront events are shared, so only a successful result for this exact offer
		// closes the popup. The state is popped before the caller's callback runs.
		if (successful && m_ItemData == iapOffer)
		{
			OnBackPressed();
			m_OnPurchaseItem.AttemptInvoke(successful, iapOffer);
		}
	}

	private void OnPurchaseCancelled(IAPOffer iapOffer)
	{
		Services.StoreFront.PurchaseEventHandler -= OnPurchaseCompleted;
		Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;
		// Sent with the same fields as the buy metric, tagged "cancelled_purchase" instead of
		// "preview_buy_now".
		new UserRetailShopAvacoinsBundles(iapOffer.UniqueID, iapOffer.ItemProduct.metadata.localizedPrice, iapOffer.ItemProduct.metadata.isoCurrencyCode, iapOffer.Goody.Items.Count, "cancelled_purchase").Send();
	}

	private void OnBackPressed()
	{
		m_OwningManager.Pop();
	}

	public class AttachStorePopupData
	{
		public Action<bool, IAPOffer> OnPurchaseItem;

		public IAPOffer IAPOffer { get; }

		public Action<IAPOffer> OnViewItems { get; }

		public AttachStorePopupData(IAPOffer iapOffer, Action<IAPOffer> onViewItems = null)
		{
			IAPOffer = iapOffer;
			OnViewItems = onViewItems;
		}
	}
}
