using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;

/// <summary>
/// The player's favourite petkin (the one that follows their avatar): read from the user
/// entries at login ("favourite_petkin": {"value": item id}) and saved back through them.
/// </summary>
public static class PetkinUserSettings
{
	public const string FAVOURITE_PETKIN_KEY = "favourite_petkin";

	private static string s_FavouritePetkin = string.Empty;

	public static void LoadSettings(Dictionary<string, object> entries)
	{
		s_FavouritePetkin = string.Empty;
		if (entries != null && entries.GetValidEntry(FAVOURITE_PETKIN_KEY, out Dictionary<string, object> entry) &&
			entry.GetValidEntry("value", out string favourite))
		{
			s_FavouritePetkin = favourite ?? string.Empty;
		}
		PetkinFEContainer.m_FavouritePetkinId = s_FavouritePetkin;
	}

	/// <summary>The favourite petkin's item id; empty when the player has none.</summary>
	public static string GetSavedFavourite()
	{
		return s_FavouritePetkin;
	}

	public static void SaveFavouritePetkin(string itemId)
	{
		s_FavouritePetkin = itemId ?? string.Empty;
		PetkinFEContainer.m_FavouritePetkinId = s_FavouritePetkin;
		if (Services.Ref.UserEntry.Exists)
		{
			Services.UserEntry.Set(FAVOURITE_PETKIN_KEY, UserEntryService.Options.Default, new Dictionary<string, object> { { "value", s_FavouritePetkin } });
			Services.UserEntry.Push();
		}
	}
}
