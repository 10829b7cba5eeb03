using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample cell of a tab (TabScrollData's "TabCell"): shows the tab's label.
    /// </summary>
    public class TabCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_Title;

        public override void UpdateCell(object cellData)
        {
            if (m_Title != null && cellData is TabScrollData tab)
            {
                m_Title.text = tab.Title;
            }
        }
    }
}
