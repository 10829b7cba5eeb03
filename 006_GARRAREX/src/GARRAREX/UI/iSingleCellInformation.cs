namespace GARRAREX.UI
{
	/// <summary>
	/// An item of a one-per-row scroller (GARRAREXSingleScrollData), with the size of its cell.
	/// </summary>
	public interface iSingleCellInformation : iEnhancedScrollerCellInformation
	{
		float CellSize { get; }
	}
}
