/*
 * Records the settings_change_email metric event from three flags: "email_changed",
 * "marketing_optin" and "optin_changed". The constructor takes them in that order, so positional
 * arguments must match it.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsChangeEmail : MetricEventContainer
   {

      private Boolean EmailChanged;

      public SettingsChangeEmail SetEmailChanged(bool value)
      {
         this.EmailChanged = value;
         this.parameters["email_changed"] = value;
         return this;
      }

      private Boolean MarketingOptin;

      /// <summary>
      /// This holds the opt-in value itself, while optin_changed separately records whether it
      /// changed. Both are boxed bools, so false values are sent rather than omitted.
      /// </summary>
      public SettingsChangeEmail SetMarketingOptin(bool value)
      {
         this.MarketingOptin = value;
         this.parameters["marketing_optin"] = value;
         return this;
      }

      private Boolean OptinChanged;

      public SettingsChangeEmail SetOptinChanged(bool value)
      {
         this.OptinChanged = value;
         this.parameters["optin_changed"] = value;
         return this;
      }

      public SettingsChangeEmail(
         Boolean EmailChanged,
         Boolean MarketingOptin,
         Boolean OptinChanged) :
         base("settings_change_email")
      {
         this.SetEmailChanged(EmailChanged);
         this.SetMarketingOptin(MarketingOptin);
         this.SetOptinChanged(OptinChanged);
      }
   }
}
