using GARRAREX.UI;

namespace GARRAREX
{
	/// <summary>
	/// A scroller item of a one-per-row list: its id, the template cell that shows it and its row
	/// height. Cell data kinds (chat rows, item picker editor rows, …) derive from it.
	/// </summary>
	public class BaseCellData : iSingleCellInformation
	{
		public string Id { get; }

		public string CellIdentifier { get; }

		public float CellSize { get; set; }

		public BaseCellData(string id, float cellSize, string cellIdentifier)
		{
			Id = id;
			CellSize = cellSize;
			CellIdentifier = cellIdentifier;
		}
	}
}
