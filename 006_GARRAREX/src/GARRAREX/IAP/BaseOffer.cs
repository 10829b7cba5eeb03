using System.Collections.Generic;
using UnityEngine.Purchasing;
using GARRAREX.Utils.Extensions;
#if GARRAREX_TECH
using GARRAREX.Entities.Components;
#endif
namespace GARRAREX.IAP
{
    public abstract class BaseOffer
    {
        public enum PrefabType
        {
            Large,
            Free,
            Mask,
            Small,
            Subscription,
            Medium
        }

        protected const string DefaultTag = "base_packs";
        private const string CrownTag = "crown_packs";

        public int ContainerId { get; protected set; } = 2;

        public static List<string> DefaultTags = new List<string>()
            { DefaultTag, CrownTag, "special_offers", "whale_offers", "craft_coin_packs" };

        public string UniqueID { get; protected set; }
        public string ProductID { get; protected set; }
        public string Name { get; protected set; }
        public string Signature { get; protected set; }
        public Product ItemProduct { get; set; }

        public abstract PrefabType Prefab { get; }

        public abstract string Tag { get; protected set; }
        public string StoreFrontID { get; protected set; }
        public string PackID { get; protected set; }

        /// <summary>
        /// consider whether the product is valid
        /// valid means it comes with all materials needed (its ItemProduct may be null for preselected prod)
        /// </summary>
        /// <value>True if valid; false otherwise.</value>
        public abstract bool IsValid { get; }

        protected BaseOffer(IDictionary<string, object> data)
        {
            if (data.GetValidEntry("uniqueId", out string uniqueId, null))
            {
                UniqueID = uniqueId;
            }

            if (data.GetValidEntry("name", out string name, null))
            {
                Name = name;
            }

            if (data.GetValidEntry("alternative_id", out string alternative_id, null))
            {
                ProductID = alternative_id;
            }

            if (data.GetValidEntry("signature", out string signature, null))
            {
                Signature = signature;
            }

            if (data.GetValidEntry("storefront_id", out string storefrontId, null))
            {
                StoreFrontID = storefrontId;
            }
        }
    }
}
