using System;
using GARRAREX.UI.Framework.Scroller;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// A row of the second market feed (Panel_MarketFeedV2), as MarketFeedScrollerCellView. The
	/// panel fills it through its cell handling; the scroll data carries nothing for it.
	/// </summary>
	public class MarketFeedScrollerCellViewV2 : GARRAREXAbstractScrollCell
	{
		[SerializeField] private MarketFeedTileRow m_Row = new MarketFeedTileRow();

		public Action<FeedItem, int, FeedItem.eImageSize, bool> m_OnCellPressedEvent;
		public Action FeedImageLoadEventHandler;

		public override void UpdateCell(object cellData)
		{
		}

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
