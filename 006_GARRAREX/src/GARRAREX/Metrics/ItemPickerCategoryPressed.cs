using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class ItemPickerCategoryPressed : MetricEventContainer
	{
		// mandatory
		private string Style; // The style of item picker, e.g. "client_shop_avatars" or "client_slots_mirrors" or "client_full_tables"
		private string CategoryId; // The category ID

		// Optional fields

		// fluent setters
		public ItemPickerCategoryPressed SetStyle ( string value ) { Style = value; parameters["style"] = value; return this;}
		public ItemPickerCategoryPressed SetCategoryId ( string value ) { CategoryId = value; parameters["category_id"] = value; return this;}

		/// <summary>
		/// style and category_id are both strings set here. style takes the same picker names as
		/// the buy events, so events from one picker share it.
		/// </summary>
		public ItemPickerCategoryPressed ( string Style, string CategoryId ) : base("item_picker_category_pressed")
		{
			SetStyle(Style);
			SetCategoryId(CategoryId);

		}
	}
}
