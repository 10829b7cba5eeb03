
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopFlashSaleViewItem : MetricEventContainer 
	{
		// Can be a single Item, or the Item from an Active Item BundleRef.
		private string ItemId;
		// The total number of items in the Flash Sale
		private long ItemsInSale;
		// The percent discount on the item (from 0 to 100)
		private long Discount;
		// The ItemId of the actual item the user pressed that showed a Flash Sale
		private string SourceItemId;
		// Use this method to set the value for item_id.
		public ShopFlashSaleViewItem SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}
		// Use this method to set the value for items_in_sale.
		public ShopFlashSaleViewItem SetItemsInSale(long value) {
			ItemsInSale = value;
			parameters["items_in_sale"] = value;
			return this;
		}
		// Use this method to set the value for discount.
		public ShopFlashSaleViewItem SetDiscount(long value) {
			// A whole percent from 0 to 100. The range is not checked here.
			Discount = value;
			parameters["discount"] = value;
			return this;
		}
		// Use this method to set the value for source_item_id.
		public ShopFlashSaleViewItem SetSourceItemId(string value) {
			// The item the user pressed. It can differ from item_id when the sale item comes from
			// a bundle.
			SourceItemId = value;
			parameters["source_item_id"] = value;
			return this;
		}

		/// <summary>
		/// Only item_id is required. items_in_sale, discount and source_item_id are sent only if
		/// set.
		/// </summary>
		public ShopFlashSaleViewItem(string ItemId)
			: base("shop_flash_sale_view_item") {
			SetItemId(ItemId);
		}
	}
}
