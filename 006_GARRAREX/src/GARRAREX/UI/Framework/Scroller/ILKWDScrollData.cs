namespace GARRAREX.UI.Framework.Scroller
{
	/// <summary>
	/// One item of a GARRAREXScrollListController: the prefab of the cell that shows it, how many
	/// columns and rows of the handler it spans, and sizes that override the prefab's.
	/// </summary>
	public interface ILKWDScrollData
	{
		string CellPrefabID { get; set; }

		int HandlerColumnSpan { get; set; }

		int HandlerRowSpan { get; set; }

		float? HeightOverride { get; set; }

		float? WidthOverride { get; set; }
	}
}
