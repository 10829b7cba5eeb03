/*
 * Plain settable implementation of iGridCellInformation holding a cell's size, text, span and
 * identifier.
 */
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class GridStabilityTestdata : iGridCellInformation
    {
        public Vector2 GridCellSize { get; set; }

        public string CellText { get; set; }
        public int GridSpan { get; set; }
        public string CellIdentifier { get; set; }
    }
}
