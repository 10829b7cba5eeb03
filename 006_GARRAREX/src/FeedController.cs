using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static FeedStructureData;

/// <summary>
/// Runs the news feed beside the front end: fetches the posts through the NewsFeedManager and
/// shows them (or the open post's comments) in the feed panel, shows the feed's messages and
/// blocker, and keeps which feed videos the player has watched.
/// </summary>
public static class FeedController
{
	/// <summary>The screen the feed panel shows beside.</summary>
	public static Panel FeedOwner { get; set; }

	/// <summary>The feed videos already watched (the "feed_video_history" user entry); null when none.</summary>
	public static Dictionary<string, object> FeedVideoHistory { get; private set; }

	public static void SetFeedVideoHistory(Dictionary<string, object> history)
	{
		FeedVideoHistory = history;
	}

	/// <summary>Fetches the posts, shows them when the fetch worked, then calls back.</summary>
	public static void GetAndShowPosts(Action onShown)
	{
		Services.NewsFeedManager.LoadPosts(success =>
		{
			if (success && Services.NewsFeedManager.HasPosts())
			{
				ShowPosts();
			}
			onShown.AttemptInvoke();
		});
	}

	/// <summary>Fetches the posts again and shows them; the callback runs either way.</summary>
	public static void UpdateAndShowPosts(Action onDone)
	{
		Services.NewsFeedManager.LoadPosts(success =>
		{
			if (success)
			{
				ShowPosts();
			}
			else
			{
				ShowInfo(LocalisationKeys.ActionNotCompleteMessage);
			}
			onDone.AttemptInvoke();
		});
	}

	public static void ShowPosts()
	{
		var data = new List<BaseFeedData>();
		foreach (Dictionary<string, object> post in Services.NewsFeedManager.Posts)
		{
			data.Add(new NewsFeedPostData(post));
		}
		Show(CellType.NewsFeedPost, data);
	}

	/// <summary>The comments of the post the player has open.</summary>
	public static void ShowComments()
	{
		string postId = Services.NewsFeedManager.CurrentPostId;
		var data = new List<BaseFeedData>();
		foreach (Dictionary<string, object> post in Services.NewsFeedManager.Posts)
		{
			if (post.GetValidEntry("id", out string id) && id == postId)
			{
				data.Add(new NewsFeedPostData(post));
				if (post.GetValidEntry("comments", out Dictionary<string, object>[] comments) && comments != null)
				{
					foreach (Dictionary<string, object> comment in comments)
					{
						data.Add(new NewsFeedPostData(comment, postId));
					}
				}
				break;
			}
		}
		Show(CellType.NewsFeedComment, data);
	}

	public static void ToggleBlocker(bool state)
	{
		GetFeed()?.ToggleBlocker(state);
	}

	public static void ShowInfo(string message)
	{
		GetFeed()?.ShowInfo(message);
	}

	public static void ShowInfo(LocalisationKey message)
	{
		ShowInfo(message.Localise());
	}

	private static Panel_Feed GetFeed()
	{
		return Services.UIManager.Get<Panel_Feed>();
	}

	/// <summary>Shows the feed panel (beside the owner) with these entries.</summary>
	private static void Show(CellType type, List<BaseFeedData> data)
	{
		Panel_Feed feed = GetFeed();
		if (feed == null)
		{
			PanelRelationships relationships = null;
			if (FeedOwner != null)
			{
				relationships = new PanelRelationships();
				relationships.AddReference(FeedOwner, PanelRelationships.eRelation.Other);
			}
			feed = Services.UIManager.Push<Panel_Feed>(relationships);
		}
		feed.ToggleBlocker(false);
		if (feed.CurrentCellType == type)
		{
			feed.SetData(type, data, Panel_Feed.DateModifiedPos.Top);
		}
		else
		{
			feed.Initialise(type, data);
		}
	}
}
