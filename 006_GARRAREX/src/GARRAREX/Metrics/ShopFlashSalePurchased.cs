
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopFlashSalePurchased : MetricEventContainer 
	{
		// Can be a single Item, or the Item from an Active Item BundleRef.
		private string ItemId;
		// The DNA cost of the item
		private long Cost;
		// The percent discount on the item (from 0 to 100)
		private long Discount;
		// Use this method to set the value for item_id.
		public ShopFlashSalePurchased SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}
		// Use this method to set the value for cost.
		public ShopFlashSalePurchased SetCost(long value) {
			Cost = value;
			parameters["cost"] = value;
			return this;
		}
		// Use this method to set the value for discount.
		public ShopFlashSalePurchased SetDiscount(long value) {
			// A whole percent from 0 to 100 held in a long, e.g. 25 for a quarter off. The range
			// is not checked here.
			Discount = value;
			parameters["discount"] = value;
			return this;
		}

		/// <summary>
		/// cost and discount are optional. Without their setters the event carries only item_id.
		/// </summary>
		public ShopFlashSalePurchased(string ItemId)
			: base("shop_flash_sale_purchased") {
			SetItemId(ItemId);
		}
	}
}
