using Norravik.Utils.EnhancedScrollerExtension;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// This is the UI data model for the stability test list.
	/// </summary>
	public class SingleStabilityTestData : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        #region iStabilityCell Interface

        /// <summary>
        /// CellIdentifier is not set by the constructor and stays null until assigned.
        /// </summary>
        public string CellText { get; set; }

        public float CellSize { get; set; }

        public string CellIdentifier { get; set; }

        #endregion

        #region iEnhancedScrollerCellInformation Implementation

        /// <summary>
        /// Constructor that allows us to set the text and size in one line.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="size"></param>
        public SingleStabilityTestData(string text, float size)
        {
            // Only size and text are set here.
            CellSize = size;
            CellText = text;
        }

        #endregion
    }
}
