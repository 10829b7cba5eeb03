using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// An item of a grid scroller (GARRAREXGridScrollData): how many columns it spans and its cell size.
	/// </summary>
	public interface iGridCellInformation : iEnhancedScrollerCellInformation
	{
		int GridSpan { get; }

		Vector2 GridCellSize { get; }
	}
}
