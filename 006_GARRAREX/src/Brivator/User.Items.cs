using System.Collections.Generic;

namespace Brivator
{
	public partial class User
	{
		/// <summary>Adds items granted by id alone (a subscription's gives), as an answer's "items" would.</summary>
		public InventoryChange UpdateInventoryItems(string[] itemIds)
		{
			return UpdateInventoryItems(new Dictionary<string, object> { { "items", itemIds } });
		}
	}
}
