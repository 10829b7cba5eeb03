using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample cell of a category that expands to show its items. Pressing it flips Expanded (kept
    /// on the data, so a recycled cell shows its category's state) and tells OnCellExpanded.
    /// </summary>
    public class CatagoryCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_Title;

        public Action<CatagoryCell> OnCellExpanded;

        public CatagoryData Data { get; private set; }

        public bool Expanded => Data != null && Data.Expanded;

        public override void UpdateCell(object cellData)
        {
            Data = cellData as CatagoryData;
            if (m_Title != null && Data != null)
            {
                m_Title.text = Data.ID;
            }
        }

        public void OnPressed()
        {
            if (Data == null)
            {
                return;
            }

            Data.Expanded = !Data.Expanded;
            OnCellExpanded?.Invoke(this);
        }
    }
}
