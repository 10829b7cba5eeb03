using Norravik.Utils.EnhancedScrollerExtension;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// This is the data model for the list.
	/// </summary>
	public class SingleTestData : iSingleCellInformation, iEnhancedScrollerCellInformation, iDraggableListData
    {
        #region iCell Interface

        /// <summary>
        /// Data model for a draggable list row. DataIndex gives its position in the list.
        /// </summary>
        public string CellText { get; set; }

        public float  CellSize { get; set; }

        public string CellIdentifier { get; set; }

        #endregion

        #region iDraggableListData interface

        public int DataIndex { get; set; }
        public float CellOffset { get; set; }

        #endregion

        /// <summary>
        /// Constructor that allows us to set the text, size, and data index in one line.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="size"></param>
        public SingleTestData(string text, float size, int dataIndex, float cellOffset)
        {
            // CellIdentifier is not set here and stays null until assigned.
            DataIndex  = dataIndex;
            CellSize   = size;
            CellText   = text;
            CellOffset = cellOffset;
        }
    }
}
