/*
 * Describes the news_feed_post_clicked metric event from a post id and a post type. Whether a link
 * was followed is optional: "link_followed" is added only when SetLinkFollowed runs before
 * sending.
 */
using System;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
   public class NewsFeedPostClicked : MetricEventContainer
   {

      private String PostId;

      public NewsFeedPostClicked SetPostId(string value)
      {
         this.PostId = value;
         this.parameters["post_id"] = value;
         return this;
      }

      private String PostType;

      public NewsFeedPostClicked SetPostType(string value)
      {
         this.PostType = value;
         this.parameters["post_type"] = value;
         return this;
      }

      private Boolean LinkFollowed;

      public NewsFeedPostClicked SetLinkFollowed(bool value)
      {
         // Without this call the event carries two parameters. With it, a boxed bool is added,
         // true or false as passed.
         this.LinkFollowed = value;
         this.parameters["link_followed"] = value;
         return this;
      }

      public NewsFeedPostClicked(
         String PostId,
         String PostType) :
         base("news_feed_post_clicked")
      {
         this.SetPostId(PostId);
         this.SetPostType(PostType);
      }
   }
}
