/*
 * Disables the refresh button until the feed update calls back, which blocks repeated refreshes.
 */
using GARRAREX.UI.Components;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;

public class NewsFeedPostTopBar : NewsFeedTopBar
{
	[SerializeField] private GARRAREXButton m_BtnRefresh = null;

	public void OnBtnRefresh()
	{
		m_BtnRefresh.interactable = false;

		FeedController.UpdateAndShowPosts(() => m_BtnRefresh.interactable = true);
	}
}
