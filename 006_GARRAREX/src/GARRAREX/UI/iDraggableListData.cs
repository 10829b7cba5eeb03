namespace GARRAREX.UI
{
	/// <summary>
	/// An item of a list whose cells can be dragged into a new order (DragScrollElementManager):
	/// its place in the data and how far, in cell sizes, its cell is offset while another is dragged.
	/// </summary>
	public interface iDraggableListData
	{
		int DataIndex { get; set; }

		float CellOffset { get; set; }
	}
}
