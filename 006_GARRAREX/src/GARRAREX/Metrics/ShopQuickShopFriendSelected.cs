
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopQuickShopFriendSelected : MetricEventContainer 
	{
		// Unique id to connect multiple events about the same flash sale offer_proffer request
		private string ClickId;
		// The user id of the friend selected as the gift recipient
		private long FriendId;
		// The item or BundleRef.ItemIdOut offer presented in the Quick Shop flow
		private string ItemId;
		// The number of DNA the selected item costs
		private long ItemCost;
		// Use this method to set the value for click_id.
		public ShopQuickShopFriendSelected SetClickId(string value) {
			ClickId = value;
			parameters["click_id"] = value;
			return this;
		}
		// Use this method to set the value for friend_id.
		public ShopQuickShopFriendSelected SetFriendId(long value) {
			// The friend's user id as a long. It is not checked for zero or negative values here.
			FriendId = value;
			parameters["friend_id"] = value;
			return this;
		}
		// Use this method to set the value for item_id.
		public ShopQuickShopFriendSelected SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}
		// Use this method to set the value for item_cost.
		public ShopQuickShopFriendSelected SetItemCost(long value) {
			ItemCost = value;
			parameters["item_cost"] = value;
			return this;
		}

		/// <summary>
		/// All four values are required. click_id should match the one on the related flash sale
		/// events so they can be joined. item_cost is a DNA amount.
		/// </summary>
		public ShopQuickShopFriendSelected(string ClickId, long FriendId, string ItemId, long ItemCost)
			: base("shop_quick_shop_friend_selected") {
			SetClickId(ClickId);
			SetFriendId(FriendId);
			SetItemId(ItemId);
			SetItemCost(ItemCost);
		}
	}
}
