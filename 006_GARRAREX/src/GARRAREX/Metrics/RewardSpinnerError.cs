/*
 * Describes the reward_spinner_error metric event. The constructor takes a location, a config type
 * and an error string, but not a reward type. "reward_type" is therefore present only when
 * SetRewardType is called before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class RewardSpinnerError : MetricEventContainer
   {

      private String Location;

      public RewardSpinnerError SetLocation(string value)
      {
         this.Location = value;
         this.parameters["location"] = value;
         return this;
      }

      private String ConfigType;

      public RewardSpinnerError SetConfigType(string value)
      {
         this.ConfigType = value;
         this.parameters["config_type"] = value;
         return this;
      }

      private String RewardType;

      /// <summary>
      /// The one setter the constructor skips. Without it the event carries "location",
      /// "config_type" and "error" only.
      /// </summary>
      public RewardSpinnerError SetRewardType(string value)
      {
         this.RewardType = value;
         this.parameters["reward_type"] = value;
         return this;
      }

      private String Error;

      public RewardSpinnerError SetError(string value)
      {
         this.Error = value;
         this.parameters["error"] = value;
         return this;
      }

      /// <summary>
      /// The third constructor argument is the error text, not a reward type as in the sibling
      /// spinner events.
      /// </summary>
      public RewardSpinnerError(
         String Location,
         String ConfigType,
         String Error) :
         base("reward_spinner_error")
      {
         this.SetLocation(Location);
         this.SetConfigType(ConfigType);
         this.SetError(Error);
      }
   }
}
