using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Inventory.Interfaces;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// The player's account beyond his ids: the wallet, the subscription, the age checks, favourite
	/// friends, the flags of the profile and the items he owns. LoadAccount reads them from the
	/// profile answer; the setters change them as the server's later answers say.
	/// </summary>
	public partial class User
	{
		/// <summary>Which sign-in methods are linked, one bit each (GetNumberOfLinkedAccounts).</summary>
		[Flags]
		public enum eLoginOption
		{
			None = 0,
			Email = 1 << 0,
			Facebook = 1 << 1,
			Google = 1 << 2,
			Apple = 1 << 3,
			Amazon = 1 << 4,
			Steam = 1 << 5,
		}

		eSubscriptionTier m_SubscriptionTier = eSubscriptionTier.None;

		public event Action OnSubscriptionTierChangeEvent;
		public event Action OnVisibleSubscriptionInformationChangedEvent;

		/// <summary>The player's balances by currency key ("coins", "gems", "crowns", …).</summary>
		public Wallet Currency { get; } = new Wallet();

		public eSubscriptionTier SubscriptionTier => m_SubscriptionTier;
		public bool IsSubscribed => m_SubscriptionTier > eSubscriptionTier.Free;

		public AgeVerificationData.eAccountStatus AgeVerificationStatus { get; set; } = AgeVerificationData.eAccountStatus.unknown;
		public bool IsAgeVerified => AgeVerificationStatus == AgeVerificationData.eAccountStatus.overage;
		/// <summary>The player said he is old enough for the age-verified content (before any verification).</summary>
		public bool UserClaimedAgeAppropriate { get; private set; }
		public AgeVerificationData AgeVerificationData { get; private set; }

		public bool AdsAgeGateChecked { get; set; }
		public bool AdsAgeGatePassed { get; set; }

		public List<string> FavouriteFriends { get; set; } = new List<string>();
		public int FriendCount => FriendsManager.FriendsCount;

		/// <summary>When the account was made (UTC); null while it is not known.</summary>
		public DateTime? RegisteredDT => CreatedDT > 0 ? DateTimeOffset.FromUnixTimeSeconds(CreatedDT).UtcDateTime : null;
		/// <summary>Unix seconds of the previous visit, before this session's login.</summary>
		public long LastAccessedDT { get; private set; }
		public float SupportIndex { get; private set; }
		public bool HasLinkedNativeEComAccount { get; set; }
		public bool Nevershow_IDFA_PopUP { get; set; }
		public string FtueVersion { get; private set; }
		public int NameChangePrice { get; private set; }
		public int NameChangeTotal { get; set; }
		public State_FTUETodoList.TutorialStage FTUETodoListTutorialStage { get; set; }

		bool m_IAPDisabled;

		/// <summary>Takes the account parts of the profile answer; LoadProfile calls it.</summary>
		void LoadAccount(Dictionary<string, object> data)
		{
			if (data.GetValidEntry("subscription_tier", out int tier))
			{
				SetSubscriptionTier((eSubscriptionTier)tier);
			}
			ProcessAgeData(data);
			data.GetValidEntry("last_accessed", out long lastAccessed);
			LastAccessedDT = lastAccessed;
			data.GetValidEntry("support_index", out float supportIndex);
			SupportIndex = supportIndex;
			data.GetValidEntry("native_ecom_linked", out bool nativeEcom);
			HasLinkedNativeEComAccount = nativeEcom;
			data.GetValidEntry("iap_disabled", out bool iapDisabled);
			m_IAPDisabled = iapDisabled;
			data.GetValidEntry("ftue_version", out string ftueVersion);
			FtueVersion = ftueVersion;
			if (data.GetValidEntry("favourite_friends", out string[] favourites))
			{
				FavouriteFriends = new List<string>(favourites);
			}
			UpdateRenameCosts(data);
		}

		public void SetSubscriptionTier(eSubscriptionTier tier)
		{
			if (m_SubscriptionTier == tier)
			{
				return;
			}
			m_SubscriptionTier = tier;
			OnSubscriptionTierChangeEvent?.Invoke();
			DispatchOnVisibleSubscriptionInformationChanged();
		}

		public void DispatchOnVisibleSubscriptionInformationChanged()
		{
			OnVisibleSubscriptionInformationChangedEvent?.Invoke();
		}

		/// <summary>The store discount of the player's tier as shown on the shop ("20%"); empty without one.</summary>
		public string GetSubscriptionDiscountDisplay()
		{
			return RestrictedEntries.SubscriptionSettings.TryGetTierDisplayDiscount(m_SubscriptionTier, out int discount) ? discount + "%" : string.Empty;
		}

		/// <summary>Purchases are barred for this account (the profile's "iap_disabled").</summary>
		public bool IAPIsDisabled() => m_IAPDisabled;

		/// <summary>
		/// Takes the age entries of a profile or profile-set answer: the verification status
		/// ("age_verification_status", by name) and the claimed age ("age_appropriate").
		/// </summary>
		public void ProcessAgeData(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			if (data.GetValidEntry("age_verification_status", out string status))
			{
				AgeVerificationStatus = AgeVerificationData.ProcessAccountStatus(status);
				AgeVerificationData ??= new AgeVerificationData();
			}
			if (data.GetValidEntry("age_appropriate", out bool appropriate))
			{
				UserClaimedAgeAppropriate = appropriate;
			}
		}

		public void UpdateSupportIndex(Dictionary<string, object> data)
		{
			if (data != null && data.GetValidEntry("support_index", out float supportIndex))
			{
				SupportIndex = supportIndex;
			}
		}

		/// <summary>Takes the price of the next name change ("name_change_price") and the count so far; a rename's answer also the new name.</summary>
		public void UpdateRenameCosts(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			if (data.GetValidEntry("name_change_price", out int price))
			{
				NameChangePrice = price;
			}
			if (data.GetValidEntry("name_change_total", out int total))
			{
				NameChangeTotal = total;
			}
			// A rename's answer carries the account's new name ("user"."username"), which the editor shows next.
			if (data.GetValidEntry("user", out Dictionary<string, object> user) && user.GetValidEntry("username", out string nickname) && !string.IsNullOrEmpty(nickname))
			{
				Nickname = nickname;
				ProcessedNickname = nickname;
			}
		}

		/// <summary>True when the previous visit was at least this many days ago.</summary>
		public bool CheckLastAccessed(int days)
		{
			return LastAccessedDT > 0 && DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(LastAccessedDT) >= TimeSpan.FromDays(days);
		}

		/// <summary>
		/// Adds the friend to the favourites, or takes him out when he is one already; false when
		/// nothing changed (the list is at the Friends configuration's favourite_limit). The list is
		/// kept in the user entry "favourite_friends" ({"value": ids}) and pushed; removeOnly only
		/// takes a friend out and leaves the push to the caller (unfriending several at once).
		/// </summary>
		public bool UpdateFavourites(string friendId, bool removeOnly = false)
		{
			if (string.IsNullOrEmpty(friendId))
			{
				return false;
			}
			if (!FavouriteFriends.Remove(friendId))
			{
				if (removeOnly)
				{
					return false;
				}
				Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.Friends>("Friends", out var friendsConfig);
				if (friendsConfig != null && FavouriteFriends.Count >= friendsConfig.favourite_limit)
				{
					return false;
				}
				FavouriteFriends.Add(friendId);
			}
			Services.UserEntry.Set("favourite_friends", UserEntryService.Options.Default, new Dictionary<string, object> { { "value", FavouriteFriends.ToArray() } });
			if (!removeOnly)
			{
				Services.UserEntry.Push();
			}
			return true;
		}

		/// <summary>The linked sign-in methods as a bitmask of eLoginOption.</summary>
		public int GetNumberOfLinkedAccounts()
		{
			eLoginOption options = eLoginOption.None;
			if (HasPassword)
			{
				options |= eLoginOption.Email;
			}
			if (!string.IsNullOrEmpty(FacebookID))
			{
				options |= eLoginOption.Facebook;
			}
			if (!string.IsNullOrEmpty(GoogleID))
			{
				options |= eLoginOption.Google;
			}
			if (!string.IsNullOrEmpty(AppleID))
			{
				options |= eLoginOption.Apple;
			}
			if (!string.IsNullOrEmpty(AmazonID))
			{
				options |= eLoginOption.Amazon;
			}
			if (!string.IsNullOrEmpty(SteamID))
			{
				options |= eLoginOption.Steam;
			}
			return (int)options;
		}

		/// <summary>The account can be signed into again: an e-mail with a password, or a linked account.</summary>
		public bool HasLoginOption() => GetNumberOfLinkedAccounts() != 0;

		/// <summary>
		/// Whether the item is the player's. Only the items the server lists as his count when
		/// placedOnly is set; otherwise an item every player has (a default item) counts too. The
		/// server lists the items a tutorial gave and those he may preview with the owned ones, so
		/// includeTutorialItems and allowPreview add nothing to that list.
		/// </summary>
		public bool IsItemOwned(IItemPickerItem item, bool placedOnly = false, bool allowPreview = false, bool includeTutorialItems = false)
		{
			if (item == null)
			{
				return false;
			}
			return IsItemIdOwned(item.ID) || !placedOnly && item.IsDefaultItem;
		}

		/// <summary>Reads the owned items again from the profile.</summary>
		public void GetOwnedItemList() => GetOwnedItemListAsync().Forget();

		public async UniTask GetOwnedItemListAsync()
		{
			IWebRequest request = await WebServices.ProfileGet().ToUniTask();
			if (request.IsSuccess && request.ResponseData != null && request.ResponseData.GetValidEntry("items", out string[] items))
			{
				m_OwnedItemIds.Clear();
				m_OwnedItemIds.UnionWith(items);
			}
		}
	}
}
