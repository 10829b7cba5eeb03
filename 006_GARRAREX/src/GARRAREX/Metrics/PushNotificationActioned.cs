/*
 * Describes the push_notification_actioned metric event, which carries a single string under
 * "pushwoosh_id". The value is set at construction and can be replaced through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class PushNotificationActioned : MetricEventContainer
   {

      private String PushwooshId;

      public PushNotificationActioned SetPushwooshId(string value)
      {
         this.PushwooshId = value;
         this.parameters["pushwoosh_id"] = value;
         return this;
      }

      public PushNotificationActioned(
         String PushwooshId) :
         base("push_notification_actioned")
      {
         this.SetPushwooshId(PushwooshId);
      }
   }
}
