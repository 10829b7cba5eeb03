/*
 * Records the reward_spinner_advert_cancelled metric event from a location, a config type and a
 * reward type. The constructor writes all three through the same chained setters that callers may
 * use to replace a value before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class RewardSpinnerAdvertCancelled : MetricEventContainer
   {

      private String Location;

      public RewardSpinnerAdvertCancelled SetLocation(string value)
      {
         this.Location = value;
         this.parameters["location"] = value;
         return this;
      }

      private String ConfigType;

      /// <summary>
      /// Each setter overwrites its key in place, so calling this after construction changes
      /// "config_type" without adding a second entry.
      /// </summary>
      public RewardSpinnerAdvertCancelled SetConfigType(string value)
      {
         this.ConfigType = value;
         this.parameters["config_type"] = value;
         return this;
      }

      private String RewardType;

      public RewardSpinnerAdvertCancelled SetRewardType(string value)
      {
         this.RewardType = value;
         this.parameters["reward_type"] = value;
         return this;
      }

      public RewardSpinnerAdvertCancelled(
         String Location,
         String ConfigType,
         String RewardType) :
         base("reward_spinner_advert_cancelled")
      {
         this.SetLocation(Location);
         this.SetConfigType(ConfigType);
         this.SetRewardType(RewardType);
      }
   }
}
