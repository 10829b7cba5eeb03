/*
 * Records the profile_join_pressed metric event with a long "friend_id". The id comes from the
 * constructor, and the chained setter can overwrite it before the event is sent.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileJoinPressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileJoinPressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      public ProfileJoinPressed(
         Int64 FriendId) :
         base("profile_join_pressed")
      {
         this.SetFriendId(FriendId);
      }
   }
}
