using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class ItemPickerBuyPressed : MetricEventContainer
	{
		// mandatory
		private string Style; // The style of item picker, e.g. "client_shop_avatars" or "client_slots_mirrors" or "client_full_tables"
		private string ClickId; // From AppsFlyer for debugging purpose
		private string ItemId; // the item ID clicked

		// Optional fields

		// fluent setters
		public ItemPickerBuyPressed SetStyle ( string value ) { Style = value; parameters["style"] = value; return this;}
		public ItemPickerBuyPressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public ItemPickerBuyPressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}

		/// <summary>
		/// Unlike FriendsInvitePressed, click_id is a constructor argument here, so it is always
		/// set. The keys match the confirm event minus state.
		/// </summary>
		public ItemPickerBuyPressed ( string Style, string ClickId, string ItemId ) : base("item_picker_buy_pressed")
		{
			SetStyle(Style);
			SetClickId(ClickId);
			SetItemId(ItemId);

		}
	}
}
