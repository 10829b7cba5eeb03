using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeedNewsFeedCreatedComment : MetricEventContainer
	{
		// mandatory
		private string PostId; // The unique id of the post being commented on

		// Optional fields

		// fluent setters
		public FeedNewsFeedCreatedComment SetPostId ( string value ) { PostId = value; parameters["post_id"] = value; return this;}

		/// <summary>
		/// Uses the same post_id key as FeedNewsFeedLikePressed, so comments and likes on one post
		/// share an id.
		/// </summary>
		public FeedNewsFeedCreatedComment ( string PostId ) : base("feed_news_feed_created_comment")
		{
			SetPostId(PostId);

		}
	}
}
