using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// A player's user entries as a profile screen reads them: their favourite lists by entry key
	/// ("favourite_apartments", "favourite_dances", …).
	/// </summary>
	public partial class UserEntries
	{
		public Dictionary<string, UserEntryService.UserEntryFavourite> Favourites { get; } = new Dictionary<string, UserEntryService.UserEntryFavourite>();
	}
}
