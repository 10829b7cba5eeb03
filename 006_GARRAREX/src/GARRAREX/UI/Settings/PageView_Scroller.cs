/*
 * Settings list view that feeds an EnhancedScroller with rows built from ScrollerCellData.
 * UpdateScroller stores the data, makes this view the delegate and reloads. The scroller then
 * calls GetNumberOfCells, GetCellViewSize and GetCellView. GetCellView picks a prefab by data
 * type, initializes the returned view, wires its press callback and records it in m_CellView. The
 * key-based methods search that record to change a row's value, interactability or title without a
 * reload. Row presses reach the owner through the public delegates.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageView_Scroller : PageView, IEnhancedScrollerDelegate
    {
        [SerializeField] private EnhancedScroller m_Scroller = null;
        [SerializeField] private RectTransform m_LoadingSpinner = null;

        [Header("Prefabs")]
        [SerializeField] private ScrollerCellView_ButtonArrow Prefab_BtnArrow = null;
        [SerializeField] private ScrollerCellView_ButtonAccountLink Prefab_BtnAccountLink = null;
        [SerializeField] private ScrollerCellView_Toggle Prefab_Toggle = null;
        [SerializeField] private ScrollerCellView_Checkmark Prefab_Checkmark = null;
        [SerializeField] private ScrollerCellView_Slider Prefab_Slider = null;
        [SerializeField] private ScrollerCellView_KeySelect Prefab_KeySelect = null;
        [SerializeField] private ScrollerCellView_PushButton Prefab_PushButton = null;

        /// <summary>
        /// Cell views handed out by GetCellView and searched by key; a reused view is removed
        /// before being added again, so it appears only once.
        /// </summary>
        List<ScrollerCellView> m_CellView = new List<ScrollerCellView>();
        /// <summary>
        /// Row data indexed by dataIndex; null until UpdateScroller receives a list.
        /// </summary>
        List<ScrollerCellData> m_CellData = null;

        /// <summary>
        /// Invoked instead of a reload when UpdateScroller receives an empty list.
        /// </summary>
        public Action OnDataIsNullOrEmpty = null;
        public Action<string> OnCellViewPressed = null;
        public Action<string, bool> OnCellViewTogglePressed = null;
        public Action<string, int> OnCellViewSliderUpdated = null;
        public Action<string, PromptManager.PromptType> OnCellViewKeyPressed = null;

        #region IEnhancedScrollerDelegate
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller may return a recycled view of the prefab's type, which holds an earlier
            // row's data until Initialize runs.
            ScrollerCellView cellView = scroller.GetCellView(GetPrefab(m_CellData[dataIndex])) as ScrollerCellView;
            if (cellView != null && m_CellData != null)
            {
                if (m_CellView.Contains(cellView))
                {
                    m_CellView.Remove(cellView);
                }

                ScrollerCellData data = m_CellData[dataIndex];
                cellView.Initialize(data);
                SetCellOnPressEvent(cellView);
                // The callback is set again here by concrete type. This chain also sends
                // key-select rows to OnCellViewKeyPressed, and button-arrow, checkmark,
                // account-link and all other views end with OnCellViewPressed.
                if (cellView is ScrollerCellView_Toggle)
                {
                    cellView.SetOnPressedCallback(OnCellViewTogglePressed);
                }
                else if (cellView is ScrollerCellView_Slider)
                {
                    cellView.SetOnPressedCallback(OnCellViewSliderUpdated);
                }
                else if (cellView is ScrollerCellView_KeySelect)
                {
                    cellView.SetOnPressedCallback(OnCellViewKeyPressed);
                }
                else if (cellView is ScrollerCellView_PushButton)
                {
                    cellView.SetOnPressedCallback(OnCellViewPressed);
                }
                else
                {
                    cellView.SetOnPressedCallback(OnCellViewPressed);
                }
                m_CellView.Add(cellView);
            }
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Row height comes from the data: 127 for most rows, 230 for sliders.
            return m_CellData[dataIndex].ViewSize;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Returning 0 before any data lets a reload build an empty list.
            if (m_CellData != null)
            {
                return m_CellData.Count;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Get a prefab for this type of cell view.
        /// </summary>
        private EnhancedScrollerCellView GetPrefab(ScrollerCellData data)
        {
            // Tested in this order with "is", so a subclass gets the prefab of its first matching
            // type. Any other data type, such as ScrollerCellData_SectionDivider, gets null.
            if (data is ScrollerCellData_Toggle)
            {
                return Prefab_Toggle;
            }
            else if (data is ScrollerCellData_ButtonArrow)
            {
                return Prefab_BtnArrow;
            }
            else if (data is ScrollerCellData_Checkmark)
            {
                return Prefab_Checkmark;
            }
            else if (data is ScrollerCellData_ButtonAccountLink)
            {
                return Prefab_BtnAccountLink;
            }
            else if (data is ScrollerCellData_Slider)
            {
                return Prefab_Slider;
            }
            else if (data is ScrollerCellData_KeySelect)
            {
                return Prefab_KeySelect;
            }
            else if (data is ScrollerCellData_PushButton)
            {
                return Prefab_PushButton;
            }
            return null;
        }

        /// <summary>
        /// Update the UIScrollController list of data to display.
        /// </summary>
        public void UpdateScroller<T>(List<T> importedData = null) where T : ScrollerCellData
        {
            if (importedData != null)
            {
                // Copied into a new List<ScrollerCellData> because List<T> isn't covariant, so
                // later changes to the caller's list aren't seen. A null argument changes nothing.
                m_CellData = new List<ScrollerCellData>();
                for (int i = 0; i < importedData.Count; ++i)
                {
                    m_CellData.Add(importedData[i]);
                }

                // An empty list stays as m_CellData, fires OnDataIsNullOrEmpty and skips the
                // reload.
                if (m_CellData == null || m_CellData.Count < 1)
                {
                    OnDataIsNullOrEmpty.AttemptInvoke();
                    return;
                }

                // ReloadData calls back into GetNumberOfCells, GetCellViewSize and GetCellView, so
                // m_CellData and the delegate must be set first.
                m_Scroller.Delegate = this;
                m_Scroller.ReloadData();
            }
        }

        public void UpdateScrollerCellViewValue(string key, object value)
        {
            ScrollerCellView cellView = GetCellViewByKey(key);
            if (cellView != null)
            {
                cellView.UpdateValue(value);
            }
        }

        public void UpdateScrollerCellViewInteractability(string key, bool interactable)
        {
            ScrollerCellView cellView = GetCellViewByKey(key);
            if (cellView != null)
            {
                cellView.SetInteractability(interactable);
            }
        }

        /// <summary>
        /// Linear search that returns the first view whose CellKey matches, or null. Only views
        /// produced by GetCellView are searched.
        /// </summary>
        public ScrollerCellView GetCellViewByKey(string cellKey)
        {
            for (int i = 0; i < m_CellView.Count; i++)
            {
                if (m_CellView[i].CellKey == cellKey)
                {
                    return m_CellView[i];
                }
            }
            return null;
        }

        public void UpdateCellViewTitle(string cellKey, string title)
        {
            ScrollerCellView cellView = GetCellViewByKey(cellKey);
            if (cellView != null)
            {
                cellView.SetTitle(title);
            }
        }

        public void MoveToTop()
        {
            // 0 is the start of the scroll range.
            m_Scroller.ScrollPosition = 0f;
        }

        private void SetCellOnPressEvent(ScrollerCellView cellView)
        {
            if (cellView is ScrollerCellView_Toggle)
            {
                cellView.SetOnPressedCallback(OnCellViewTogglePressed);
            }
            else if (cellView is ScrollerCellView_Slider)
            {
                cellView.SetOnPressedCallback(OnCellViewSliderUpdated);
            }
            else if (cellView is ScrollerCellView_PushButton)
            {
                cellView.SetOnPressedCallback(OnCellViewPressed);
            }
            else
            {
                cellView.SetOnPressedCallback(OnCellViewPressed);
            }
        }

        public void ToggleLoadingSpinner(bool on)
        {
            // Acts only when the state changes, so repeated calls don't stack tweens.
            if (m_LoadingSpinner.gameObject.activeSelf != on)
            {
                this.m_LoadingSpinner.gameObject.SetActive(on);

                if (on)
                {
                    // Starts one DOTween rotation of a full -360° turn over one second.
                    // FastBeyond360 makes it actually turn rather than treat -360 as no change.
                    this.m_LoadingSpinner.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360);
                }
                else
                {
                    // Kills the spinner's tweens so they stop while it is hidden.
                    this.m_LoadingSpinner.DOKill();
                }
            }
        }
    }
}
