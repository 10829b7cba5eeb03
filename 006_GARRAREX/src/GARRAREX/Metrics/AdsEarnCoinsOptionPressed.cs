/*
 * Describes the ads_earn_coins_option_pressed metric event. The constructor sets only the option.
 * Success, scope, rewarded type and rewarded amount go into the parameters only once their setters
 * are called. Each setter stores the value in a private field, writes it under its key, and
 * returns this so calls can be chained.
 */
using System;

namespace GARRAREX.Metrics
{
    public class AdsEarnCoinsOptionPressed: MetricEventContainer
    {
        public AdsEarnCoinsOptionPressed(String Option) : base("ads_earn_coins_option_pressed")
        {
            this.SetOption(Option);
        }

        /// <summary>
        /// These private fields mirror the parameter values, and nothing in this class reads them
        /// back.
        /// </summary>
        private String Option;

        //Option
        #region option
        public AdsEarnCoinsOptionPressed SetOption(String value)
        {
            this.Option = value;
            this.parameters["option"] = value;

            return this;
        }
        #endregion

        /// <summary>
        /// The success key is absent from the parameters until SetSuccess is called, so the event
        /// can be built without it.
        /// </summary>
        private bool Success;

        //Success
        #region success
        public AdsEarnCoinsOptionPressed SetSuccess(bool value)
        {
            this.Success = value;
            this.parameters["success"] = value;

            return this;
        }
        #endregion

        private String Scope;

        //Scope
        #region scope
        public AdsEarnCoinsOptionPressed SetScope(String value)
        {
            this.Scope = value;
            this.parameters["scope"] = value;

            return this;
        }
        #endregion

        private String RewardedType;

        //Rewarded Type
        #region reward_amount_type
        public AdsEarnCoinsOptionPressed SetRewardedType(String value)
        {
            this.RewardedType = value;
            this.parameters["rewarded_type"] = value;

            return this;
        }
        #endregion

        private long RewardedAmount;

        //Rewarded Amount
        #region reward_amount
        public AdsEarnCoinsOptionPressed SetRewardedAmount(long value)
        {
            this.RewardedAmount = value;
            // The amount is written under rewarded_amount as a long, unchanged.
            this.parameters["rewarded_amount"] = value;

            return this;
        }
        #endregion
    }
}
