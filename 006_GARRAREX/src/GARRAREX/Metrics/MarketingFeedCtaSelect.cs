/*
 * Describes the marketing_feed_cta_select metric event. The constructor sets only "feed_id", so
 * the event carries a "scope" key only when SetScope runs before it is sent.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedCtaSelect : MetricEventContainer
   {

      private String FeedId;

      public MarketingFeedCtaSelect SetFeedId(string value)
      {
         this.FeedId = value;
         this.parameters["feed_id"] = value;
         return this;
      }

      private String Scope;

      /// <summary>
      /// Returns this so the optional scope can be chained onto construction, as in new
      /// MarketingFeedCtaSelect(id).SetScope(s).Send().
      /// </summary>
      public MarketingFeedCtaSelect SetScope(string value)
      {
         this.Scope = value;
         this.parameters["scope"] = value;
         return this;
      }

      public MarketingFeedCtaSelect(
         String FeedId) :
         base("marketing_feed_cta_select")
      {
         this.SetFeedId(FeedId);
      }
   }
}
