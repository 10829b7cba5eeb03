using System.Collections.Generic;
using GARRAREX;

/// <summary>
/// The item viewer over a list of items: it opens on one of them and its left and right buttons
/// step through the list, wrapping round at either end. A bundle given with the list is the bundle
/// the items are shown in. Its brand button opens the shown item's brand page.
/// </summary>
public class State_ItemPreview : State_ShopItemViewer
{
	public class StateData : AttachmentData
	{
		public List<ShopItem> SelectedItems { get; private set; }

		/// <summary>The bundle the items belong to, or null.</summary>
		public ShopItem Bundle
		{
			get => BundleItem;
			set => BundleItem = value;
		}

		public StateData(int index, List<ShopItem> items, ShopItem bundle = null)
		{
			SelectedItems = items ?? new List<ShopItem>();
			ItemCount = SelectedItems.Count;
			CurrentIndex = ItemCount > 0 ? UnityEngine.Mathf.Clamp(index, 0, ItemCount - 1) : 0;
			PreviewItem = ItemCount > 0 ? SelectedItems[CurrentIndex] : null;
			BundleItem = bundle;
		}

		/// <summary>Steps to the next item (or the previous one), wrapping round.</summary>
		public void Step(bool forward)
		{
			if (ItemCount == 0)
			{
				return;
			}

			CurrentIndex = (CurrentIndex + (forward ? 1 : -1) + ItemCount) % ItemCount;
			PreviewItem = SelectedItems[CurrentIndex];
		}
	}

	private const string IdKey = "State_ItemPreview";

	public State_ItemPreview()
	{
		Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		base.AttachData(obj);
		if (obj is StateData data)
		{
			data.Transition = OnTransition;
			data.BrandLink = OnBrandLink;
		}
	}

	/// <summary>
	/// Opens the shown item's brand as the shop's link by a brand name does (the Brands storefront on that brand),
	/// whose own viewer links to no brand again.
	/// </summary>
	private void OnBrandLink()
	{
		BrandItem brand = m_Data?.PreviewItem != null ? Services.Shop.GetBrandItem(m_Data.PreviewItem.BrandID) : null;
		State_Shop.AttachmentData shopData = brand != null ? ShopUtils.GetStateShopDataByDeeplinkID(brand.Name, null) : null;
		if (shopData == null)
		{
			return;
		}

		shopData.DisableBrandLink = true;
		shopData.PurchasingScope = PurchaseManager.eScope.Shop;
		shopData.CopyCallbacks(m_Data);
		m_OwningManager.Push<State_Shop>(shopData);
	}

	/// <summary>Shows the next or previous item in the same viewer.</summary>
	private void OnTransition(bool forward)
	{
		if (m_Data is StateData data && data.ItemCount > 1)
		{
			data.Step(forward);
			Reset();
		}
	}
}
