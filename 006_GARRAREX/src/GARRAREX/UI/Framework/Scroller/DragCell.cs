using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample cell that can be dragged to a new place in the list. While Dragging it is the
    /// floating copy under the pointer and is drawn faded.
    /// </summary>
    public class DragCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_Title;
        [SerializeField] CanvasGroup m_CanvasGroup;

        private bool m_Dragging;

        public bool Dragging
        {
            get => m_Dragging;
            set
            {
                m_Dragging = value;
                if (m_CanvasGroup != null)
                {
                    m_CanvasGroup.alpha = value ? 0.75f : 1f;
                }
            }
        }

        public override void UpdateCell(object cellData)
        {
            if (m_Title != null && cellData != null)
            {
                m_Title.text = cellData is TestData test ? test.someTitle : cellData.ToString();
            }
        }
    }
}
