// Stand-in for the EnhancedScroller asset (EnhancedUI) where the game's copy lacks it: written from the game's calls, it lays cells
// out from its delegate, shows those in view and recycles the rest by cell identifier.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>
	/// Base of every cell the scroller shows. The scroller recycles cells by cellIdentifier: a cell
	/// that scrolls out of view is kept and handed back for the next data index that asks for a
	/// cell of the same identifier.
	/// </summary>
	public partial class EnhancedScrollerCellView : MonoBehaviour
	{
		/// <summary>
		/// Cells with the same identifier are interchangeable when recycled.
		/// </summary>
		public string cellIdentifier;

		/// <summary>
		/// Position of the cell in the scroller's list of cells (differs from dataIndex when looped).
		/// </summary>
		[System.NonSerialized]
		public int cellIndex;

		/// <summary>
		/// Index of the data this cell shows.
		/// </summary>
		[System.NonSerialized]
		public int dataIndex;

		/// <summary>
		/// True while the cell is shown by the scroller, false while it waits in the recycle list.
		/// </summary>
		[System.NonSerialized]
		public bool active;

		/// <summary>
		/// Called by EnhancedScroller.RefreshActiveCellViews so a cell can redraw from its data.
		/// </summary>
		public virtual void RefreshCellView() { }
	}
}
