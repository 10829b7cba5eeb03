/*
 * Grid cell data for one item: the given text in a 128 by 128 cell, span 1, identifier GridItem.
 */
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class ItemGridData : GridStabilityTestdata
    {
        public ItemGridData(string itemText)
        {
            CellText = itemText;
            GridCellSize = new Vector2(128f, 128f);
            CellIdentifier = "GridItem";
            GridSpan = 1;
        }
    }
}
