using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GiftPressed : MetricEventContainer
	{
		// mandatory
		private string ItemId; // ID of the item being gifted
		private long ItemCost; // Cost of the item being gifted

		// Optional fields

		// fluent setters
		public GiftPressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}
		public GiftPressed SetItemCost ( long value ) { ItemCost = value; parameters["item_cost"] = value; return this;}

		/// <summary>
		/// item_cost is a 64-bit whole number, and both it and item_id are written here. No
		/// currency or unit is recorded.
		/// </summary>
		public GiftPressed ( string ItemId, long ItemCost ) : base("gift_pressed")
		{
			SetItemId(ItemId);
			SetItemCost(ItemCost);

		}
	}
}
