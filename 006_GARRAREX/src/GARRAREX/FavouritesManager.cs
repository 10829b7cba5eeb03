using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// The spaces the player marked as favourite, by owner and space. They are read from the user
	/// entry "Favourites" ({"value": [{"owner_id", "area_id"}, …]}) when the main scene loads, and
	/// each change is written back to it.
	/// </summary>
	[ServiceImplementation]
	public class FavouritesManager
	{
		private const string k_EntryKey = "Favourites";

		private static readonly List<KeyValuePair<int, int>> s_Favourites = new List<KeyValuePair<int, int>>();

		public void PopulateFavourites(Dictionary<string, object> entry)
		{
			s_Favourites.Clear();
			if (entry != null && entry.GetValidEntry("value", out Dictionary<string, object>[] favourites))
			{
				foreach (Dictionary<string, object> favourite in favourites)
				{
					favourite.GetValidEntry("owner_id", out int ownerId);
					favourite.GetValidEntry("area_id", out int areaId);
					if (!AlreadyExists(ownerId, areaId))
					{
						s_Favourites.Add(new KeyValuePair<int, int>(ownerId, areaId));
					}
				}
			}
		}

		/// <summary>The ids of the favourite spaces, in the order they were added.</summary>
		public static IEnumerable<int> FavouriteAreaIds
		{
			get
			{
				foreach (KeyValuePair<int, int> favourite in s_Favourites)
				{
					yield return favourite.Value;
				}
			}
		}

		public static bool AlreadyExists(int ownerId, int areaId)
		{
			return s_Favourites.Contains(new KeyValuePair<int, int>(ownerId, areaId));
		}

		public static void AddFavourite(int ownerId, int areaId)
		{
			if (!AlreadyExists(ownerId, areaId))
			{
				s_Favourites.Add(new KeyValuePair<int, int>(ownerId, areaId));
				Save();
			}
		}

		public static void DeleteFavourite(int ownerId, int areaId)
		{
			if (s_Favourites.Remove(new KeyValuePair<int, int>(ownerId, areaId)))
			{
				Save();
			}
		}

		/// <summary>Adds or removes the space; isFavourite tells which. False when the space is not one (no id).</summary>
		public static bool ToggleFavourite(int ownerId, int areaId, out bool isFavourite)
		{
			isFavourite = false;
			if (areaId <= 0)
			{
				return false;
			}
			if (AlreadyExists(ownerId, areaId))
			{
				DeleteFavourite(ownerId, areaId);
			}
			else
			{
				AddFavourite(ownerId, areaId);
				isFavourite = true;
			}
			return true;
		}

		private static void Save()
		{
			var favourites = new List<Dictionary<string, object>>();
			foreach (KeyValuePair<int, int> favourite in s_Favourites)
			{
				favourites.Add(new Dictionary<string, object> { { "owner_id", favourite.Key }, { "area_id", favourite.Value } });
			}
			Services.UserEntry.Set(k_EntryKey, UserEntryService.Options.Default, new Dictionary<string, object> { { "value", favourites.ToArray() } }, null);
			Services.UserEntry.Push(null);
		}
	}
}
