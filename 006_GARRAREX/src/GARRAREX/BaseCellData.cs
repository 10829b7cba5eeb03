using System;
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

		/// <summary>
		/// Whether the row shows as selected; the cell reads it whenever it is filled.
		/// </summary>
		public bool Selected { get; private set; }

		/// <summary>
		/// Called with this data when its cell is pressed.
		/// </summary>
		public Action<BaseCellData> OnPressed;

		/// <summary>
		/// Called with this data when its cell is double-pressed.
		/// </summary>
		public Action<BaseCellData> OnDoublePressed;

		public BaseCellData(string id, float cellSize, string cellIdentifier)
		{
			Id = id;
			CellSize = cellSize;
			CellIdentifier = cellIdentifier;
		}

		public void SetSelected(bool selected)
		{
			Selected = selected;
		}

		public virtual void TriggerPress()
		{
			OnPressed?.Invoke(this);
		}

		public void TriggerDoublePress()
		{
			OnDoublePressed?.Invoke(this);
		}
	}
}
