using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample cell of a file in an expanded directory; pressing it selects the file.
    /// </summary>
    public class FileCell : GARRAREXAbstractScrollCell
    {
        [SerializeField] GARRAREXTextMeshProUGUI m_Title;

        public Action<FileCell> OnCellExpanded;

        public FileData Data { get; private set; }

        public override void UpdateCell(object cellData)
        {
            Data = cellData as FileData;
            if (m_Title != null && Data != null)
            {
                m_Title.text = Data.FileName;
            }
        }

        public void OnPressed()
        {
            OnCellExpanded?.Invoke(this);
        }
    }
}
