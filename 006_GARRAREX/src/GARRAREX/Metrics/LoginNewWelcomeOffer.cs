/*
 * Records the login_new_welcome_offer metric event; its only parameter, "action", is set by the
 * constructor and can be replaced through the chained setter before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class LoginNewWelcomeOffer : MetricEventContainer
   {

      private String Action;

      public LoginNewWelcomeOffer SetAction(string value)
      {
         this.Action = value;
         this.parameters["action"] = value;
         return this;
      }

      public LoginNewWelcomeOffer(
         String Action) :
         base("login_new_welcome_offer")
      {
         this.SetAction(Action);
      }
   }
}
