/*
 * Email-verification reward settings: frontend display flags, an optional coin reward amount and
 * three cosmetic reward flags.
 */
using Brivator;

namespace GARRAREX.ConfigurationClasses
{
    public class EmailVerificationRewardsConfig
    {
        public class EmailVerificationRewardsConfig_Frontend
        {
            public bool AutoShow;
            public bool DisplaySecurityInfo;
        }

        public class EmailVerificationRewardsConfig_Avacoins
        {
            public bool Enabled;
            public int Amount;
        }

        /// <summary>
        /// Ignores the GetValue result and returns whatever was written to the out value for the
        /// "EmailVerificationRewards" key, without logging when the item is absent.
        /// </summary>
        public static EmailVerificationRewardsConfig GetConfig()
        {
            Services.Configuration.GetValue("EmailVerificationRewards", out EmailVerificationRewardsConfig config);
            return config;
        }

        public EmailVerificationRewardsConfig_Frontend Frontend;
        public EmailVerificationRewardsConfig_Avacoins Avacoins;
        public bool Wings;
        public bool Background;
        public bool Badge;
    }
}
