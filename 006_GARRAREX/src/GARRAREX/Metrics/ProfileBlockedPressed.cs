/*
 * Describes the profile_blocked_pressed metric event with one long "friend_id". The value comes
 * from the constructor, and the setter may overwrite it before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileBlockedPressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileBlockedPressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      public ProfileBlockedPressed(
         Int64 FriendId) :
         base("profile_blocked_pressed")
      {
         this.SetFriendId(FriendId);
      }
   }
}
