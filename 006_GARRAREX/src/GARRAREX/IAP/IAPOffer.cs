/*
 * Builds one offer from a storefront dictionary entry and tracks its availability over time. The
 * constructor reads the top-level fields first. When a non-empty data object is present, it also
 * reads display settings, tags, and the start and expiration times that decide whether the offer
 * is ComingSoon, Expiring or Available. A ComingSoon offer starts a cancellable UniTask delay that
 * later moves it to Expiring or Available and raises OnRefreshUI. The manager uses FreeItem,
 * ProductID, UniqueID and SharedItem to register the offer with Unity Purchasing, and uses the
 * notification members to count and mark expiring offers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Brivator;
using GARRAREX.UI;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GARRAREX.IAP
{
    // This class is for one entry in the StoreFront array
    public sealed class IAPOffer : BaseOffer
    {
        /// <summary>
        /// Dictionary keys for the goody array; GenerateStoreGoody picks gives for coin packs and
        /// given otherwise.
        /// </summary>
        private const string GoodyGives = "gives";
        private const string GoodyGiven = "given";
        
        public enum eAvailability
        {
            Available,
            ComingSoon,
            Expiring,
            LevelUp,
        }
        
        public Action OnRefreshUI;

        public string ImageURL { get; }
        public string PopupImageURL { get; }
        
        public override PrefabType Prefab { get; } = PrefabType.Small;
        public StoreShared SharedItem { get; private set; }
        public StoreGoody Goody { get; }

        public bool SpecialOffer { get; }
        public bool FreeItem { get; }

        public int Discount { get; protected set; }
        /// <summary>
        /// ItemProduct is assigned by the manager once the store product is found, so a paid offer
        /// counts as valid only after that.
        /// </summary>
        public override bool IsValid => ItemProduct != null || FreeItem;

        public override string Tag { get; protected set; } = "base_packs";

        public eAvailability Availability { get; private set; } = eAvailability.Available;
        /// <summary>
        /// Locked while waiting for the start time, or while in the LevelUp state.
        /// </summary>
        public bool IsLocked => Availability == eAvailability.ComingSoon || Availability == eAvailability.LevelUp;

        public bool HasTimeLeft { get; private set; }
        public long TimeLeft { get; private set; }
        public long StartTime { get; }
        public long ExpirationTime { get; }
        public long ExpiryWarningStartTime { get; }
        
        /// <summary>
        /// Defaults to DateTime.MaxValue, so ShouldShowPlayerAlert stays false unless the data
        /// gives notification_start_time.
        /// </summary>
        public DateTime NotificationStartTime { get; } = DateTime.MaxValue;
        public bool NotificationSeen { get; private set; }

        public PackMonetaryAmount PackAmount { get; private set; }

        /// <summary>
        /// Value of the platform field that marks a free pack.
        /// </summary>
        private const string FreePack = "freepack";
        
        // Keep a reference to the timer so it can be cancelled
        private CancellationTokenSource m_CancelToken;
        
        #region Constructor
        
        public IAPOffer(Dictionary<string, object> data) : base(data)
        {
            if (data.GetValidEntry("coinpack_id", out string entry))
            {
                PackID = entry;
            }
            
            // Image URL -------------------------------------------
            if (data.GetValidEntry("imagePath", out entry))
            {
                ImageURL = entry;
                PopupImageURL = entry;
            }
            
            // Special Offer ---------------------------------------
            if (data.GetValidEntry("clientSpecialOffer", out bool flag, false))
            {
                SpecialOffer = flag;
            }
            
            // FreePack --------------------------------------------
            if (data.GetValidEntry("platform", out entry))
            {
                FreeItem = entry == FreePack;
            }

            // Pack Amount -----------------------------------------
            if (data.GetValidEntry("pack_monetary", out Dictionary<string, object> values))
            {
                PackAmount = PackMonetaryAmount.FromDictionary(values);
            }

            // Without a non-empty data object, only the top-level fields and the goody are set, so
            // the offer keeps its default tag, the Small prefab and the Available state.
            if (!data.GetValidEntry("data", out values) || values.Count <= 0)
            {
                Goody = GenerateStoreGoody(true, data);
                return;
            }

            // Discount --------------------------------------------
            if (values.GetValidEntry("displayed_discount", out int intEntry))
            {
                Discount = intEntry;
            }

            // Image URL -------------------------------------------
            if (values.GetValidEntry("imagePath", out entry))
            {
                ImageURL = entry;
            }
            
            // Popup URL -------------------------------------------
            if (values.GetValidEntry("popupPath", out entry))
            {
                // popupPath takes priority; otherwise the popup image follows ImageURL, which may
                // already be the override from data. For example, a top-level a.png and a data
                // b.png with no popupPath gives b.png for both URLs.
                PopupImageURL = entry;
            }
            else
            {
                PopupImageURL = ImageURL;
            }
            
            // Tag -------------------------------------------------
            if (values.GetValidEntry("tag", out entry))
            {
                Tag = entry;
            }
            
            // Prefab ----------------------------------------------
            if (values.GetValidEntry("prefab", out entry) && Enum.TryParse(entry, true, out PrefabType type))
            {
                // A prefab name is parsed case-insensitively. Without one, large_version picks
                // Large when true, Medium when false and Small when absent, and free packs end up
                // Free whatever was chosen.
                Prefab = type;
            }
            else if (!values.GetValidEntry("large_version", out flag))
            {
                Prefab = PrefabType.Small;
            }
            else
            {
                Prefab = (flag) ? PrefabType.Large : PrefabType.Medium;
            }

            if (FreeItem)
            {
                Prefab = PrefabType.Free;
            }
            
            // GroupId ---------------------------------------------
            if (values.GetValidEntry("container", out intEntry))
            {
                ContainerId = intEntry;
            }

            // ExpiryWarningStartTime ------------------------------
            if (values.GetValidEntry("tag", out long lEntry))
            {
                ExpiryWarningStartTime = lEntry;
            }
            
            if (values.GetValidEntry("notification_start_time", out lEntry))
            {
                NotificationStartTime = UnixTime.SecondsToDateTimeUTC(lEntry);
            }
            
            // Times are only read when both start_time and expiration_time are valid keys.
            if (values.HasValidKeys("start_time", "expiration_time"))
            {
                // StartTime ---------------------------------------
                if (values.GetValidEntry("start_time", out lEntry))
                {
                    StartTime = lEntry;
                    TimeSpan timeSpan = UnixTime.SecondsToDateTimeUTC(StartTime).Subtract(WebServices.ServerTime);
                    
                    // timeLeft is the seconds until the start plus the seconds since app startup.
                    // For example, a start 100 s after server time with the app running for 40 s
                    // gives 140. When this is positive, the offer is ComingSoon and the timer
                    // waits the plain 100 s span.
                    int timeLeft = (int)timeSpan.TotalSeconds + (int)Time.realtimeSinceStartup;
                    if (timeLeft > 0)
                    {
                        TimeLeft = timeLeft;
                        HasTimeLeft = true;
                        Availability = eAvailability.ComingSoon;
                        SetupTimer(timeSpan);
                    }
                }

                // ExpirationTime ----------------------------------
                if (values.GetValidEntry("expiration_time", out lEntry))
                {
                    ExpirationTime = lEntry;
                    TimeSpan timeSpan = UnixTime.SecondsToDateTimeUTC(ExpirationTime).Subtract(WebServices.ServerTime);
                    int timeLeft = (int)timeSpan.TotalSeconds + (int)Time.realtimeSinceStartup;
                    // Expiring is set only for an offer that is not already ComingSoon; a
                    // ComingSoon offer moves to Expiring later through ProcessTimer.
                    if (Availability == eAvailability.Available && timeLeft > 0)
                    {
                        TimeLeft = timeLeft;
                        HasTimeLeft = true;
                        Availability = eAvailability.Expiring;
                    }
                }
            }
            
            Goody = GenerateStoreGoody(true, data);
        }
        
        ~IAPOffer()
        {
            // Releases the timer's token source when the offer is collected.
            m_CancelToken?.Dispose();
        }
        
        #endregion

        #region Public Methods

        public void SetSharedItem(StoreShared shared)
        {
            SharedItem = shared;
        }

        /// <summary>
        /// False when there is no goody or the goody has no items; otherwise checks the goody's
        /// item list for the shop id.
        /// </summary>
        public bool ContainsItem(string shopId)
        {
            if (Goody == null || !Goody.HasItems)
            {
                return false;
            }

            return Goody.Items.Contains(shopId);
        }

        /// <summary>
        /// Merges every entry of the gives or given array into one StoreGoody through Setup, and
        /// returns null when the array is missing or empty.
        /// </summary>
        public static StoreGoody GenerateStoreGoody(bool coinPack, Dictionary<string, object> data)
        {
            string goody = coinPack ? GoodyGives : GoodyGiven;
            if (!data.GetValidEntry(goody, out Dictionary<string, object>[] goodyData) || goodyData == null || goodyData.Length == 0)
            {
                return null;
            }

            StoreGoody storeGoody = new StoreGoody();
            for (int i = 0; i < goodyData.Length; i++)
            {
                storeGoody.Setup(goodyData[i]);
            }
            return storeGoody;
        }
        #endregion

        #region Timer

        private void SetupTimer(TimeSpan waitTime)
        {
            // Any earlier timer is cancelled and its source disposed before a new one is made, so
            // only the latest timer can change the state.
            m_CancelToken?.Cancel();
            m_CancelToken?.Dispose();
            m_CancelToken = new CancellationTokenSource();
            CancellationToken cancelToken = m_CancelToken.Token;
            ProcessTimer(waitTime).AttachExternalCancellation(cancelToken).Forget();
        }

        /// <summary>
        /// After the delay, the state is left alone unless the offer is still ComingSoon. It then
        /// moves to Expiring if the expiration time is still ahead, using the same timeLeft rule as
        /// the constructor, otherwise to Available, and raises OnRefreshUI in both cases.
        /// </summary>
        private async UniTask ProcessTimer(TimeSpan waitTime)
        {
            await UniTask.Delay(waitTime);
            if (Availability != eAvailability.ComingSoon)
            {
                return;
            }
            
            if (ExpirationTime > 0)
            {
                TimeSpan timeSpan = UnixTime.SecondsToDateTimeUTC(ExpirationTime).Subtract(WebServices.ServerTime);
                int timeLeft = (int)timeSpan.TotalSeconds + (int)Time.realtimeSinceStartup;
                if (timeLeft > 0)
                {
                    TimeLeft = timeLeft;
                    HasTimeLeft = true;
                    Availability = eAvailability.Expiring;
                    OnRefreshUI.AttemptInvoke();
                    return;
                }
            }
            
            HasTimeLeft = false;
            Availability = eAvailability.Available;
            OnRefreshUI.AttemptInvoke();
        }
        #endregion
        
        public override string ToString()
        {
            return ZString.Format("IAPOffer : Name:({0}) UniqueID:({1}) ProductID:({2})", Name, UniqueID, ProductID);
        }
        
        #region Notification Related
        
        public bool ShouldShowPlayerAlert()
        {
            // Compares against the server clock, not the device clock.
            return NotificationStartTime <= WebServices.ServerTime;
        }

        /// <summary>
        /// Only Expiring offers qualify. With no warning start time the warning applies at once;
        /// otherwise it applies from that Unix time onward, measured against server time.
        /// </summary>
        public bool IsExpiring()
        {
            if (!Availability.Equals(eAvailability.Expiring))
            {
                return false;
            }

            if (ExpiryWarningStartTime == 0)
            {
                return true;
            }
            
            DateTime expiryWarningTime = UnixTime.SecondsToDateTimeUTC(ExpiryWarningStartTime);
            return WebServices.ServerTime >= expiryWarningTime;
        }

        public struct PackMonetaryAmount
        {
            public int Crowns;
            public int Gems;
            public int Coins;
            
            /// <summary>
            /// A missing or invalid crowns, gems or coins entry gives 0.
            /// </summary>
            public static PackMonetaryAmount FromDictionary(Dictionary<string, object> dict)
            {
                PackMonetaryAmount amount = new PackMonetaryAmount
                {
                    Crowns = dict.GetValidEntry("crowns", out int crowns, 0) ? crowns : 0,
                    Gems = dict.GetValidEntry("gems", out int gems, 0) ? gems : 0,
                    Coins = dict.GetValidEntry("coins", out int coins, 0) ? coins : 0,
                };

                return amount;
            }
        }

        /// <summary>
        /// Pushes the expiry notification with a deep link carrying this offer's UniqueID. Because
        /// it sets NotificationSeen, this happens at most once per offer.
        /// </summary>
        public void ShowOfferExpiringNotification()
        {
            if (!NotificationSeen)
            { 
                NotificationData data = new NotificationData(NotificationData.eNotificationType.IAPOfferExpiring)
                {
                    Message = "An offer will soon expire, don't miss out!",
                    Deeplink = ZString.Format("avakinlife://iapstore/ondemand/{0}", UniqueID)
                };
                Services.UIManager.PushNotification(data);
            
                NotificationSeen = true;
            }
        }

        /// <summary>
        /// Used when restoring saved notification state, so the offer is not counted or alerted
        /// again.
        /// </summary>
        public void MarkAsSeen()
        {
            NotificationSeen = true;
        }
        #endregion
    }
}
