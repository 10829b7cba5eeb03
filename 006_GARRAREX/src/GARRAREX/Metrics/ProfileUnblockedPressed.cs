/*
 * Records the profile_unblocked_pressed metric event with one long "friend_id". The id is taken
 * from the constructor and can be overwritten by the chained setter before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileUnblockedPressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileUnblockedPressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      public ProfileUnblockedPressed(
         Int64 FriendId) :
         base("profile_unblocked_pressed")
      {
         this.SetFriendId(FriendId);
      }
   }
}
