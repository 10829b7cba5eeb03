/*
 * Drives an EnhancedScroller as its delegate and takes cell counts, sizes, template identifiers
 * and cell indexing from a GARRAREXAbstractScrollData component. Awake finds that component,
 * caches the rects and scroll rect, and routes the scroller's cell refresh, async data request and
 * container size callbacks back to this object. Reload and ReloadKeepPosition first record the
 * count through ApplyData, which adjusts best-fit spacing, toggles the empty-list object and may
 * disable scrolling, and then reload. Owners fill cells through the CellHandling callback. Update
 * damps small velocities and runs any scroll-enable check that a size change has flagged.
 */
using System;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
    /// <summary>
    /// Wraps an EnhancedScroller and serves as its delegate. Cell count, sizes and templates come
    /// from the GARRAREXAbstractScrollData on the same GameObject.
    /// </summary>
    public class GARRAREXEnhancedScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        private const float SCROLL_RECT_THRESHOLD = 0.1f;

        /// <summary>
        /// Optional per-index overrides: its TemplateID is used when the scroll data gives no
        /// template, and a CellSize entry replaces the scroll data's size.
        /// </summary>
        List<Dictionary<string,object>> m_ParsedDataList = new List<Dictionary<string, object>>();
        [SerializeField]
        List<EnhancedScrollerCellView> m_TemplateCells = new List<EnhancedScrollerCellView>();
        [SerializeField]
        String m_SelectedDataType = "Default";
        /// <summary>
        /// Maps a cell identifier to a template ID; AddTemplateID keeps the first mapping for an
        /// identifier and ignores any later ones.
        /// </summary>
        Dictionary<string, string> m_TemplateIDs = new Dictionary<string, string>();
        [SerializeField]
        bool m_DisableWhenNotFull = true;

        [SerializeField]
        EnhancedScroller m_Scroller;      // Main EnhancedScroller component
        [SerializeField, HideInInspector]
        GARRAREXAbstractScrollData m_scrollData;
        [SerializeField]
        GameObject m_EmptyListInfo;
        /// <summary>
        /// The count DataCount must exceed for scrolling to be enabled; 0 means any non-empty list
        /// can scroll.
        /// </summary>
        [SerializeField]
        int m_ScrollEnableLimit;

        RectTransform m_ScrollerRectTrans;
        ScrollRect m_ScrollRect;
        RectTransform m_Rect;
        ResizeNotifier m_Resize;

        /// <summary>
        /// Raw count passed to the last reload; DataCount maps it through the scroll data's
        /// CellCount.
        /// </summary>
        int m_DataCount;
        public System.Action<EnhancedScrollerCellView, int> CellHandling;
        /// <summary>
        /// Receives a callback to call with the new total count once more data is loaded; its
        /// presence also sets the async flag passed to ReloadData.
        /// </summary>
        public System.Action<System.Action<int>> RequestAsyncData;
        public System.Action OnSizeCheck;
        /// <summary>
        /// Blocks a second request until RequestedDataLoaded clears it.
        /// </summary>
        bool m_RequestingAsyncData = false;
        public Func<int, int, int> CellIndexHandling;

        #region Props
        public ScrollRect ScrollRect => m_ScrollRect;
        public RectTransform ScrollAreaRect => m_ScrollerRectTrans;
        public GameObject EmptyListInfo => m_EmptyListInfo;
        public SmallList<EnhancedScrollerCellView> ActiveCellViews=>EnhancedScrollerComponent.GetActiveCellViews;
        public int DataCount => m_scrollData.CellCount(m_DataCount);
        public float CellSize => m_scrollData.CellSize(0);
        public bool IsRequestingAsyncData => m_RequestingAsyncData;
        public EnhancedScroller EnhancedScrollerComponent => m_Scroller;
        /// <summary>
        /// Counts the serialized template list, null slots included, when at least one slot is
        /// non-null; otherwise counts the registered template IDs.
        /// </summary>
        public int TemplateCellCount => m_TemplateCells.FindAll(item => item != null).Count > 0 ? m_TemplateCells.Count : m_TemplateIDs.Count;
        #endregion

        public EnhancedScrollerCellView GetMainCell(int dataIndex)
        {

            // A parent cell from the scroll data takes precedence over per-index templates.
            return m_scrollData.ParentCell ??
                   GetTemplateCell(dataIndex);

        }

        public void AddTemplateID(string cellIdentifier, string templateID)
        {
            if (!m_TemplateIDs.ContainsKey(cellIdentifier))
                m_TemplateIDs.Add(cellIdentifier, templateID);
        }


        private EnhancedScrollerCellView GetTemplateCell(int dataIndex, GameObject parentObject = null)
        {
            // Return null if we don't have cell templates.
            if (m_TemplateCells.Count <= 0)
                return null;

            string cellIdentifier = m_scrollData.TemplateCellIdentifier(dataIndex);

            return TemplateCellFromID(cellIdentifier);
        }

        public string GetTemplateCellID(int dataIndex)
        {
            // The scroll data's template identifier takes precedence; failing that, the parsed
            // data's TemplateID for this index is used, and with neither the result is empty.
            string cellID = "";

            string templateID = m_scrollData.TemplateCellIdentifier(dataIndex);

            if (!string.IsNullOrEmpty(templateID))
                cellID = templateID;
            else if (m_ParsedDataList.Count > 0)
                cellID = m_ParsedDataList[dataIndex]["TemplateID"].ToString();
            

            return cellID;
        }

        public void EnableReorderableList()
        {
            EnhancedScrollerComponent.ScrollRect.enabled = false;
        }
        public void DisableReorderableList()
        {
            EnhancedScrollerComponent.ScrollRect.enabled = true;
            m_Scroller.RefreshActiveList = true;
        }

        public string GetTemplateIDFromCellID(int dataIndex)
        {
            var cellID = GetTemplateCellID(dataIndex);

            // Returns empty when the identifier has no registered template ID.
            if (m_TemplateIDs.ContainsKey(cellID))
                return m_TemplateIDs[cellID];

            return "";
        }


        public EnhancedScrollerCellView TemplateCellFromID(string cellID)
        {
            // Falls back to the first non-null template when no identifier matches, and returns
            // null only when every slot is null or the list is empty.
            return m_TemplateCells.Find(item =>
            {
                return item != null && item.cellIdentifier.Equals(cellID);
            }) ?? m_TemplateCells.Find(item => item != null);
        }

        void Awake()
        {
            // The scroll data is looked up first because SetupComponents hands it the back
            // reference and reads its spacing.
            m_scrollData = GetComponent<GARRAREXAbstractScrollData>();

            // Without an assigned EnhancedScroller, no components are cached and no callbacks are
            // wired.
            if (m_Scroller != null)
            {
                SetupComponents();

                m_Scroller.CellHandling = RefreshCellView;
                m_Scroller.RequestAsyncData = RequestNewAsyncData;
                m_Scroller.OnContainerSizeChange = TriggerSizeCheck;

                RectOffset offset;

                // For grid data with a positive bottom padding, that value becomes the scroller's
                // top padding; other scroll data leaves the padding unchanged.
                if (m_scrollData is GARRAREXGridScrollData scroller)
                {
                    offset = scroller.Padding;
                    RectOffset currentOffset = m_Scroller.padding;

                    if (offset.bottom > 0)
                        currentOffset.top = offset.bottom;

                    m_Scroller.padding = currentOffset;
                }

            }
        }

        public void TriggerSizeCheck()
        {
            // Defers the check to the next Update, so several size changes within one frame lead
            // to one check.
            m_CheckScrollEnabled = true;
        }

        public void RequestNewAsyncData()
        {
            // Calls are ignored while a request is outstanding.
            if (!m_RequestingAsyncData)
            {
                m_RequestingAsyncData = true;
                RequestAsyncData.AttemptInvoke(RequestedDataLoaded);
            }
        }

        private void RequestedDataLoaded(int newDataCount)
        {
            m_RequestingAsyncData = false;
            ReloadKeepPosition(newDataCount);
        }

        public void EnableScrolling(bool canScroll)
        {
            m_ScrollRect.enabled = canScroll;
        }
        void SetupComponents()
        {
            m_ScrollerRectTrans = m_Scroller.GetComponent<RectTransform>();
            m_ScrollRect = m_Scroller.GetComponent<ScrollRect>();
            // m_Rect is the scroll rect's own RectTransform, the area that best-fit adjustment is
            // measured against.
            m_Rect = m_ScrollRect.GetComponent<RectTransform>();
       
            if (m_scrollData != null)
            {
                m_scrollData.ParentScrollList = this;

                SetupScrollData(m_scrollData);
            }
        }

        public void SetupScrollBar(Scrollbar scrollBarObject)
        {
            // Reparents the bar beside this object and assigns it to the axis that matches the
            // scroll direction.
            scrollBarObject.transform.SetParent(transform.parent);
            if(m_Scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal)
            {
                m_Scroller.ScrollRect.horizontalScrollbar = scrollBarObject;
            }
            else
            {
                m_Scroller.ScrollRect.verticalScrollbar = scrollBarObject;
            }
        }


        // Returns a GARRAREXScollData object of the specified type
        public T ScrollData<T>() where T : GARRAREXAbstractScrollData
        {
            // Explicit cast: a mismatched component type throws InvalidCastException.
            return (T)m_scrollData;
        }

        public void SetupScrollData(GARRAREXAbstractScrollData scrollData)
        {
            m_scrollData = scrollData;

            m_Scroller.SetSpacing(m_scrollData.Spacing);
        }

        public void Reload(int count, float scrollPos = 0f)
        {
            // Outside play mode the call does nothing.
            if (Application.isPlaying)
            {

                ApplyData(count);

                // The delegate is set on every reload, after ApplyData has updated the count the
                // scroller will ask for.
                m_Scroller.Delegate = this;
                m_Scroller.ReloadData(scrollPos, RequestAsyncData != null);
            }
        }

        private bool m_CheckScrollEnabled = false;

        void CheckEnableScrollRect()
        {

            if (m_Scroller != null && m_ScrollerRectTrans != null)
            {
                Vector2 rectDimension = new Vector2(m_ScrollerRectTrans.rect.width, m_ScrollerRectTrans.rect.height);
                float scrollDimensionRect = m_Scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal ? rectDimension.x : rectDimension.y;
                float scrollDimension = m_Scroller.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal ? EnhancedScrollerComponent.ContainerRect.rect.width : EnhancedScrollerComponent.ContainerRect.rect.height;

                // Content shorter than the viewport along the scroll axis returns the list to its
                // start and turns scrolling off; otherwise scrolling is turned back on.
                if (scrollDimension < scrollDimensionRect)
                {
                    JumpToData(0);
                    m_Scroller.ScrollRect.enabled = false;
                    
                }
                else
                {
                    m_Scroller.ScrollRect.enabled = true;
                    
                }
                LayoutGroup layout = m_Scroller.GetComponentInChildren<LayoutGroup>();

                // Disabling and re-enabling the layout group marks it for a fresh layout pass.
                if(layout != null)
                {
                    layout.enabled = false;
                    layout.enabled = true;
                }
                // The flag is cleared only when the rects are available, so the check repeats each
                // frame until they are.
                m_CheckScrollEnabled = false;
            }
        }
        public void ReloadKeepPosition(int count)
        {
            ApplyData(count);

            m_Scroller.Delegate = this;
            m_Scroller.ReloadData(true, RequestAsyncData != null);
        }

        public void UpdateCellSizes()
        {
            m_Scroller.UpdateSize();
        }
        void Update()
        {
            //Just to make sure that it doesn't start any momentum without the player doing so.
            var velocity = EnhancedScrollerComponent.ScrollRect.velocity;

            // Any velocity below one unit per second is zeroed every frame, so only a real drag or
            // fling keeps the list moving.
            if (velocity.magnitude < 1.0f)
            {
                velocity = Vector2.zero;
            }
            EnhancedScrollerComponent.ScrollRect.velocity = velocity;

            if(m_CheckScrollEnabled)
            {
                CheckEnableScrollRect();
            }
        }

        void OnDestroy()
        {
            // Unsubscribes only while the UI manager still exists.
            if (Services.Ref.UIManager.Exists)
                Services.UIManager.OnScreenSizeChanged -= OnRectSizeChanged;
        }

        void ApplyData(int count)
        {
            m_DataCount = count;
            //resize adjustment
            if (m_scrollData.AdjustForBestFit(m_Rect.rect))
            {
                if ((m_scrollData as GARRAREXGridScrollData).IsBestFit)
                {
                    m_Scroller.SetSpacing(m_scrollData.Spacing);
                    if (m_Resize == null)
                    {
                        Services.UIManager.OnScreenSizeChanged -= OnRectSizeChanged;
                        Services.UIManager.OnScreenSizeChanged += OnRectSizeChanged;
                    }
                }
            }

            if (m_EmptyListInfo != null)
                m_EmptyListInfo.SetActive(DataCount == 0);

            if(m_DisableWhenNotFull)
            {
                var isScrollable = DataCount > m_ScrollEnableLimit;
                m_ScrollRect.enabled = isScrollable;
            }
        }

        public void OnRectSizeChanged()
        {
            // Reloads when the best-fit layout or the cell sizes changed; otherwise the existing
            // cells only refresh their data.
            var canvasChanged = m_scrollData.AdjustForBestFit(m_Rect.rect);

            m_Scroller.SetSpacing(m_scrollData.Spacing);

            if (!canvasChanged)
            {
                canvasChanged = m_scrollData.CellSizeMismatch();
            }


            if (canvasChanged)
            {
                Reload(m_DataCount);
            }

           
            else
            {
                m_scrollData.RefreshCellData();
            }
        }

        public int GetGridCellIndex(int index)
        {
            return m_scrollData.CellIndex(index);
        }
        // Jump to a specifc item in the data list
        public void JumpToData(int index)
        {
            // Each overload does nothing while scrolling is disabled or when the index is
            // negative. The index is converted through the scroll data's CellIndex, except in the
            // overload with tween options, which passes it unchanged.
            if (m_ScrollRect.enabled && index >= 0)
            {
                index = m_scrollData.CellIndex(index);
                m_Scroller.JumpToDataIndex(index, 0f, 0f, false, EnhancedScroller.TweenType.immediate, 0f, null, false);
            }
        }
        public void JumpToData(int index, bool keepInScrollRect) //used for cases where element can get hidden such as tabs - jumpToTab
        {
            if (m_ScrollRect.enabled && index >= 0)
            {
                index = m_scrollData.CellIndex(index);
                m_Scroller.JumpToDataIndex(index, 0f, 0f, false, EnhancedScroller.TweenType.immediate, 0f, null, keepInScrollRect);
            }
        }
        public void JumpToData(int index, float cellOffset)
        {
            if (m_ScrollRect.enabled && index >= 0)
            {
                index = m_scrollData.CellIndex(index);
                m_Scroller.JumpToDataIndex(index, 0f, cellOffset, false, EnhancedScroller.TweenType.immediate, 0f, null, false);
            }
        }
        public void JumpToData(int index, 
            float offset, 
            float cellOffset, 
            EnhancedScroller.TweenType tween= EnhancedScroller.TweenType.immediate, 
            float tweenTime =0f, 
            bool keepInScrollRect = false)
        {
            if (m_ScrollRect.enabled && index >= 0)
            {
                m_Scroller.JumpToDataIndex(index, 
                    offset, 
                    cellOffset, 
                    false, 
                    tween, 
                    tweenTime, 
                    null, 
                    keepInScrollRect);
            }
        }


        #region IEnhancedScrollerDelegate
        // Returns the number of cells in the scroller
        public int GetNumberOfCells(EnhancedScroller scroller)
        {

            // The scroller asks for this count; it reflects the last reload as mapped by the
            // scroll data.
            return DataCount;
        }

        // Returns the size of an individual cell.
        // This is only used when the scroller is set to Variable size cells
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            var cellSize = m_scrollData.CellSize(dataIndex);

            // A CellSize entry in the parsed data overrides the scroll data's size; float.Parse
            // reads it using the current culture's number format.
            if (m_ParsedDataList.Count > dataIndex && m_ParsedDataList[dataIndex].ContainsKey("CellSize"))
                cellSize = float.Parse(m_ParsedDataList[dataIndex]["CellSize"].ToString());

            return cellSize;
        }

        // Returns the cell to be displayed for an individual list item
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var mainCell = GetMainCell(dataIndex);

            string cellSizeId = "";
            // The size identifier is looked up only when no cell was found to clone.
            if (mainCell == null && m_scrollData.ParentCell == null)
                cellSizeId = GetTemplateIDFromCellID(dataIndex);

            var cellView = scroller.GetCellView(
                mainCell,
                dataIndex,
                cellSizeId,
                GetTemplateCellID(dataIndex)
                );

            if (cellView != null)
                cellView.ParentScrollList = this;

            return cellView;

        }

        public void RefreshCellView(EnhancedScrollerCellView cell, int dataIndex, int cellIndex)
        {
            // The scroll data may build the cell itself, calling SetupCell for its parts; only
            // when HandleCellCreation returns false does CellHandling get the raw data index.
            if (!m_scrollData.HandleCellCreation(GetTemplateCell, cell, dataIndex, m_DataCount, SetupCell))
                CellHandling.AttemptInvoke(cell, dataIndex);
        }

        private void SetupCell(EnhancedScrollerCellView cell, int cellIndex, int dataIndex)
        {
            cell.ParentScrollList = this;
            // Owners receive cellIndex plus dataIndex as the index.
            CellHandling.AttemptInvoke(cell, cellIndex + dataIndex);
        }
        #endregion
    }
}
