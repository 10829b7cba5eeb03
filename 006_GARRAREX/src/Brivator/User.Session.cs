using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// What the main-scene load reads about the player from his user entries (challenges, start
	/// options, sessions), his friend code and its reset time, his linked ECom account, the daily
	/// bonus flow he is on, and the counts of what he owns.
	/// </summary>
	public partial class User
	{
		const string k_ChallengesEntry = "challenges";
		const string k_PlayerStartOptionsEntry = "player_start_options";
		const string k_SessionCountEntry = "session_count";

		/// <summary>What the profile tells beyond the account: a birthday the player gave.</summary>
		public class UserAdditionalData
		{
			public bool HasSuspectedBirthday { get; private set; }
			public DateTime SuspectedBirthdayDateTime { get; private set; }

			public UserAdditionalData(Dictionary<string, object> profile)
			{
				if (profile != null && profile.GetValidEntry("dob", out string dob) && DateTime.TryParse(dob, out DateTime birthday))
				{
					HasSuspectedBirthday = true;
					SuspectedBirthdayDateTime = DateTime.SpecifyKind(birthday, DateTimeKind.Utc);
				}
			}
		}

		bool m_UseNewDailyBonusFlow;

		/// <summary>The player's start options ("player_start_options" user entry); empty without one.</summary>
		public Dictionary<string, object> PlayerStartOptions { get; private set; } = new Dictionary<string, object>();

		/// <summary>How many sessions this player started on this account, this one included.</summary>
		public int SessionCountEntry { get; private set; }

		/// <summary>The Unix time from which the friend code may be reset again.</summary>
		public long FriendCodeTimestamp { get; private set; }

		public bool HasFriendCode => !string.IsNullOrEmpty(FriendCode);

		public UserAdditionalData AdditionalData => new UserAdditionalData(m_ProfileData);

		/// <summary>The player's apartments: what a purchase marks as changed (PurchaseManager).</summary>
		public ApartmentsData Apartments => new ApartmentsData(Collection);

		/// <summary>The player's apartments, as a purchase changes them.</summary>
		public class ApartmentsData
		{
			readonly CollectionData m_Collection;

			public ApartmentsData(CollectionData collection)
			{
				m_Collection = collection;
			}

			/// <summary>
			/// A purchase changed what he owns: his collection counts are read again, and so is the list of the
			/// apartments he owns (one newly bought gets its area set up), which OwnedApartmentsUpdated then tells.
			/// </summary>
			public void SetDirty()
			{
				m_Collection.SetDirty();
				OwnedApartments.UpdateOwnedApartmentsAsync().Forget();
			}
		}

		/// <summary>The country the player's traffic comes from (what the adverts get as geo IP).</summary>
		public string CounytyCode => Brivator.Location.CountryCode;

		/// <summary>How many items the signed-in player owns in each shop category.</summary>
		public static Dictionary<string, int> CategoryCounts => CountOwnedItems(item => item.CategoryAsString);

		/// <summary>How many items the signed-in player owns of each brand.</summary>
		public static Dictionary<string, int> BrandCounts => CountOwnedItems(item => item.BrandID);

		static Dictionary<string, int> CountOwnedItems(Func<ShopItem, string> key)
		{
			var counts = new Dictionary<string, int>();
			User user = Services.User;
			if (user == null)
			{
				return counts;
			}
			foreach (string id in user.m_OwnedItemIds)
			{
				ShopItem item = Services.Shop.GetItemSync(id);
				string name = item != null ? key(item) : null;
				if (!string.IsNullOrEmpty(name))
				{
					counts.TryGetValue(name, out int count);
					counts[name] = count + 1;
				}
			}
			return counts;
		}

		/// <summary>True when the player's balances cover all the items at their current prices.</summary>
		public bool HasBalance(List<ShopItem> items)
		{
			if (items == null)
			{
				return false;
			}
			long coins = 0;
			long gems = 0;
			foreach (ShopItem item in items)
			{
				if (item.CostType == ShopItem.Types.eCostType.Coins)
				{
					coins += item.SaleCost;
				}
				else if (item.CostType == ShopItem.Types.eCostType.Gems)
				{
					gems += item.SaleCost;
				}
			}
			return Coins >= coins && Gems >= gems;
		}

		/// <summary>Adds items the player was given (a reward's "items") to what he owns.</summary>
		public InventoryChange UpdateInventoryItems(string[] items)
		{
			return UpdateInventoryItems(new Dictionary<string, object> { { "items", items } });
		}

		/// <summary>Reads the referral and complete-your-profile challenges ("challenges" user entry).</summary>
		public void LoadChallengeState()
		{
			if (!Services.UserEntry.TryGetCache(k_ChallengesEntry, out UserEntryService.UserEntry entry) || entry.ValueAsDocument == null)
			{
				return;
			}
			entry.ValueAsDocument.GetValidEntry("referral_accepted", out m_ReferralAccepted);
			if (entry.ValueAsDocument.GetValidEntry("complete_profile", out string[] completed))
			{
				m_ChallengeCompleteProfile = new List<string>(completed);
			}
		}

		public void LoadPlayerStartOptions()
		{
			if (Services.UserEntry.TryGetCache(k_PlayerStartOptionsEntry, out UserEntryService.UserEntry entry) && entry.ValueAsDocument != null)
			{
				PlayerStartOptions = new Dictionary<string, object>(entry.ValueAsDocument);
			}
		}

		/// <summary>Counts this session into the "session_count" user entry and sends it.</summary>
		public void LoadSessionCountEntry()
		{
			int count = 0;
			if (Services.UserEntry.TryGetCache(k_SessionCountEntry, out UserEntryService.UserEntry entry) && entry.ValueAsDocument != null)
			{
				entry.ValueAsDocument.GetValidEntry("count", out count);
			}
			SessionCountEntry = count + 1;
			Services.UserEntry.Set(k_SessionCountEntry, UserEntryService.Options.Default, new Dictionary<string, object> { { "count", SessionCountEntry } });
			Services.UserEntry.Push();
		}

		/// <summary>Takes the game's language as the player's locale when it changed.</summary>
		public void CheckUpdateLocale()
		{
			string locale = LifeLanguages.GetLocalisationIsoCodeWithCountryCode(Localisation.GetLanguage);
			if (!string.IsNullOrEmpty(locale) && locale != Locale)
			{
				LogService.Log("Locale changed: " + Locale + " -> " + locale);
				Locale = locale;
			}
		}

		/// <summary>
		/// Decides from the flow's start time (Unix seconds) whether the player is on the new daily
		/// bonus flow: accounts made from then on are.
		/// </summary>
		public bool ShouldUseNewDailyBonusFlow(int startTime)
		{
			m_UseNewDailyBonusFlow = CreatedDT >= startTime;
			return m_UseNewDailyBonusFlow;
		}

		/// <summary>The decision of the last ShouldUseNewDailyBonusFlow(startTime).</summary>
		public bool ShouldUseNewDailyBonusFlow()
		{
			return m_UseNewDailyBonusFlow;
		}

		/// <summary>Asks the ECom service whether the player's account is linked.</summary>
		public async UniTask RefreshNativeEComAccountLinkStatus()
		{
			IWebRequest request = await WebServices.NativeEComCheckAccountLinkStatusAsnyc();
			if (request.IsSuccess && request.ResponseData.GetValidEntry("linked", out bool linked))
			{
				HasLinkedNativeEComAccount = linked;
			}
		}

		/// <summary>
		/// Reads the player's friend code (reset: asks for a new one) and when it may be reset
		/// again; the callback gets whether the server answered.
		/// </summary>
		public void GetFriendCode(Action<bool> callback, bool reset = false)
		{
			WebServices.FriendCodeGet(reset).OnFinished = request =>
			{
				if (request.IsSuccess)
				{
					request.ResponseData.GetValidEntry("friend_code", out string friendCode, FriendCode);
					FriendCode = friendCode;
					request.ResponseData.GetValidEntry("reset_time", out long resetTime);
					FriendCodeTimestamp = resetTime;
				}
				callback?.Invoke(request.IsSuccess);
			};
		}

		public bool FriendCodeResetAllowed()
		{
			return UnixTime.Now() >= FriendCodeTimestamp;
		}
	}
}
