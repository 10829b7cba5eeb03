using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using States.Marketplace;
using UnityEngine;

namespace UI.Overhaul.Panel.Marketplace
{
    /// <summary>
    /// This is the panel where the top level categories are presented to the player.
    /// </summary>
    public class Panel_MarketplaceCategories : GARRAREX.UI.Panels.Panel
    {
        #region Fields

#pragma warning disable
        [SerializeField] private GARRAREXEnhancedScroller m_ItemScroller;

        [SerializeField] private RectTransform m_AdjustablePanel;

        #region Callback Events
        // Called when one of the categories is pressed
        public Action<ItemPickerCategory> OnCellPressed;
        // Called when instantiating a cell, this will determine if the given category is locked or not
        public Func<ItemPickerCategory, bool> OnCategoryLockCheck;
        // Called when instantiating a cell used to determine what overlay image will show for a given category
        public Func<ItemPickerCategory, string> OnCategoryOverlayCheck;
        #endregion
#pragma warning restore
        private List<ItemPickerCategory> m_Categories;
        #endregion

        private void OnEnable()
        {
            OnScreenSizeChanged();
        }

        /// <summary>
        /// This will instantiate the panel and pass in the local data for the given categories, this will update the categories layout based on the categories provided
        /// </summary>
        /// <param name="data"></param>
        public void Initialise(MarketplaceDataHolder data, List<ItemPickerCategory> categories)
        {
            // This must run before m_Categories is replaced, because the comparison reads the
            // previous list.
            bool reload = CategoryCompare(categories);
            m_Categories = categories;
            m_ItemScroller.CellHandling = CellHandling;
            // The scroller is only reloaded when the set of categories changed. Otherwise the
            // visible cells are kept.
            if (reload)
            {
                // A null list reloads zero cells.
                m_ItemScroller.Reload(m_Categories?.Count ?? 0);
            }
        }

        /// <summary>
        /// Returns true when a reload is needed: either list is null, the counts differ, or a new
        /// id is missing from the old list. A change of order alone returns false.
        /// </summary>
        private bool CategoryCompare(List<ItemPickerCategory> categories)
        {
            if (m_Categories == null || categories == null) return true;
            if (categories.Count != m_Categories.Count) return true;
            for (int i = 0; i < categories.Count; i++)
            {
                if (m_Categories.Find(c => c.Id == categories[i].Id) == null)
                    return true;
            }

            return false;
        }

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            ItemPickerCategoryCell castedCell = (ItemPickerCategoryCell) cell;
            ItemPickerCategory category = m_Categories[index];
            // "male" is a substring of "female", so only "female" is tested. Any other value
            // selects male01.
            category.SetExtraData(User.CurrentConfig.Config.Gender.Contains("female")
                ? "female01"
                : "male01");
            cell.name = category.Id;
            castedCell.Initialise(category, OnCellPressed);
            // Without a lock check assigned, every category is shown locked.
            castedCell.SetLock(OnCategoryLockCheck == null || OnCategoryLockCheck(category));
            castedCell.SetOverlayImage(OnCategoryOverlayCheck?.Invoke(category));
        }

        public void OnScreenSizeChanged()
        {
            if (m_AdjustablePanel != null)
            {
                m_AdjustablePanel.sizeDelta = new UnityEngine.Vector2(ItemPickerResizeHelper.GetBreakPointSize(), m_AdjustablePanel.sizeDelta.y);
            }
        }
    }
}
