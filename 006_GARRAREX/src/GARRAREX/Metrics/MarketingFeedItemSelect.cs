/*
 * Describes the marketing_feed_item_select metric event. Only "feed_id" is required; "position",
 * "priority" and "size" appear in the parameters only if their setters run before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedItemSelect : MetricEventContainer
   {

      private String FeedId;

      public MarketingFeedItemSelect SetFeedId(string value)
      {
         this.FeedId = value;
         this.parameters["feed_id"] = value;
         return this;
      }

      private Int64 Position;

      /// <summary>
      /// Position and priority go in as boxed longs. For example, SetPosition(3).SetPriority(10)
      /// adds "position" = 3 and "priority" = 10 alongside "feed_id".
      /// </summary>
      public MarketingFeedItemSelect SetPosition(long value)
      {
         this.Position = value;
         this.parameters["position"] = value;
         return this;
      }

      private Int64 Priority;

      public MarketingFeedItemSelect SetPriority(long value)
      {
         this.Priority = value;
         this.parameters["priority"] = value;
         return this;
      }

      private String Size;

      public MarketingFeedItemSelect SetSize(string value)
      {
         this.Size = value;
         this.parameters["size"] = value;
         return this;
      }

      public MarketingFeedItemSelect(
         String FeedId) :
         base("marketing_feed_item_select")
      {
         this.SetFeedId(FeedId);
      }
   }
}
