/*
 * Records the profile_report_pressed metric event with a single long "friend_id". The id is set by
 * the constructor and is replaceable through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class ProfileReportPressed : MetricEventContainer
   {

      private Int64 FriendId;

      public ProfileReportPressed SetFriendId(long value)
      {
         this.FriendId = value;
         this.parameters["friend_id"] = value;
         return this;
      }

      public ProfileReportPressed(
         Int64 FriendId) :
         base("profile_report_pressed")
      {
         this.SetFriendId(FriendId);
      }
   }
}
