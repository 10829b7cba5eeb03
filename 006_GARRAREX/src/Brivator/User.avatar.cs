using System.Collections.Generic;
using System.Linq;

namespace Brivator
{
	public partial class User
	{
		/// <summary>Adds the items (a set of ids, as the UGC item controller keeps them) to what the player owns.</summary>
		public InventoryChange UpdateInventoryItems(IEnumerable<string> items)
		{
			return UpdateInventoryItems(items.ToArray());
		}
	}
}
