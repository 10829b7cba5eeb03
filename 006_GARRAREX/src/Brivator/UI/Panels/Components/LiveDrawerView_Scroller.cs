/*
 * Wraps an enhanced scroller for the live drawer. Reload installs the per-cell callback, passes
 * the data to the scroller and reloads it at the current scroll position. Each cell the scroller
 * hands back is reported through OnCellCreated and kept once for lookup by name. Toggling the
 * title bar also moves the scroller's top edge, and the back and shop buttons only forward to
 * their events.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerView_Scroller : LiveDrawerView
    {
        private const float ON_TOPBAR_OFFSET = -120f;
        private const float OFF_TOPBAR_OFFSET = -10f;
        
        [SerializeField] private GARRAREXEnhancedScroller m_Scroller = default;
        [SerializeField] private RectTransform m_RTScroller = default;
        [SerializeField] private GARRAREXButton m_BtnShop = default;
        [SerializeField] private RectTransform m_TitleBar = default;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TitleText = default;

        private List<LiveDrawerScrollerBaseCell> m_Cells;

        public Action<LiveDrawerScrollerBaseCell, int> OnCellCreated;
        public Action OnBackPressedEvent;
        public Action OnShopPressedEvent;

        

        public void Reload(List<iEnhancedScrollerCellInformation> data)
        {
            // The list is reset on each reload, so GetCell only finds cells handed over since the
            // last Reload.
            m_Cells = new List<LiveDrawerScrollerBaseCell>();
            m_Scroller.CellHandling = CellHandling;
            m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            m_Scroller.ReloadKeepPosition(data.Count);
        }

        void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            var baseCell = cell as LiveDrawerScrollerBaseCell;
            OnCellCreated.AttemptInvoke(baseCell, index);
            
            // The same view may be reported more than once, and this check keeps it in the list
            // only once.
            if (!m_Cells.Contains(baseCell))
            {
                m_Cells.Add(baseCell);
            }
        }

        public LiveDrawerScrollerBaseCell GetCell(string id)
        {
            // Matches the cell's GameObject name, not its data, and returns null when no cell
            // matches.
            return m_Cells.Find(c => c.name == id);
        }

        public void SetShopButtonActive(bool state)
        {
            if (m_BtnShop.gameObject.activeSelf != state)
            {
                m_BtnShop.gameObject.SetActive(state);
            }
        }

        public void SetTitleActive(bool state, string title = "")
        {
            // Layout changes only when visibility actually flips, but the text is set on every
            // call with state true.
            if (m_TitleBar.gameObject.activeSelf != state)
            {
                m_TitleBar.gameObject.SetActive(state);
       
                var offset = m_RTScroller.offsetMax;
                // With a 60-unit title bar shown, offset.y becomes -70; when hidden it becomes
                // -10, which leaves a 10-unit gap either way.
                offset.y = -(state ? m_TitleBar.rect.height : 0) - 10f;
                m_RTScroller.offsetMax = offset;
            }

            if (state)
            {
                m_TitleText.text = title;
            }
        }

        public void OnBackPressed()
        {
            OnBackPressedEvent.AttemptInvoke();
        }

        public void OnShopPressed()
        {
            OnShopPressedEvent.AttemptInvoke();
        }
    }
}
