
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class ShopQuickShopItemPurchased : MetricEventContainer 
	{
		// Describes whether the flash sale quick shop offer was a friend gift or self purchase
		private string PurchaseState;
		// Whether the user pressed the friend choose button during this flow or not
		private bool FriendPressed;
		// The id of the DNA item that was offered to the user in the Quick Shop UI
		private string ItemId;
		// Use this method to set the value for purchase_state.
		public ShopQuickShopItemPurchased SetPurchaseState(string value) {
			PurchaseState = value;
			parameters["purchase_state"] = value;
			return this;
		}
		// Use this method to set the value for friend_pressed.
		public ShopQuickShopItemPurchased SetFriendPressed(bool value) {
			FriendPressed = value;
			parameters["friend_pressed"] = value;
			return this;
		}
		// Use this method to set the value for item_id.
		public ShopQuickShopItemPurchased SetItemId(string value) {
			ItemId = value;
			parameters["item_id"] = value;
			return this;
		}

		/// <summary>
		/// purchase_state and friend_pressed are required, and item_id is sent only when SetItemId
		/// is called. friend_pressed records the button press independently of purchase_state.
		/// </summary>
		public ShopQuickShopItemPurchased(string PurchaseState, bool FriendPressed)
			: base("shop_quick_shop_item_purchased") {
			SetPurchaseState(PurchaseState);
			SetFriendPressed(FriendPressed);
		}
	}
}
