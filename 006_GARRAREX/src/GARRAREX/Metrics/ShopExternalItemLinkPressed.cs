
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopExternalItemLinkPressed : MetricEventContainer 
	{
		// The main ItemId of the BrandItem that the user clicked on.
		private string ItemId;
		// The ItemId for BrandItem.  May or may not be the main Item Id.
		private string BrandItem;
		// Use this method to set the value for item_id.
		public ShopExternalItemLinkPressed SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}
		// Use this method to set the value for brand_item.
		public ShopExternalItemLinkPressed SetBrandItem(string value) {
			BrandItem = value;
			parameters["brand_item"] = value;
			return this;
		}

		/// <summary>
		/// Only item_id is required. brand_item is sent only when SetBrandItem is called, and it
		/// may equal item_id.
		/// </summary>
		public ShopExternalItemLinkPressed(string ItemId)
			: base("shop_external_item_link_pressed") {
			SetItemId(ItemId);
		}
	}
}
