/*
 * Records the marketing_feed_item_closed metric event. Its single parameter, "feed_id", comes from
 * the constructor and may be replaced through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedItemClosed : MetricEventContainer
   {

      private String FeedId;

      public MarketingFeedItemClosed SetFeedId(string value)
      {
         this.FeedId = value;
         this.parameters["feed_id"] = value;
         return this;
      }

      public MarketingFeedItemClosed(
         String FeedId) :
         base("marketing_feed_item_closed")
      {
         this.SetFeedId(FeedId);
      }
   }
}
