using GARRAREX.UI;

/// <summary>
/// A row of a one-per-row scroller: its id, its height and the template cell that shows it.
/// </summary>
public class ScrollerCellInfo : iSingleCellInformation
{
	public string Id { get; }

	public float CellSize { get; set; }

	public string CellIdentifier { get; }

	public ScrollerCellInfo(string id, float cellSize, string cellIdentifier)
	{
		Id = id;
		CellSize = cellSize;
		CellIdentifier = cellIdentifier;
	}
}
