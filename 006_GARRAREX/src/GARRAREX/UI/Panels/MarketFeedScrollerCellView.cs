using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// A row of the market feed (Panel_MarketFeed): one to three entries; pressing one tells
	/// m_OnCellPressedEvent, and each image that comes in tells FeedImageLoadEventHandler.
	/// </summary>
	public class MarketFeedScrollerCellView : EnhancedScrollerCellView
	{
		[SerializeField] private MarketFeedTileRow m_Row = new MarketFeedTileRow();

		public Action<FeedItem, int, FeedItem.eImageSize, bool> m_OnCellPressedEvent;
		public Action FeedImageLoadEventHandler;

		public void SetupLayout(int count)
		{
			m_Row.SetupLayout(count);
		}

		public void SetupIndividual(FeedItem item, int i, int row, bool delayImageLoading)
		{
			m_Row.SetupIndividual(item, i, row, delayImageLoading, OnImageLoaded);
		}

		/// <summary>Loads the row's images (after the panel's show tween).</summary>
		public void TriggerLoadImage()
		{
			m_Row.LoadImages(OnImageLoaded);
		}

		public void OnTilePressed(int i)
		{
			m_Row.Press(i, m_OnCellPressedEvent);
		}

		private void OnImageLoaded()
		{
			FeedImageLoadEventHandler?.Invoke();
		}
	}
}
