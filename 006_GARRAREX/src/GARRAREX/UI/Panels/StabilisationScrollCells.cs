using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// A text cell of the scroll list stability test: it shows and keeps the text it was filled
    /// with, so the test can compare what the scroller shows with its data.
    /// </summary>
    public abstract class StabilisationTextCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

        private bool m_Awake;
        private bool m_InitialisedBeforeAwake;

        public string CellText { get; private set; } = string.Empty;

        protected virtual void Awake()
        {
            m_Awake = true;
        }

        public void Initialise(string text)
        {
            if (!m_Awake)
            {
                m_InitialisedBeforeAwake = true;
            }

            CellText = text ?? string.Empty;
            if (m_Text != null)
            {
                m_Text.text = CellText;
            }
        }

        /// <summary>
        /// False when the scroller filled the cell before the cell's own Awake had run.
        /// </summary>
        public bool CheckScriptExecutionOrder()
        {
            return m_Awake && !m_InitialisedBeforeAwake;
        }
    }

    /// <summary>
    /// A row of the one-per-row list in the scroll list stability test.
    /// </summary>
    public class SingleScrollCell : StabilisationTextCell
    {
    }

    /// <summary>
    /// A section title of the grid in the scroll list stability test.
    /// </summary>
    public class GridTitleCell : StabilisationTextCell
    {
    }

    /// <summary>
    /// An item of the grid in the scroll list stability test.
    /// </summary>
    public class GridItemCell : StabilisationTextCell
    {
    }
}
