
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopFlashSaleStorePressed : MetricEventContainer 
	{
		// A unique ID for each flash sale
		private string ClickId;
		// Can be a single Item, or the Item from an Active Item BundleRef.
		private string ItemId;
		// Use this method to set the value for click_id.
		public ShopFlashSaleStorePressed SetClickId(string value) {
			ClickId = value;
			parameters["click_id"] = value;
			return this;
		}
		// Use this method to set the value for item_id.
		public ShopFlashSaleStorePressed SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}

		/// <summary>
		/// Both ids are required. click_id ties this press to the other events for the same flash
		/// sale.
		/// </summary>
		public ShopFlashSaleStorePressed(string ClickId, string ItemId)
			: base("shop_flash_sale_store_pressed") {
			SetClickId(ClickId);
			SetItemId(ItemId);
		}
	}
}
