using System;
using System.Collections.Generic;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What the market feed state needs of its panel (the first and the second layout).
	/// </summary>
	public interface iMarketFeedPanel
	{
		Action OnBackPressed { get; set; }
		Action<FeedItem, int, FeedItem.eImageSize, bool> OnEntrySelected { get; set; }
		Action FeedImageLoadEventHandler { get; set; }

		void PopuplateScroller(List<FeedItem> list);
		void SetContinueButtonActive(bool state);
		void SetBackButtonActive(bool state);
		void HandleUINavigation(UINavigationAction action);
	}
}
