using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

/// <summary>
/// The view of one news feed post in a feed row. A post with a video plays it through its
/// VideoManager on the shared video system; StopVideoAllElement stops it when the front end is
/// paused.
/// </summary>
public class PostFeedElement : FeedElement
{
	private static readonly List<PostFeedElement> s_Elements = new List<PostFeedElement>();

	[SerializeField] private VideoManager m_VideoManager;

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
}
