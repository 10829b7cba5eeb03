/*
 * Metric event user_retail_shop_avacoins_bundles, recording a coin bundle's id, cost, currency,
 * included item count and action. Each setter stores its value both in a private field and in the
 * inherited parameters under a snake_case key, then returns this for chaining.
 */
using System;


namespace GARRAREX.Metrics
{
    public class UserRetailShopAvacoinsBundles : MetricEventContainer
    {
        /// <summary>
        /// These fields mirror the last value passed to the matching setter.
        /// </summary>
        private string BundleId = null;
        private decimal Cost = 0;
        private string Currency = null;
        private long ItemsIncluded = 0;
        private string Action = null;

        public UserRetailShopAvacoinsBundles SetBundleId(string value)
        {
            this.BundleId = value;
            this.parameters["bundle_id"] = value;
            return this;
        }
        public UserRetailShopAvacoinsBundles SetCost(decimal value)
        {
            this.Cost = value;
            this.parameters["cost"] = value;
            return this;
        }
        public UserRetailShopAvacoinsBundles SetCurrency(string value)
        {
            this.Currency = value;
            this.parameters["currency"] = value;
            return this;
        }
        public UserRetailShopAvacoinsBundles SetItemsIncluded(long value)
        {
            this.ItemsIncluded = value;
            this.parameters["items_included"] = value;
            return this;
        }
        public UserRetailShopAvacoinsBundles SetAction(string value)
        {
            this.Action = value;
            this.parameters["action"] = value;
            return this;
        }

        /// <summary>
        /// The parameters share the field names but are passed straight to the setters. All five
        /// keys are therefore written even when an argument is null or zero.
        /// </summary>
        public UserRetailShopAvacoinsBundles(string BundleId, decimal Cost, string Currency, long ItemsIncluded, string Action) : base("user_retail_shop_avacoins_bundles")
        {
            this.SetBundleId(BundleId);
            this.SetCost(Cost);
            this.SetCurrency(Currency);
            this.SetItemsIncluded(ItemsIncluded);
            this.SetAction(Action);
        }
    }
}
