/*
 * While enabled, registers a back handler that returns the feed to the post list, and removes it
 * when disabled.
 */
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX;

public class NewsFeedCommentTopBar : NewsFeedTopBar
{
	private new void OnEnable()
	{
		// Runs the base OnEnable first so the top bar's clock coroutine still resumes.
		base.OnEnable();

		Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnBack);
	}

	private void OnDisable()
	{
		Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
	}

	public void OnBtnBack()
	{
		FeedController.ShowPosts();
	}
}
