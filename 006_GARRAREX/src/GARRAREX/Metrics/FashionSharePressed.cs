using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FashionSharePressed : MetricEventContainer
	{
		// mandatory
		private long EntryId; // ID of the entry. ONLY use int64

		// Optional fields
		private string ItemId; // Item unlocked by the share. Use empty string if nothing to unlock.

		// fluent setters
		public FashionSharePressed SetEntryId ( long value ) { EntryId = value; parameters["entry_id"] = value; return this;}
		/// <summary>
		/// item_id is optional. The key exists only after this is called, because the constructor
		/// sets entry_id alone.
		/// </summary>
		public FashionSharePressed SetItemId ( string value ) { ItemId = value; parameters["item_id"] = value; return this;}

		public FashionSharePressed ( long EntryId ) : base("fashion_share_pressed")
		{
			SetEntryId(EntryId);

		}
	}
}
