using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using UnityEngine;

/// <summary>
/// A cell of the profile screens' grids (profile edit, profile info): its id, the template cell that
/// shows it, its title, its size and column span, whether it is selected, and its place when the
/// list can be reordered by dragging.
/// </summary>
public class ProfileBaseSelectableData : iGridCellInformation, iDraggableListData
{
	public string Id { get; }

	public string CellIdentifier { get; }

	public string Title { get; }

	public Vector2 GridCellSize { get; }

	public int GridSpan { get; }

	public bool Selected { get; private set; }

	public int DataIndex { get; set; }

	public float CellOffset { get; set; }

	/// <summary>
	/// Set by SetupDragData; the cell calls it when the player starts dragging it.
	/// </summary>
	public Action<EnhancedScrollerCellView> OnStartDrag { get; private set; }

	public ProfileBaseSelectableData(string id, string cellIdentifier, string title, Vector2 gridCellSize, int gridSpan = 1)
	{
		Id = id;
		CellIdentifier = cellIdentifier;
		Title = title;
		GridCellSize = gridCellSize;
		GridSpan = gridSpan;
	}

	public void UpdateSelected(bool selected)
	{
		Selected = selected;
	}

	public void SetupDragData(int dataIndex, Action<EnhancedScrollerCellView> onStartDrag)
	{
		DataIndex = dataIndex;
		OnStartDrag = onStartDrag;
	}

	/// <summary>
	/// Called by the cell when it is pressed.
	/// </summary>
	public virtual void Press()
	{
	}
}
