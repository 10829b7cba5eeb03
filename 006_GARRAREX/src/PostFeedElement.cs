using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The view of one news feed post (or a comment on one) in a feed row: its title or author, its
/// text, and for a post the number of comments, whose button opens them. A post with a video plays
/// it through its VideoManager on the shared video system; StopVideoAllElement stops it when the
/// front end is paused.
/// </summary>
public class PostFeedElement : FeedElement
{
	private static readonly List<PostFeedElement> s_Elements = new List<PostFeedElement>();

	[SerializeField] private VideoManager m_VideoManager;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBody = null;
	[SerializeField] private GARRAREXButton m_BtnComments = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtComments = null;

	/// <summary>True while the post shows a video.</summary>
	public bool HasVideo => m_VideoManager != null && m_VideoManager.isActiveAndEnabled && !string.IsNullOrEmpty(m_VideoManager.m_Source);

	private void OnEnable()
	{
		s_Elements.Add(this);
	}

	private void OnDisable()
	{
		s_Elements.Remove(this);
	}

	/// <summary>Stops the video system when a post on screen is showing a video.</summary>
	public static void StopVideoAllElement()
	{
		if (!Services.Ref.VideoSystem.Exists)
		{
			return;
		}

		foreach (PostFeedElement element in s_Elements)
		{
			if (element.HasVideo)
			{
				Services.VideoSystem.StopVideo();
				return;
			}
		}
	}

	public override void Initialise(BaseFeedData data, int index = 0)
	{
		base.Initialise(data, index);
		NewsFeedPostData post = (NewsFeedPostData)data;
		bool isComment = !string.IsNullOrEmpty(post.PostId);

		post.Document.GetValidEntry(isComment ? "username" : "title", out string title, string.Empty);
		post.Document.GetValidEntry("text", out string body, string.Empty);
		m_TxtTitle.text = title;
		m_TxtBody.text = body;

		m_BtnComments.gameObject.SetActive(!isComment);
		if (!isComment)
		{
			int count = post.Document.GetValidEntry("comments", out Dictionary<string, object>[] comments) && comments != null ? comments.Length : 0;
			m_TxtComments.text = count.ToString();
		}
	}

	/// <summary>Opens the post's comments.</summary>
	public void OnBtnComments()
	{
		new GARRAREX.Metrics.NewsFeedPostClicked(Data.Id, "post").Send();
		Services.NewsFeedManager.CurrentPostId = Data.Id;
		FeedController.ShowComments();
	}
}
