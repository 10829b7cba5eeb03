using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// One event covers both directions: liked is true for a like and false for an unlike, with the
	/// post in post_id.
	/// </summary>
	public class FeedNewsFeedLikePressed : MetricEventContainer
	{
		// mandatory
		private bool Liked; // Whether the post has been liked (true) or unliked (false)
		private string PostId; // The unique id of the post being liked

		// Optional fields

		// fluent setters
		public FeedNewsFeedLikePressed SetLiked ( bool value ) { Liked = value; parameters["liked"] = value; return this;}
		public FeedNewsFeedLikePressed SetPostId ( string value ) { PostId = value; parameters["post_id"] = value; return this;}

		/// <summary>
		/// Both keys are written here, so neither can be missing.
		/// </summary>
		public FeedNewsFeedLikePressed ( bool Liked, string PostId ) : base("feed_news_feed_like_pressed")
		{
			SetLiked(Liked);
			SetPostId(PostId);

		}
	}
}
