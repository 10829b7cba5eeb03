/*
 * Holds the per-item layout data that an enhanced scroller reads to count, size and build its
 * cells. Callers pass item information to AddCellInformation, which stores its own list and then
 * runs the Refresh hook. The scroller then asks for counts, sizes and template identifiers by
 * index, and can let HandleCellCreation build a cell itself. The base lays out one item per cell,
 * with no best-fit and no size checks, and subclasses override these members to group items into
 * rows. Two static helpers re-type lists of concrete items as interface lists.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.Events;

namespace GARRAREX.UI
{
    /// <summary>
    /// Base for the layout data behind an GARRAREXEnhancedScroller; subclasses give cell sizes and may
    /// build cells themselves.
    /// </summary>
    [Serializable]
    public abstract class GARRAREXAbstractScrollData : MonoBehaviour
    {
        public Action OnScreenSizeChanged;

        protected List<iEnhancedScrollerCellInformation> m_CellData = new List<iEnhancedScrollerCellInformation>();

        protected EnhancedScrollerCellView m_ParentCellView;
        public virtual float Spacing { get; protected set; }
        public virtual int ElementsPerRow => 1;

        public EnhancedScrollerCellView ParentCell => m_ParentCellView;
        public GARRAREXEnhancedScroller ParentScrollList { get; set; }

        public virtual int CellIndex(int index)
        {
            return index;
        }

        public virtual void AddCellInformation(List<iEnhancedScrollerCellInformation> informationList)
        {
            // Builds a new list from the argument, so later adds or removes on the caller's list
            // do not change the stored items; Refresh runs after the store so overrides see the
            // new items.
            m_CellData = new List<iEnhancedScrollerCellInformation>(informationList);
            Refresh();
        }

        protected virtual void Refresh() { }

        public string TemplateCellIdentifier(int dataIndex)
        {
            // An index at or past the end returns null instead of throwing.
            if (m_CellData.Count <= dataIndex) return null;
            return m_CellData[dataIndex].CellIdentifier;
        }

        public virtual int CellCount(int dataCount) { return dataCount; }
        public virtual bool AdjustForBestFit(Rect size) { return false; }
        public virtual bool CellSizeMismatch() { return false; }

        public abstract float CellSize(int dataIndex);

        public virtual bool HandleCellCreation(Func<int, GameObject, EnhancedScrollerCellView> templateCellCallback,
            EnhancedScrollerCellView createdCell, int dataIndex, int dataCount,
            Action<EnhancedScrollerCellView, int, int> setupCellAction)
        {
            // The base builds nothing and returns false; the grid override returns true after it
            // initialises a row.
            return false;
        }

        public abstract void RefreshCellData();

        /// <summary>
        /// A List&lt;T&gt; cannot be passed where a list of the interface is expected, so the items
        /// are copied in order into a new interface-typed list.
        /// </summary>
        public static List<iEnhancedScrollerCellInformation> CastToInterface<T>(List<T> data) where T : iEnhancedScrollerCellInformation
        {
            var newList = new List<iEnhancedScrollerCellInformation>(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                newList.Add(data[i]);
            }
            return newList;
        }

        public static List<iDraggableListData> CastToDraggableList<T>(List<T> data) where T : iDraggableListData
        {
            var newList = new List<iDraggableListData>(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                newList.Add(data[i]);
            }
            return newList;
        }
    }
}
