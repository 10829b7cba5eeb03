/*
 * Records the reward_spinner_open metric event from a location, a config type and a reward type.
 * All three are required by the constructor and written as "location", "config_type" and
 * "reward_type".
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class RewardSpinnerOpen : MetricEventContainer
   {

      private String Location;

      public RewardSpinnerOpen SetLocation(string value)
      {
         this.Location = value;
         this.parameters["location"] = value;
         return this;
      }

      private String ConfigType;

      public RewardSpinnerOpen SetConfigType(string value)
      {
         this.ConfigType = value;
         this.parameters["config_type"] = value;
         return this;
      }

      private String RewardType;

      /// <summary>
      /// Like the other setters, it overwrites the existing key and returns this for chaining.
      /// </summary>
      public RewardSpinnerOpen SetRewardType(string value)
      {
         this.RewardType = value;
         this.parameters["reward_type"] = value;
         return this;
      }

      public RewardSpinnerOpen(
         String Location,
         String ConfigType,
         String RewardType) :
         base("reward_spinner_open")
      {
         this.SetLocation(Location);
         this.SetConfigType(ConfigType);
         this.SetRewardType(RewardType);
      }
   }
}
