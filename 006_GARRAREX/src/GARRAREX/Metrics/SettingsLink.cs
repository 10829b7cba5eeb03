/*
 * Describes the settings_link metric event with one string, "platform". It comes from the
 * constructor and can be overwritten by the chained setter before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsLink : MetricEventContainer
   {

      private String Platform;

      public SettingsLink SetPlatform(string value)
      {
         this.Platform = value;
         this.parameters["platform"] = value;
         return this;
      }

      public SettingsLink(
         String Platform) :
         base("settings_link")
      {
         this.SetPlatform(Platform);
      }
   }
}
