using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;

/// <summary>
/// The news feed: its posts (fetched from the server), the post the player has open, and the
/// comments the player adds to it. Commenting needs a minimum XP level.
/// </summary>
public class NewsFeedManager
{
	/// <summary>The news feed setting of the settings page.</summary>
	public static bool IsNewsFeedEnabled = true;

	/// <summary>The XP level from which a player may comment on a post.</summary>
	public static int NewsFeedPostCommentingMinXPLevel = 5;

	private readonly List<Dictionary<string, object>> m_Posts = new List<Dictionary<string, object>>();

	/// <summary>The id of the post the player has open.</summary>
	public string CurrentPostId { get; set; }

	/// <summary>The posts as the server sent them, newest first.</summary>
	public IReadOnlyList<Dictionary<string, object>> Posts => m_Posts;

	public bool HasPosts()
	{
		return IsNewsFeedEnabled && m_Posts.Count > 0;
	}

	/// <summary>Fetches the posts; onLoaded hears whether it worked.</summary>
	public void LoadPosts(Action<bool> onLoaded = null)
	{
		LoadPostsAsync(onLoaded).Forget();
	}

	private async UniTaskVoid LoadPostsAsync(Action<bool> onLoaded)
	{
		IWebRequest request = await WebServices.NewsFeedPosts().ToUniTask();
		bool success = request.ResponseStatus == eResponseStatus.Successful;
		if (success && request.ResponseData.GetValidEntry("posts", out Dictionary<string, object>[] posts))
		{
			m_Posts.Clear();
			m_Posts.AddRange(posts);
		}

		onLoaded?.Invoke(success);
	}

	/// <summary>Adds a comment to the open post and fetches the posts again; onSubmitted hears whether it worked and the status code.</summary>
	public void AddComment(string text, Action<bool, int> onSubmitted)
	{
		if (string.IsNullOrEmpty(CurrentPostId) || string.IsNullOrWhiteSpace(text))
		{
			onSubmitted?.Invoke(false, 400);
			return;
		}

		WebServices.NewsFeedAddComment(CurrentPostId, text).OnFinished = request =>
		{
			if (request.ResponseStatus != eResponseStatus.Successful)
			{
				onSubmitted?.Invoke(false, request.StatusCode);
				return;
			}

			// The posts again, so that the open post's comments hold the one added.
			LoadPosts(_ => onSubmitted?.Invoke(true, request.StatusCode));
		};
	}
}
