/*
 * Describes the settings_email_verification metric event with one string parameter, "action". It
 * is set by the constructor and replaceable through the chained setter before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class SettingsEmailVerification : MetricEventContainer
   {

      private String Action;

      public SettingsEmailVerification SetAction(string value)
      {
         this.Action = value;
         this.parameters["action"] = value;
         return this;
      }

      public SettingsEmailVerification(
         String Action) :
         base("settings_email_verification")
      {
         this.SetAction(Action);
      }
   }
}
