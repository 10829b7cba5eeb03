/*
 * Holds the signed-in player's profile state. LoadProfile reads the profile answer into ids,
 * names, flags, linked account ids, balances and the owned-item set. It then marks the profile
 * loaded and completes the task that WaitForProfileToBeLoadedAsync hands out. UpdateBalance copies
 * any balances an answer carries into Coins, Gems and the Currency wallet. UpdateInventoryItems
 * adds new item ids to the same owned set, reuses UpdateBalance, and reports what changed through
 * an InventoryChange and an event.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// The signed-in player as the server knows him: ids, name and e-mail, linked accounts,
	/// balances and owned items, push preferences and the flags of his profile. LoadProfile takes
	/// the profile answer; balance and inventory answers update it afterwards.
	/// </summary>
	[ServiceImplementation]
	public partial class User
	{
		/// <summary>What an inventory answer changed: the items added and the new balances.</summary>
		public class InventoryChange
		{
			/// <summary>
			/// Only the ids that were not owned before the answer; an empty array when the answer
			/// added nothing new.
			/// </summary>
			public string[] ItemIDs;
			public long Coins;
			public long Gems;
			public long Crowns;
			public long NormalBoostTokens;
			public long SuperBoostTokens;
			/// <summary>
			/// True when Coins or Gems differ from their values before the answer was applied.
			/// </summary>
			public bool CurrencyChanged;
			public bool HasCurrencyChanged() => CurrencyChanged;
			public bool HasItems() => ItemIDs != null && ItemIDs.Length > 0;
		}

		/// <summary>
		/// Shared by LoadProfile, UpdateInventoryItems, IsItemIdOwned, RemoveOwnedItem,
		/// ForgetOwnedItems and the owned-item counts; a set, so an id is held once.
		/// </summary>
		readonly HashSet<string> m_OwnedItemIds = new HashSet<string>();
		/// <summary>
		/// Completes once; TrySetResult on a later profile load leaves the task as it is, so later
		/// awaiters return at once.
		/// </summary>
		readonly UniTaskCompletionSource m_ProfileLoadedSource = new UniTaskCompletionSource();

		public LoginDetails m_CurrentLoginDetails;
		public Dictionary<string, object> m_ProfileData;

		public event Action<ICollection<string>> OnInventoryItemsAddedEvent;

		public string CleanDratavanID => DratavanID.Trim();
		public string EmailAddress { get; internal set; }
		public bool HasPassword { get; internal set; }
		public bool DoesAllowEmailMarketing { get; private set; }
		public string Locale { get; set; } = "en-GB";
		public int CreatedDT { get; private set; }
		public int XP { get; private set; }
		public long Coins { get; private set; }
		public long Gems { get; private set; }
		public bool ProfileLoaded { get; private set; }
		public bool NewAccount { get; set; }
		public bool LoggedIn { get; set; }
		public bool DeveloperAccount { get; private set; }
		public bool DebugClient { get; set; }
		public bool MonitorUser { get; private set; }
		public string FriendCode { get; private set; }
		public string ShareID => SouqaID;
		public string DiscordCode { get; set; }
		public string FacebookID { get; private set; }
		public string GoogleID { get; private set; }
		public string AppleID { get; private set; }
		public string AmazonID { get; private set; }
		public string SteamID { get; private set; }
		public string iTunesID { get; private set; }

		public bool PushMails { get; set; } = true;
		public bool PushGift { get; set; } = true;
		public bool PushFriends { get; set; } = true;
		public bool PushChat { get; set; } = true;
		public bool PushDailyTasks { get; set; } = true;
		public bool OriginalPushMails { get; set; } = true;
		public bool OriginalPushGift { get; set; } = true;
		public bool OriginalPushFriends { get; set; } = true;
		public bool OriginalPushChat { get; set; } = true;
		public bool OriginalPushDailyTasks { get; set; } = true;

		/// <summary>Takes the profile answer (profile/1/profile/1/get).</summary>
		public void LoadProfile(Dictionary<string, object> data)
		{
			// A null answer changes nothing: ProfileLoaded stays as it was and waiters keep
			// waiting.
			if (data == null)
			{
				return;
			}
			m_ProfileData = data;
			// Only overwritten when present, so an answer without "user_id" keeps the earlier
			// UserID.
			if (data.GetValidEntry("user_id", out long userId))
			{
				UserID = userId;
			}
			// UserID is set first, so the text passed as the third argument comes from this
			// answer's id.
			data.GetValidEntry("souqa_id", out string souqaId, UserID.ToString());
			SouqaID = souqaId;
			data.GetValidEntry("username", out string nickname, Nickname);
			Nickname = nickname;
			ProcessedNickname = nickname;
			data.GetValidEntry("email", out string email);
			EmailAddress = email;
			// The third argument is derived from the e-mail just read: true when it is non-empty.
			data.GetValidEntry("has_password", out bool hasPassword, !string.IsNullOrEmpty(email));
			HasPassword = hasPassword;
			data.GetValidEntry("allow_email_marketing", out bool marketing);
			DoesAllowEmailMarketing = marketing;
			data.GetValidEntry("created", out int created);
			CreatedDT = created;
			data.GetValidEntry("xp", out int xp);
			XP = xp;
			data.GetValidEntry("friend_code", out string friendCode);
			FriendCode = friendCode;
			data.GetValidEntry("debug", out bool debug);
			DebugClient = debug;
			data.GetValidEntry("monitor", out bool monitor);
			MonitorUser = monitor;
			// DeveloperAccount is only touched when the answer has a "flags" block.
			if (data.GetValidEntry("flags", out Dictionary<string, object> flags))
			{
				flags.GetValidEntry("admin", out bool admin);
				DeveloperAccount = admin;
			}
			// The six linked ids are only reassigned when a "linked" block is present; otherwise
			// the earlier ones remain.
			if (data.GetValidEntry("linked", out Dictionary<string, object> linked))
			{
				linked.GetValidEntry("facebook", out string facebook);
				linked.GetValidEntry("google", out string google);
				linked.GetValidEntry("apple", out string apple);
				linked.GetValidEntry("amazon", out string amazon);
				linked.GetValidEntry("steam", out string steam);
				linked.GetValidEntry("ios", out string itunes);
				FacebookID = facebook;
				GoogleID = google;
				AppleID = apple;
				AmazonID = amazon;
				SteamID = steam;
				iTunesID = itunes;
			}
			UpdateBalance(data);
			LoadAccount(data);
			// Cleared before the union, so the profile's list replaces the owned set rather than
			// merging; an answer without "items" leaves it empty.
			m_OwnedItemIds.Clear();
			if (data.GetValidEntry("items", out string[] items))
			{
				m_OwnedItemIds.UnionWith(items);
			}
			// Set last, so AccountStatus turns ACTIVE and awaiters resume only after every field
			// above is filled.
			ProfileLoaded = true;
			m_ProfileLoadedSource.TrySetResult();
		}

		public UniTask WaitForProfileToBeLoadedAsync() => m_ProfileLoadedSource.Task;

		/// <summary>Takes the balances of an answer that carries them ("coins", "gems", "crowns", "craft_coins", "AgeVerificationVoucher").</summary>
		public void UpdateBalance(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			// Each balance changes only when its key is present; Coins and Gems are also kept as
			// properties, for HasBalance and change detection, the others go only to Currency.
			if (data.GetValidEntry("coins", out long coins))
			{
				Coins = coins;
				Currency.Update(Wallet.CoinsKey, (int)coins);
			}
			if (data.GetValidEntry("gems", out long gems))
			{
				Gems = gems;
				Currency.Update(Wallet.GemsKey, (int)gems);
			}
			if (data.GetValidEntry(Wallet.CrownsKey, out long crowns))
			{
				Currency.Update(Wallet.CrownsKey, (int)crowns);
			}
			if (data.GetValidEntry(Wallet.CraftCoinsKey, out long craftCoins))
			{
				Currency.Update(Wallet.CraftCoinsKey, (int)craftCoins);
			}
			if (data.GetValidEntry(Wallet.AgeVerificationTokenKey, out long vouchers))
			{
				Currency.Update(Wallet.AgeVerificationTokenKey, (int)vouchers);
			}
		}

		/// <summary>Takes an inventory answer: the items it adds ("items" or "item_id") and its balances.</summary>
		public InventoryChange UpdateInventoryItems(Dictionary<string, object> data)
		{
			var change = new InventoryChange();
			if (data == null)
			{
				return change;
			}
			// "items" and "item_id" may both be present; both are gathered before filtering.
			var added = new List<string>();
			if (data.GetValidEntry("items", out string[] items))
			{
				added.AddRange(items);
			}
			if (data.GetValidEntry("item_id", out string itemId))
			{
				added.Add(itemId);
			}
			// Set.Add both records the id and tells whether it was new. Example: owned {a}, items
			// [a, b], item_id c gives [a, b, c]; a's Add fails and is removed, leaving [b, c]. A
			// repeated id such as [b, b] keeps only the first.
			added.RemoveAll(id => !m_OwnedItemIds.Add(id));
			change.ItemIDs = added.ToArray();

			// Snapshot before UpdateBalance; e.g. Coins 100 and an answer with coins 80 gives
			// change.Coins 80 and CurrencyChanged true.
			long coins = Coins;
			long gems = Gems;
			UpdateBalance(data);
			change.Coins = Coins;
			change.Gems = Gems;
			change.CurrencyChanged = coins != Coins || gems != Gems;
			// The event fires only for new ids and gets the filtered list.
			if (change.HasItems())
			{
				OnInventoryItemsAddedEvent?.Invoke(added);
			}
			return change;
		}

		/// <summary>
		/// A null id returns false without touching the set.
		/// </summary>
		public bool IsItemIdOwned(string itemId) => itemId != null && m_OwnedItemIds.Contains(itemId);

		/// <summary>Forgets an owned item (e.g. a consumed one); false when it was not owned.</summary>
		public bool RemoveOwnedItem(string itemId) => itemId != null && m_OwnedItemIds.Remove(itemId);

		/// <summary>The account logged out: its items are no longer the player's (a sign-up's avatar owns none; a login's profile lists its own).</summary>
		public void ForgetOwnedItems() => m_OwnedItemIds.Clear();

		/// <summary>Reads the marketing opt-in again from the profile.</summary>
		public async UniTask RefreshMarketingPreference()
		{
			IWebRequest request = await WebServices.ProfileGet().ToUniTask();
			// The preference changes only on a successful answer that carries the key; otherwise
			// the old value stays.
			if (request.ResponseStatus == eResponseStatus.Successful && request.ResponseData.GetValidEntry("allow_email_marketing", out bool marketing))
			{
				DoesAllowEmailMarketing = marketing;
			}
		}
	}
}
