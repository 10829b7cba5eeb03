/*
 * Describes the settings_idfa_limit_ads metric event, which holds one boxed bool under
 * "turned_on". The flag is set by the constructor and can be replaced through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsIdfaLimitAds : MetricEventContainer
   {

      private Boolean TurnedOn;

      public SettingsIdfaLimitAds SetTurnedOn(bool value)
      {
         this.TurnedOn = value;
         this.parameters["turned_on"] = value;
         return this;
      }

      public SettingsIdfaLimitAds(
         Boolean TurnedOn) :
         base("settings_idfa_limit_ads")
      {
         this.SetTurnedOn(TurnedOn);
      }
   }
}
