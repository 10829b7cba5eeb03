using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

namespace Norravik.Utils.EnhancedScrollerExtension
{
	/// <summary>
	/// The data behind a list of equal cells: set as a scroller's Delegate, it gives one cell per item
	/// of DataModel, each a copy (or recycled copy) of the cell prefab set up from its item.
	/// </summary>
	public class EnhancedScrollerDataProvider<T> : IEnhancedScrollerDelegate
	{
		private readonly BaseCellView<T> m_CellPrefab;
		private readonly float m_CellSize;

		public List<T> DataModel { get; } = new List<T>();

		public EnhancedScrollerDataProvider(BaseCellView<T> cellPrefab, float cellSize)
		{
			m_CellPrefab = cellPrefab;
			m_CellSize = cellSize;
		}

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return DataModel.Count;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			return m_CellSize;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			BaseCellView<T> cellView = scroller.GetCellView(m_CellPrefab) as BaseCellView<T>;
			if (cellView != null)
			{
				cellView.Setup(DataModel[dataIndex]);
			}

			return cellView;
		}
	}
}
