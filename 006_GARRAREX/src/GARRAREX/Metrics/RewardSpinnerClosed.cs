/*
 * Records the reward_spinner_closed metric event from a location, a config type, a reward type and
 * a claimed flag. The constructor writes all four in that order. The same event name covers both
 * closing after a claim and closing without one, told apart by "claimed".
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class RewardSpinnerClosed : MetricEventContainer
   {

      private String Location;

      public RewardSpinnerClosed SetLocation(string value)
      {
         this.Location = value;
         this.parameters["location"] = value;
         return this;
      }

      private String ConfigType;

      public RewardSpinnerClosed SetConfigType(string value)
      {
         this.ConfigType = value;
         this.parameters["config_type"] = value;
         return this;
      }

      private String RewardType;

      public RewardSpinnerClosed SetRewardType(string value)
      {
         this.RewardType = value;
         this.parameters["reward_type"] = value;
         return this;
      }

      private Boolean Claimed;

      public RewardSpinnerClosed SetClaimed(bool value)
      {
         // Stored as a boxed bool. For example, closing with Claimed false still sends "claimed" =
         // false rather than leaving the key out.
         this.Claimed = value;
         this.parameters["claimed"] = value;
         return this;
      }

      public RewardSpinnerClosed(
         String Location,
         String ConfigType,
         String RewardType,
         Boolean Claimed) :
         base("reward_spinner_closed")
      {
         this.SetLocation(Location);
         this.SetConfigType(ConfigType);
         this.SetRewardType(RewardType);
         this.SetClaimed(Claimed);
      }
   }
}
