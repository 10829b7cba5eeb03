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
	public class TypedCellData<T> : iSingleCellInformation, iGridCellInformation
	{
		public string Id { get; }

		public string CellIdentifier { get; }

		public float CellSize { get; set; }

		public Vector2 GridCellSize { get; set; }

		public int GridSpan { get; set; } = 1;

		public T Data { get; private set; }

		public Action<T> OnPressed;

		public TypedCellData(string id, float cellSize, string cellIdentifier)
		{
			Id = id;
			CellSize = cellSize;
			CellIdentifier = cellIdentifier;
		}

		public TypedCellData(string id, Vector2 gridCellSize, int gridSpan, string cellIdentifier)
		{
			Id = id;
			GridCellSize = gridCellSize;
			GridSpan = gridSpan;
			CellSize = gridCellSize.y;
			CellIdentifier = cellIdentifier;
		}

		public void SetData(T data)
		{
			Data = data;
		}

		/// <summary>
		/// What the cell calls when pressed: hands the value to OnPressed.
		/// </summary>
		public void TriggerPress()
		{
			OnPressed?.Invoke(Data);
		}
	}
}
