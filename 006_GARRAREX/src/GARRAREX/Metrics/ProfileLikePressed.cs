/*
 * Describes the profile_like_pressed metric event from a long friend id and a liked flag. Both are
 * set at construction, so a like and an unlike share the event name and differ only in "liked".
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileLikePressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileLikePressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      private Boolean Liked;

      public ProfileLikePressed SetLiked(bool value)
      {
         // Stored as a boxed bool. For example, new ProfileLikePressed(42, false) yields
         // "friend_id" = 42 and "liked" = false.
         this.Liked = value;
         this.parameters["liked"] = value;
         return this;
      }

      public ProfileLikePressed(
         Int64 FriendId,
         Boolean Liked) :
         base("profile_like_pressed")
      {
         this.SetFriendId(FriendId);
         this.SetLiked(Liked);
      }
   }
}
