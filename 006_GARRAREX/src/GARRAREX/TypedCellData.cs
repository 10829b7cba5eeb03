using System;
using GARRAREX.UI;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// A scroller item carrying one value of T: its id, the template cell that shows it, its size
	/// (a row height for one-per-row lists, a cell size and column span for grids) and the callback
	/// the cell calls with the value when pressed.
	/// </summary>
	public class TypedCellData<T> : BaseCellData, iGridCellInformation
	{
		public Vector2 GridCellSize { get; set; }

		public int GridSpan { get; set; } = 1;

		public T Data { get; private set; }

		public new Action<T> OnPressed;

		public TypedCellData(string id, float cellSize, string cellIdentifier)
			: base(id, cellSize, cellIdentifier)
		{
		}

		public TypedCellData(string id, Vector2 gridCellSize, int gridSpan, string cellIdentifier)
			: base(id, gridCellSize.y, cellIdentifier)
		{
			GridCellSize = gridCellSize;
			GridSpan = gridSpan;
		}

		public void SetData(T data)
		{
			Data = data;
		}

		/// <summary>
		/// What the cell calls when pressed: hands the value to OnPressed (and this data to the
		/// base's OnPressed, for cells that hold it as BaseCellData).
		/// </summary>
		public override void TriggerPress()
		{
			base.TriggerPress();
			OnPressed?.Invoke(Data);
		}
	}
}
