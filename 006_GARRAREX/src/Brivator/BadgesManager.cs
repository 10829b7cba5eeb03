using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// The badge the local player shows on their name tag. Badges are shop items; the choice is kept
	/// in the user entry "selected_badge" ({"id": …}), read with the other entries when the main
	/// scene loads and written back when the player picks another.
	/// </summary>
	[ServiceImplementation]
	public class BadgesManager
	{
		private const string k_SelectedBadgeEntry = "selected_badge";
		/// <summary>The badge of a player who chose none (the one his name tag shows).</summary>
		private const string k_DefaultBadge = "fauoKM1Jk21bUuaS";

		/// <summary>Raised when the local player's badge changes.</summary>
		public event Action OnSelectedBadgeChangedEvent;

		/// <summary>The shop item id of the local player's badge; null when none is chosen.</summary>
		public string SelectedBadge { get; private set; }

		/// <summary>Null when the shop has no item of that id loaded.</summary>
		public ShopItem GetBadgeWithID(string badgeId)
		{
			if (string.IsNullOrEmpty(badgeId) || !Services.Ref.Shop.Exists)
			{
				return null;
			}
			return Services.Shop.GetItemSync(badgeId);
		}

		public ShopItem GetLocalPlayerSelectedBadge()
		{
			return GetBadgeWithID(string.IsNullOrEmpty(SelectedBadge) ? k_DefaultBadge : SelectedBadge);
		}

		public void LoadLocalUserSettings(Dictionary<string, object> entries)
		{
			if (entries != null
				&& entries.GetValidEntry(k_SelectedBadgeEntry, out Dictionary<string, object> entry)
				&& entry.GetValidEntry("id", out string badgeId))
			{
				UpdateSelectedBadge(badgeId);
			}
		}

		public void UpdateSelectedBadge(string badgeId)
		{
			if (SelectedBadge == badgeId)
			{
				return;
			}
			SelectedBadge = badgeId;
			OnSelectedBadgeChangedEvent?.Invoke();
		}

		/// <summary>Writes the choice to the user entry and pushes it; an empty id is refused.</summary>
		public void SaveSelectedBadgeData(string badgeId, Action onSaved = null, Action onFailed = null)
		{
			if (string.IsNullOrEmpty(badgeId))
			{
				onFailed?.Invoke();
				return;
			}
			Services.UserEntry.Set(k_SelectedBadgeEntry, UserEntryService.Options.Default, new Dictionary<string, object> { { "id", badgeId } }, null);
			Services.UserEntry.Push(null);
			onSaved?.Invoke();
		}
	}
}
