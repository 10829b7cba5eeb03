using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The market feed's entries ("entries") and display settings.</summary>
		public static IWebRequest MarketFeedGet()
		{
			return Submit("marketing/1/feed/1/get", null);
		}

		/// <summary>The ids of the feed entries this player may not see ("restricted").</summary>
		public static IWebRequest MarketFeedRestricted()
		{
			return Submit("marketing/1/feed/1/restricted", null);
		}

		/// <summary>The fashion contest groups with their contests ("groups").</summary>
		public static IWebRequest FashionContestList()
		{
			return Submit("fashion/1/contest/1/list", null);
		}

		/// <summary>The player's entry in a contest ("entry"; none when absent).</summary>
		public static IWebRequest FashionContestEntry(int contestId)
		{
			return Submit("fashion/1/contest/1/entry", new Dictionary<string, object> { { "contest_id", contestId } });
		}

		/// <summary>The news feed's posts ("posts").</summary>
		public static IWebRequest NewsFeedPosts()
		{
			return Submit("news/1/feed/1/posts", null);
		}

		public static IWebRequest NewsFeedAddComment(string postId, string text)
		{
			return Submit("news/1/feed/1/comment", new Dictionary<string, object> { { "post_id", postId }, { "text", text } });
		}
	}
}
