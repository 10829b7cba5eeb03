using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
    /// <summary>
    /// One sub-model (a separately shown part) of the model in the golem preview: its index in
    /// the model and display name.
    /// </summary>
    public class SubModelButtonCellData
    {
        public int Index { get; }
        public string Name { get; }

        public SubModelButtonCellData(int index, string name)
        {
            Index = index;
            Name = name;
        }
    }

    /// <summary>
    /// Scroller cell naming one sub-model; pressing it hands its data to PressedEventHandler.
    /// </summary>
    public class SubModelButtonCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

        public Action<SubModelButtonCellData> PressedEventHandler;

        public SubModelButtonCellData Data { get; private set; }

        public void Setup(SubModelButtonCellData data)
        {
            Data = data;
            m_Text.text = data?.Name ?? string.Empty;
        }

        /// <summary>
        /// Hooked to the cell's button in the prefab.
        /// </summary>
        public void OnPressed()
        {
            PressedEventHandler?.Invoke(Data);
        }
    }
}
