/*
 * Metric event user_retail_shop_bundles_store, recording a bundle's id, cost, list position, list
 * size, included items and action. Each setter stores its value both in a private field and in the
 * inherited parameters, then returns this for chaining.
 */
using System;


namespace GARRAREX.Metrics
{
    public class UserRetailShopBundlesStore : MetricEventContainer
    {
        private string BundleId = null;
        /// <summary>
        /// Cost is a long here, unlike the decimal cost in the avacoins events.
        /// </summary>
        private long Cost = 0;
        private long ItemIndex = 0;
        private long ItemCount = 0;
        private long ItemsIncluded = 0;
        private string Action = null;

        public UserRetailShopBundlesStore SetBundleId(string value)
        {
            this.BundleId = value;
            this.parameters["bundle_id"] = value;
            return this;
        }
        public UserRetailShopBundlesStore SetCost(long value)
        {
            this.Cost = value;
            this.parameters["cost"] = value;
            return this;
        }
        /// <summary>
        /// For example, SetItemIndex(2).SetItemCount(12) writes item_index 2 and item_count 12,
        /// both as longs.
        /// </summary>
        public UserRetailShopBundlesStore SetItemIndex(long value)
        {
            this.ItemIndex = value;
            this.parameters["item_index"] = value;
            return this;
        }
        public UserRetailShopBundlesStore SetItemCount(long value)
        {
            this.ItemCount = value;
            this.parameters["item_count"] = value;
            return this;
        }
        public UserRetailShopBundlesStore SetItemsIncluded(long value)
        {
            this.ItemsIncluded = value;
            this.parameters["items_included"] = value;
            return this;
        }
        public UserRetailShopBundlesStore SetAction(string value)
        {
            this.Action = value;
            this.parameters["action"] = value;
            return this;
        }

        /// <summary>
        /// Calls all six setters in order, so every key is written even when an argument is null or
        /// zero.
        /// </summary>
        public UserRetailShopBundlesStore(string BundleId, long Cost, long ItemIndex, long ItemCount, long ItemsIncluded, string Action) : base("user_retail_shop_bundles_store")
        {
            this.SetBundleId(BundleId);
            this.SetCost(Cost);
            this.SetItemIndex(ItemIndex);
            this.SetItemCount(ItemCount);
            this.SetItemsIncluded(ItemsIncluded);
            this.SetAction(Action);
        }
    }
}
