/*
 * Holds subscription settings in private serialized fields and exposes them read-only. Discount
 * lookup, store gating and feature gating all return false when the master switch is off.
 */
using System;
using System.Linq;
using UnityEngine;
using Brivator;

namespace GARRAREX.ConfigurationClasses
{
    [Serializable]
    public class SubscriptionSettings
    {
        [SerializeField]
        private bool enabled;

        [SerializeField]
        private PlatformAccess[] access;

        [SerializeField]
        private TierToRewardData[] tier_rewards;

        public bool Enabled => enabled;

        public TierToRewardData[] TierRewards => tier_rewards;

        /// <summary>
        /// Finds the first reward entry whose tier equals the target and outputs its discount. It
        /// returns true only if that discount is positive; for example, a discount of 0 gives false
        /// with discount 0.
        /// </summary>
        public bool TryGetTierDisplayDiscount(eSubscriptionTier targetTier, out int discount)
        {
            discount = 0;
            
            if (!Enabled) {
                return false;
            }
            
            if (TierRewards == null || TierRewards.Length == 0) {
                return false;
            }

            for (int i = 0; i < TierRewards.Length; i++) {
                var data = TierRewards[i];
                if (data.Tier == (int)targetTier) {
                    discount = data.StoreDiscount;
                    return discount > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the Enabled flag of the first Steam entry in access. When there is no Steam
        /// entry, FirstOrDefault yields false.
        /// </summary>
        public bool AllowStore() {
            if (!Enabled) {
                return false;
            }

            if (access == null) {
                return false;
            }

            return access
                .Where(entry => entry.Platform == "Steam")
                .Select(entry => entry.Enabled)
                .FirstOrDefault();
        }

        /// <summary>
        /// Allows the feature when the store is allowed, or else when the current user already has
        /// any tier above None.
        /// </summary>
        public bool AllowFeature() {
            if (!Enabled) {
                return false;
            }

            if (AllowStore()) {
                return true;
            }

            return Services.User.SubscriptionTier > eSubscriptionTier.None;
        }
    }
}
