/*
 * Scroll cell that holds a serialized refresh image; Start and UpdateCell are empty, so new cell
 * data leaves it unchanged.
 */
using UnityEngine;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Framework.Scroller
{
    public class DataRequestScrollCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXImage m_RefreshImage;

        void Start()
        {
        }

        public override void UpdateCell(object cellData)
        {
        }
    }
}
