/*
 * Maps a subscription tier number to a store discount, both held in private serialized fields and
 * exposed read-only.
 */
using System;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    [Serializable]
    public class TierToRewardData
    {
        [SerializeField]
        private int tier;

        [SerializeField]
        private int store_discount;
        
        public int Tier => tier;

        public int StoreDiscount => store_discount;
    }
}
