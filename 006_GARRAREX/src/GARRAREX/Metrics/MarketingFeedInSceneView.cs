/*
 * Describes the marketing_feed_in_scene_view metric event, keyed by the feed id given to the
 * constructor. The id is stored under "feed_id" in the dictionary that Send hands on.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class MarketingFeedInSceneView : MetricEventContainer
   {

      private String FeedId;

      public MarketingFeedInSceneView SetFeedId(string value)
      {
         this.FeedId = value;
         this.parameters["feed_id"] = value;
         return this;
      }

      public MarketingFeedInSceneView(
         String FeedId) :
         base("marketing_feed_in_scene_view")
      {
         this.SetFeedId(FeedId);
      }
   }
}
