/*
 * Metric event user_retail_shop_avacoins_hard_currency, recording a coin pack bought with hard
 * currency. Each setter stores its value both in a private field and in the inherited parameters
 * under a snake_case key, then returns this.
 */
using System;


namespace GARRAREX.Metrics
{
    public class UserRetailShopAvacoinsHardCurrency : MetricEventContainer
    {
        /// <summary>
        /// These fields mirror the last value passed to the matching setter.
        /// </summary>
        private string CoinpackId = null;
        private decimal Cost = 0;
        private string Currency = null;
        private string AvakinCurrency = null;
        private string Action = null;

        public UserRetailShopAvacoinsHardCurrency SetCoinpackId(string value)
        {
            this.CoinpackId = value;
            this.parameters["coinpack_id"] = value;
            return this;
        }
        public UserRetailShopAvacoinsHardCurrency SetCost(decimal value)
        {
            this.Cost = value;
            this.parameters["cost"] = value;
            return this;
        }
        public UserRetailShopAvacoinsHardCurrency SetCurrency(string value)
        {
            this.Currency = value;
            this.parameters["currency"] = value;
            return this;
        }
        /// <summary>
        /// avakin_currency is a separate key from currency, so one event carries both the payment
        /// currency and this second currency value.
        /// </summary>
        public UserRetailShopAvacoinsHardCurrency SetAvakinCurrency(string value)
        {
            this.AvakinCurrency = value;
            this.parameters["avakin_currency"] = value;
            return this;
        }
        public UserRetailShopAvacoinsHardCurrency SetAction(string value)
        {
            this.Action = value;
            this.parameters["action"] = value;
            return this;
        }

        /// <summary>
        /// Calls all five setters in order, so every key is written even when an argument is null
        /// or zero.
        /// </summary>
        public UserRetailShopAvacoinsHardCurrency(string CoinpackId, decimal Cost, string Currency, string AvakinCurrency, string Action) : base("user_retail_shop_avacoins_hard_currency")
        {
            this.SetCoinpackId(CoinpackId);
            this.SetCost(Cost);
            this.SetCurrency(Currency);
            this.SetAvakinCurrency(AvakinCurrency);
            this.SetAction(Action);
        }
    }
}
