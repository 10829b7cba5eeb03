namespace GARRAREX.UI
{
	/// <summary>
	/// One item of a GARRAREX scroller's data: CellIdentifier names the template cell that shows it.
	/// </summary>
	public interface iEnhancedScrollerCellInformation
	{
		string CellIdentifier { get; }
	}
}
