using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample cell of a directory whose files show under a sticky header while it is expanded.
    /// Pressing it flips Expanded on the data and tells the data's OnExpanded (the list loads the directory's files and
    /// inserts them after it, or removes them) and then OnCellExpanded.
    /// </summary>
    public class DirectoryCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_Title;

        public Action<DirectoryCell> OnCellExpanded;

        public DirectoryData Data { get; private set; }

        public bool Expanded => Data != null && Data.Expanded;

        public override void UpdateCell(object cellData)
        {
            Data = cellData as DirectoryData;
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
            Data.OnExpanded?.Invoke(Data, this);
            OnCellExpanded?.Invoke(this);
        }
    }
}
