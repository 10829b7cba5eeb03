/*
 * A selectable list cell for an item preview entry, plus a small struct pairing an index with a
 * name. The cell stores an ID and label, darkens its background on Select and lightens it on
 * Deselect. It reports taps through OnSelectedEvent without changing its own colour.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using GARRAREX.UI.Components;
using States.ItemPicker;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI
{
    public struct ItemPreviewAnimationData
    {
        public int Index;
        public string Name;

        public ItemPreviewAnimationData(int index, string name)
        {
            this.Index = index;
            this.Name = name;
        }
    }

    public class ItemPreviewButtonCell : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text;
        [SerializeField] private GARRAREXImage m_Image;

        public Action<ItemPreviewButtonCell> OnSelectedEvent;
        public int Id { get; private set; }

        public void Setup(int id, string text)
        {
            Id = id;
            m_Text.text = text;
        }

        public void Select()
        {
            // Selected is a darker grey (51) than deselected (103); both are opaque.
            m_Image.color = new Color32(51, 51, 51, 255);
        }

        public void Deselect()
        {
            m_Image.color = new Color32(103, 103, 103, 255);
        }

        public void OnCellSelected()
        {
            OnSelectedEvent.AttemptInvoke(this);
        }
    }
}
