/*
 * Records the marketing_feed_shown_closed metric event, which holds one long count under "count".
 * The count is set by the constructor and can be replaced through the chained setter.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedShownClosed : MetricEventContainer
   {

      private Int64 Count;

      public MarketingFeedShownClosed SetCount(long value)
      {
         this.Count = value;
         this.parameters["count"] = value;
         return this;
      }

      public MarketingFeedShownClosed(
         Int64 Count) :
         base("marketing_feed_shown_closed")
      {
         this.SetCount(Count);
      }
   }
}
