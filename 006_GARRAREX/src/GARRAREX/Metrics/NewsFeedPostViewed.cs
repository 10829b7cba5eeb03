/*
 * Records the news_feed_post_viewed metric event with a post id and a long "ui_index". The
 * constructor sets both, and the chained setters can replace either before sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class NewsFeedPostViewed : MetricEventContainer
   {

      private String PostId;

      public NewsFeedPostViewed SetPostId(string value)
      {
         this.PostId = value;
         this.parameters["post_id"] = value;
         return this;
      }

      private Int64 UiIndex;

      /// <summary>
      /// The index is stored as a long, so a value of 0 is still sent as "ui_index" = 0 rather than
      /// omitted.
      /// </summary>
      public NewsFeedPostViewed SetUiIndex(long value)
      {
         this.UiIndex = value;
         this.parameters["ui_index"] = value;
         return this;
      }

      public NewsFeedPostViewed(
         String PostId,
         Int64 UiIndex) :
         base("news_feed_post_viewed")
      {
         this.SetPostId(PostId);
         this.SetUiIndex(UiIndex);
      }
   }
}
