/*
 * Describes the login_reset_pass_send metric event, which carries a game session id and a success
 * flag. The constructor requires both and writes them into the inherited parameters dictionary.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class LoginResetPassSend : MetricEventContainer
   {

      private String GameSessionId;

      public LoginResetPassSend SetGameSessionId(string value)
      {
         this.GameSessionId = value;
         this.parameters["game_session_id"] = value;
         return this;
      }

      private Boolean Success;

      /// <summary>
      /// The flag is stored as a boxed bool. The setter returns this, so it can be chained between
      /// construction and Send.
      /// </summary>
      public LoginResetPassSend SetSuccess(bool value)
      {
         this.Success = value;
         this.parameters["success"] = value;
         return this;
      }

      public LoginResetPassSend(
         String GameSessionId,
         Boolean Success) :
         base("login_reset_pass_send")
      {
         this.SetGameSessionId(GameSessionId);
         this.SetSuccess(Success);
      }
   }
}
