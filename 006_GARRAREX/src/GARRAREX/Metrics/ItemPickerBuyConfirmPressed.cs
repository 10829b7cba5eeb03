using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class ItemPickerBuyConfirmPressed : MetricEventContainer
	{
		// mandatory
		private string Style; // The style of item picker, e.g. "client_shop_avatars" or "client_slots_mirrors" or "client_full_tables"
		/// <summary>
		/// style uses the same key and picker names as the other item picker events.
		/// </summary>
		private bool State; // '1' indicates the button was enabled
		private string ClickId; // From AppsFlyer for debugging purpose
		private string ItemId; // the item ID clicked

		// Optional fields

		// fluent setters
		public ItemPickerBuyConfirmPressed SetStyle ( string value ) { Style = value; parameters["style"] = value; return this;}
		public ItemPickerBuyConfirmPressed SetState ( bool value ) { State = value; parameters["state"] = value; return this;}
		public ItemPickerBuyConfirmPressed SetClickId ( string value ) { ClickId = value; parameters["click_id"] = value; return this;}
		public ItemPickerBuyConfirmPressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}

		/// <summary>
		/// All four keys are written here, so none can be missing. state is stored as a bool, not
		/// the number 1 its field comment mentions.
		/// </summary>
		public ItemPickerBuyConfirmPressed ( string Style, bool State, string ClickId, string ItemId ) : base("item_picker_buy_confirm_pressed")
		{
			SetStyle(Style);
			SetState(State);
			SetClickId(ClickId);
			SetItemId(ItemId);

		}
	}
}
