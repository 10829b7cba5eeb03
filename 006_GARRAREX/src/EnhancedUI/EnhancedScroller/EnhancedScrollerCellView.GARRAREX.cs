using GARRAREX.UI.Components;

namespace EnhancedUI.EnhancedScroller
{
	public partial class EnhancedScrollerCellView
	{
		/// <summary>
		/// The GARRAREX list that asked the scroller for this cell, if any.
		/// </summary>
		[System.NonSerialized]
		public GARRAREXEnhancedScroller ParentScrollList;
	}
}
