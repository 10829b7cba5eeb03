using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Brivator
{
	/// <summary>
	/// Controller of the IAPv2 category of the on-demand panel: one coin pack, the data's
	/// OverrideIAP (an insufficient-funds offer) or else the loaded offer named by
	/// custom["coinPack"]["new"]; with neither, the "no deal" pop-up's custom["title"] alone. Buying goes through the store front; the store button opens the
	/// store instead. PurchasedOrVisitedStoreEvent hears (purchased, visitedStore) once, at the
	/// latest when the panel is dismissed (false, false).
	/// </summary>
	public class OnDemand_IAP : OnDemand_Base
	{
		private const string StoreOpenFrom = "ondemand";

		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCoins;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtGems;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;
		[SerializeField] private RawImage m_Image;

		private IAPOffer m_Offer;
		private bool m_Told;

		/// <summary>Told (purchased, visitedStore) once; a dismiss without either tells (false, false).</summary>
		public Action<bool, bool> PurchasedOrVisitedStoreEvent;

		protected override void OnDestroy()
		{
			if (Services.Ref.StoreFront.Exists)
			{
				Services.StoreFront.PurchaseEventHandler -= OnPurchaseEvent;
				Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;
			}

			base.OnDestroy();
		}

		public override bool Setup(Panel_OnDemand panel, OnDemandData data, string originUrl)
		{
			base.Setup(panel, data, originUrl);
			m_Told = false;
			m_Offer = data?.OverrideIAP ?? FindCoinPack(data);
			if (m_Offer == null && data?.CustomDict != null && data.CustomDict.GetValidEntry("title", out string title))
			{
				// The "no deal" pop-up (OnDemandManager's get-more-coins placement): its title, and the store button.
				if (m_TxtTitle != null)
				{
					m_TxtTitle.text = title;
				}
				m_Panel.PauseAnimation(false);
				return true;
			}
			if (m_Offer == null)
			{
				LogService.LogError("OnDemand_IAP - no loaded offer for " + data?.ContentfulID);
				return false;
			}

			if (m_TxtTitle != null)
			{
				m_TxtTitle.text = m_Offer.Name;
			}
			if (m_TxtCoins != null)
			{
				m_TxtCoins.text = m_Offer.Goody.Coins.ToString();
			}
			if (m_TxtGems != null)
			{
				m_TxtGems.text = m_Offer.Goody.Gems.ToString();
			}
			if (m_TxtPrice != null)
			{
				m_TxtPrice.text = m_Offer.ItemProduct != null ? m_Offer.ItemProduct.metadata.localizedPriceString : string.Empty;
			}

			Services.StoreFront.PurchaseEventHandler -= OnPurchaseEvent;
			Services.StoreFront.PurchaseEventHandler += OnPurchaseEvent;
			Services.StoreFront.PurchaseCancelledEventHandler -= OnPurchaseCancelled;
			Services.StoreFront.PurchaseCancelledEventHandler += OnPurchaseCancelled;

			// The panel's fade waits until the offer's picture is in (or has failed).
			string imageUrl = !string.IsNullOrEmpty(m_Offer.PopupImageURL) ? m_Offer.PopupImageURL : m_Offer.ImageURL;
			if (m_Image != null && !string.IsNullOrEmpty(imageUrl))
			{
				RegisterWebPImage(imageUrl, OnImageLoaded);
			}
			else
			{
				m_Panel.PauseAnimation(false);
			}
			return true;
		}

		/// <summary>The buy button: starts the store purchase of the offer.</summary>
		public void OnBuyPressed()
		{
			if (m_Offer == null)
			{
				return;
			}
			StoreFront.eMetricScope scope = m_Data.OverrideIAP != null ? StoreFront.eMetricScope.Insufficient : StoreFront.eMetricScope.OnDemand_New;
			Services.StoreFront.PurchaseProduct(m_Offer, scope, m_Data.DeepLink);
		}

		/// <summary>The store button: closes the pop-up and opens the store.</summary>
		public void OnStorePressed()
		{
			Tell(false, true);
			Dismiss();
			Services.GameStateManager.Push<State_Store>(new State_Store.AttachStoreData(StoreOpenFrom));
		}

		public override void OnDismiss()
		{
			Tell(false, false);
		}

		private IAPOffer FindCoinPack(OnDemandData data)
		{
			if (data?.CustomDict == null || !data.CustomDict.GetValidEntry("coinPack", out Dictionary<string, object> coinPack))
			{
				return null;
			}
			return coinPack.GetValidEntry("new", out string uniqueId) ? Services.StoreFront.FindViaUniqueID(uniqueId) : null;
		}

		private void OnImageLoaded(bool success, WebPImage image)
		{
			if (success && m_Image != null)
			{
				m_Image.texture = image.Texture;
			}
			if (m_Panel != null)
			{
				m_Panel.PauseAnimation(false);
			}
		}

		private void OnPurchaseEvent(bool success, IAPOffer offer)
		{
			if (offer != m_Offer || !success)
			{
				return;
			}
			Tell(true, false);
			Dismiss();
		}

		private void OnPurchaseCancelled(IAPOffer offer)
		{
			// The pop-up stays up so the player may try again or close it.
			if (offer == m_Offer)
			{
				LogService.Log("OnDemand_IAP - purchase cancelled: " + offer.UniqueID);
			}
		}

		private void Tell(bool purchased, bool visitedStore)
		{
			if (m_Told)
			{
				return;
			}
			m_Told = true;
			PurchasedOrVisitedStoreEvent?.Invoke(purchased, visitedStore);
		}
	}
}
