using GARRAREX.UI.Components;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public partial class EnhancedScrollerCellView
	{
		/// <summary>
		/// The GARRAREX list that asked the scroller for this cell, if any.
		/// </summary>
		[System.NonSerialized]
		public GARRAREXEnhancedScroller ParentScrollList;

		private RectTransform m_CachedRectTransform;

		public RectTransform CachedRectTransform => m_CachedRectTransform != null ? m_CachedRectTransform : (m_CachedRectTransform = GetComponent<RectTransform>());
	}
}
