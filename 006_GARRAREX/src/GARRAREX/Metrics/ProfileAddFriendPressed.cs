/*
 * Records the profile_add_friend_pressed metric event, carrying the pressed profile's long friend
 * id under "friend_id". The id is set by the constructor and can be replaced through the chained
 * setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileAddFriendPressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileAddFriendPressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      public ProfileAddFriendPressed(
         Int64 FriendId) :
         base("profile_add_friend_pressed")
      {
         this.SetFriendId(FriendId);
      }
   }
}
