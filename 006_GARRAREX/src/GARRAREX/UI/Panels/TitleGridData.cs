/*
 * A grid cell for a title: the given text in a 128 by 128 "GridTitle" cell with a GridSpan of 4.
 */
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class TitleGridData : GridStabilityTestdata
	{
		public TitleGridData(string titleString)
		{
			CellText = titleString;

			GridCellSize = new Vector2(128f, 128f);
			CellIdentifier = "GridTitle";
			GridSpan = 4;
		}
	}
}
