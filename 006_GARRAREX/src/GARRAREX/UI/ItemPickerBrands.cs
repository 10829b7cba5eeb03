/*
 * A scroller of brand cells that highlights every brand whose Name is in a selected list.
 * Initialise stores the brands and selection, installs SetupCell as the scroller's cell handler
 * and reloads with the brand count, or 0 for a null list. Each set-up cell is recorded, so
 * RefreshCells can re-highlight the shown cells for a new selection without a reload.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
    public class ItemPickerBrands : MonoBehaviour
    {
        [SerializeField]
        private GARRAREXEnhancedScroller m_Scroller = null;

        private List<BrandItem> m_Data    = null;
        private List<string>    m_Selected = null;

        public Action<bool>       OnBrandPressed = null;
        public Action<BrandItem>  OnBrandChosen  = null;

        /// <summary>
        /// Never cleared; every distinct cell view set up so far stays listed.
        /// </summary>
        private List<BrandCell> m_Cells = new List<BrandCell>();

        public void Initialise(List<BrandItem> brands, List<string> selected)
        {
            m_Data = brands;

            RefreshCells(selected);

            m_Scroller.CellHandling = SetupCell;
            m_Scroller.Reload(m_Data?.Count ?? 0);
        }

        private void SetupCell( EnhancedScrollerCellView cell, int index )
        {
            BrandCell bCell = (BrandCell)cell;
            BrandItem item = m_Data[index];

            bCell.Initialise(item, OnBrandChosen);
            bCell.ToggleSelection(m_Selected.Contains(item.Name));

            if (!m_Cells.Contains(bCell))
            {
                m_Cells.Add(bCell);
            }
        }

        /// <summary>
        /// The selection must be non-null, because both this loop and SetupCell call Contains on
        /// it; matching is by exact brand name.
        /// </summary>
        public void RefreshCells(List<string> selected)
        {
            m_Selected = selected;

            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].ToggleSelection(m_Selected.Contains(m_Cells[i].Data.Name));
            }
        }

        /// <summary>
        /// Reports false through OnBrandPressed.
        /// </summary>
        public void OnBtnClose()
        {
            OnBrandPressed.AttemptInvoke(false);
        }
    }
}
