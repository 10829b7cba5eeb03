using System;
using Brivator;

namespace GARRAREX
{
	/// <summary>
	/// Invites and shared shop items: links into the game ("avakinlife://…") that carry the
	/// sharing player's id as the referrer, handed to the device's share sheet. Valid once the
	/// signed-in player is known (IdentifyUser).
	/// </summary>
	public static class ReferralManager
	{
		const string k_Scheme = "avakinlife://";

		public static string UserId { get; private set; }

		public static bool IsValid => !string.IsNullOrEmpty(UserId);

		public static void IdentifyUser(string userId)
		{
			UserId = userId;
		}

		/// <summary>The invite link: it opens the front end and names the player as the referrer.</summary>
		public static string GetReferralLink()
		{
			return k_Scheme + "frontend?referrer=" + Uri.EscapeDataString(UserId ?? string.Empty);
		}

		/// <summary>Shares the invite link with the localised invite text.</summary>
		public static void ShareLink()
		{
			if (!IsValid)
			{
				LogService.LogWarning("ReferralManager: no signed-in player to invite from");
				return;
			}
			new NativeShare()
				.SetTitle(Localisation.GetText("Share_Invite_NativeTitle"))
				.SetText(Localisation.GetText("Share_Invite") + "\n" + GetReferralLink())
				.Share();
		}

		/// <summary>
		/// Shares a link to the shop item (a bundle opens on the bundle route, anything else on the
		/// item route) with its category and item texts; withName puts the item's name in the text.
		/// </summary>
		public static void ShareShopItem(ShopItem item, string categoryKey, string itemKey, string titleKey, string itemType, bool withName = false)
		{
			if (item == null)
			{
				return;
			}
			string route = itemType == "Bundle" ? "shop/bundle/" : "shop/item/";
			string link = k_Scheme + route + Uri.EscapeDataString(item.ID) + (IsValid ? "?referrer=" + Uri.EscapeDataString(UserId) : string.Empty);
			string text = Localisation.GetText(categoryKey) + "\n" + Localisation.GetText(itemKey) + (withName ? "\n" + item.Name : string.Empty);
			new NativeShare()
				.SetTitle(Localisation.GetText(titleKey))
				.SetText(text + "\n" + link)
				.Share();
		}
	}
}
