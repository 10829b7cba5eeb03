/*
 * Groups feature settings: refresh and size limits, name and description limits, chat, creation
 * cost and creation reward display. CreateConfiguration turns its cost type text into a shop cost
 * enum and into a request payload.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses
{
    public class GroupsConfig
    {
        public class MaxMinLimits
        {
            public int MaxCount;
            public int MinCount;
            public int LineLimit;
        }

        public class ChatConfiguration
        {
            public bool IsEnabled;
            public string Endpoint;
            public bool SendOnEnter;
            public bool ShowEllipsis;
        }

        public class CreateConfiguration
        {
            public int Cost;
            public string CostType; // crowns, coins, gems
            public int LevelRequired;

            /// <summary>
            /// Exact, case-sensitive match: "crowns", "coins" or "gems" map to the matching cost
            /// type; null, empty or other text such as "Coins" gives null.
            /// </summary>
            public ShopItem.Types.eCostType? GetCostType()
            {
                if (string.IsNullOrEmpty(CostType)) return null;

                switch (CostType)
                {
                    case "crowns":
                        return ShopItem.Types.eCostType.Crowns;
                    case "coins":
                        return ShopItem.Types.eCostType.Coins;
                    case "gems":
                        return ShopItem.Types.eCostType.Gems;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Builds a one-entry map keyed by the raw CostType text; CostType "gems" with Cost 50
            /// gives {"gems": 50}. A null CostType makes the initializer throw
            /// ArgumentNullException.
            /// </summary>
            public Dictionary<string, object> GetPayloadPrice()
            {
                return new Dictionary<string,object>{{CostType, Cost}};
            }
        }

        public class CreateRewardConfiguration
        {
            public bool IsEnabled;
            public string ImageURL;
            public string BackgroundURL;
            public string EffectHexColour;
        }

        /// <summary>
        /// The boolean switches here default to false and the numeric limits to 0.
        /// </summary>
        public bool IsEnabled = false;
        public int GroupRefreshInterval;
        public bool ShowHelpshiftForLockedGroup = false;
        public int MaxGroupSize;
        public int InviteLimit; // additional invite restriction
        public int JoinRequestLimit;

        /// <summary>
        /// Minimum and maximum counts plus a line limit for group names and descriptions.
        /// </summary>
        public MaxMinLimits NameLimits;
        public MaxMinLimits DescriptionLimits;

        public ChatConfiguration ChatConfig;
        public CreateConfiguration CreateConfig;
        public CreateRewardConfiguration CreateRewardConfig;

        public bool ShowInSceneTag = false;
        public bool AllowEmptySearchQuery = false;
    }
}
