using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// A post of the news feed, or a comment on one, as a feed entry: its id and the server's
/// document for the row to show.
/// </summary>
public class NewsFeedPostData : BaseFeedData
{
	public Dictionary<string, object> Document { get; }

	/// <summary>The post a comment belongs to; empty for a post.</summary>
	public string PostId { get; }

	public NewsFeedPostData(Dictionary<string, object> document, string postId = "")
	{
		Document = document ?? new Dictionary<string, object>();
		Document.GetValidEntry("id", out string id, string.Empty);
		Id = id;
		PostId = postId ?? string.Empty;
	}
}
