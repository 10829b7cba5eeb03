/*
 * Describes the settings_app_rating metric event with two flags, "this_boot" and "success", and a
 * long "boot_count". The constructor sets all three through chained setters that can also replace
 * them before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsAppRating : MetricEventContainer
   {

      private Boolean ThisBoot;

      public SettingsAppRating SetThisBoot(bool value)
      {
         this.ThisBoot = value;
         this.parameters["this_boot"] = value;
         return this;
      }

      private Boolean Success;

      public SettingsAppRating SetSuccess(bool value)
      {
         this.Success = value;
         this.parameters["success"] = value;
         return this;
      }

      private Int64 BootCount;

      public SettingsAppRating SetBootCount(long value)
      {
         // Stored as a boxed long. For example, a boot count of 5 with both flags true gives
         // "this_boot" = true, "success" = true and "boot_count" = 5.
         this.BootCount = value;
         this.parameters["boot_count"] = value;
         return this;
      }

      public SettingsAppRating(
         Boolean ThisBoot,
         Boolean Success,
         Int64 BootCount) :
         base("settings_app_rating")
      {
         this.SetThisBoot(ThisBoot);
         this.SetSuccess(Success);
         this.SetBootCount(BootCount);
      }
   }
}
