/*
 * Records the login_select metric event from a game session id and a login method string. The
 * constructor fills both keys through the same setters that callers can use to change them later.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class LoginSelect : MetricEventContainer
   {

      private String GameSessionId;

      public LoginSelect SetGameSessionId(string value)
      {
         this.GameSessionId = value;
         this.parameters["game_session_id"] = value;
         return this;
      }

      private String Method;

      /// <summary>
      /// The dictionary indexer replaces an existing key, so a second call swaps the method rather
      /// than adding another entry.
      /// </summary>
      public LoginSelect SetMethod(string value)
      {
         this.Method = value;
         this.parameters["method"] = value;
         return this;
      }

      public LoginSelect(
         String GameSessionId,
         String Method) :
         base("login_select")
      {
         this.SetGameSessionId(GameSessionId);
         this.SetMethod(Method);
      }
   }
}
