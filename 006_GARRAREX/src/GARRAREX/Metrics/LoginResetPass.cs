/*
 * Describes the login_reset_pass metric event, which carries the game session id under
 * "game_session_id". Calling the setter again before sending overwrites that dictionary entry.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class LoginResetPass : MetricEventContainer
   {

      private String GameSessionId;

      public LoginResetPass SetGameSessionId(string value)
      {
         this.GameSessionId = value;
         this.parameters["game_session_id"] = value;
         return this;
      }

      public LoginResetPass(
         String GameSessionId) :
         base("login_reset_pass")
      {
         this.SetGameSessionId(GameSessionId);
      }
   }
}
