/*
 * Metric event user_retail_shop_avacoins_coinpacks, recording a coin pack's id, decimal cost,
 * currency and action. Each setter stores its value both in a private field and in the inherited
 * parameters, then returns this.
 */
using System;


namespace GARRAREX.Metrics
{
    public class UserRetailShopAvacoinsCoinpacks : MetricEventContainer
    {
        /// <summary>
        /// These fields mirror the last value passed to the matching setter.
        /// </summary>
        private string CoinpackId = null;
        private decimal Cost = 0;
        private string Currency = null;
        private string Action = null;

        public UserRetailShopAvacoinsCoinpacks SetCoinpackId(string value)
        {
            this.CoinpackId = value;
            this.parameters["coinpack_id"] = value;
            return this;
        }
        public UserRetailShopAvacoinsCoinpacks SetCost(decimal value)
        {
            this.Cost = value;
            this.parameters["cost"] = value;
            return this;
        }
        public UserRetailShopAvacoinsCoinpacks SetCurrency(string value)
        {
            this.Currency = value;
            this.parameters["currency"] = value;
            return this;
        }
        public UserRetailShopAvacoinsCoinpacks SetAction(string value)
        {
            this.Action = value;
            this.parameters["action"] = value;
            return this;
        }

        /// <summary>
        /// Calls all four setters, so every key is present even when an argument is null or zero.
        /// </summary>
        public UserRetailShopAvacoinsCoinpacks(string CoinpackId, decimal Cost, string Currency, string Action) : base("user_retail_shop_avacoins_coinpacks")
        {
            this.SetCoinpackId(CoinpackId);
            this.SetCost(Cost);
            this.SetCurrency(Currency);
            this.SetAction(Action);
        }
    }
}
