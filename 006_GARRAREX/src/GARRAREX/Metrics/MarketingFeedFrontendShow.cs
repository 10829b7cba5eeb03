/*
 * Records the marketing_feed_frontend_show metric event, which adds no parameters of its own.
 */
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedFrontendShow : MetricEventContainer
   {

      public MarketingFeedFrontendShow() :
         base("marketing_feed_frontend_show")
      {
      }
   }
}
