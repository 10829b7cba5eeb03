/*
 * Forwards the item preview panel's buttons to listeners and fills a scroller with one button cell
 * per animation. Each button method raises its matching Action field through AttemptInvoke,
 * passing the picked file name or the input field's text where there is one. Callers set
 * AnimationDataList with SetAnimationData before calling InitialiseScroller, which reads its
 * Count. The scroller then calls GetCellView for each cell it shows, and FindCell looks up the
 * cells recorded there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_ItemPreview : Panel
    {
        [SerializeField] private LKWDTMPInputField m_InputField;

        [SerializeField] private GameObject m_AnimationCellsParent;
        [SerializeField] private GARRAREXEnhancedScroller m_AnimationScroller;

        /// <summary>
        /// Null until SetAnimationData runs; GetCellView indexes it with the scroller's data index.
        /// </summary>
        public List<ItemPreviewAnimationData> AnimationDataList { get; private set; } = null;
        /// <summary>
        /// Every distinct cell object the scroller has passed to GetCellView, each listed once;
        /// FindCell searches only these.
        /// </summary>
        private List<ItemPreviewButtonCell> m_AnimationCells = new List<ItemPreviewButtonCell>();

        public Action<string> LoadFileEvent;
        public Action<string> SetItemEvent;
        public Action ReloadEvent;
        public Action CaptureImageEvent;
        public Action CaptureMeshEvent;

        public Action<ItemPreviewButtonCell> AnimationCellSelectedEvent;
        public Action<ItemPreviewButtonCell> AnimationCellLoadedEvent;

        public void SetAnimationData(List<ItemPreviewAnimationData> data)
        {
            AnimationDataList = data;
        }

        public void SetAnimationCellsActive(bool state)
        {
            m_AnimationCellsParent.gameObject.SetActive(state);
        }

        public void InitialiseScroller()
        {
            // The handler is set before Reload so that the cells built for AnimationDataList.Count
            // rows are bound through GetCellView.
            m_AnimationScroller.CellHandling = GetCellView;
            m_AnimationScroller.Reload(AnimationDataList.Count);
        }

        public void LoadFile()
        {
            string fileName = FileDialogWindows.OpenFile("Pick Furniture Item", "");
            LoadFileEvent.AttemptInvoke(fileName);
        }

        public void SetItem()
        {
            SetItemEvent.AttemptInvoke(m_InputField.text);
        }

        public void Reload()
        {
            ReloadEvent.AttemptInvoke();
        }

        public void CaptureImage()
        {
            CaptureImageEvent.AttemptInvoke();
        }

        public void CaptureMesh()
        {
            CaptureMeshEvent.AttemptInvoke();
        }

        private void OnAnimationCellSelected(ItemPreviewButtonCell cell)
        {
            AnimationCellSelectedEvent.AttemptInvoke(cell);
        }

        public void GetCellView(EnhancedScrollerCellView cell, int dataIndex)
        {
            ItemPreviewButtonCell _cell = cell as ItemPreviewButtonCell;
            // The scroller reuses cells, so this check keeps each object listed once while the
            // data it shows changes.
            if (!m_AnimationCells.Contains(_cell))
            {
                m_AnimationCells.Add(_cell);
            }
            ItemPreviewAnimationData data = AnimationDataList[dataIndex];
            _cell.Setup(data.Index, data.Name);
            // Assigning this on every bind points a reused cell's selection back at this panel
            // before AnimationCellLoadedEvent lets listeners act on it.
            _cell.OnSelectedEvent = OnAnimationCellSelected;
            AnimationCellLoadedEvent.AttemptInvoke(_cell);
        }

        public ItemPreviewButtonCell FindCell(int id)
        {
            // Returns the first recorded cell whose Id matches, or null when none does.
            return m_AnimationCells.Find(cell => cell.Id == id);
        }
    }
}
