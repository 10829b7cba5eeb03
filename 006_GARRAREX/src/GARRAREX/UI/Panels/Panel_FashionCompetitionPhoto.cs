/*
 * Photo screen for a contest entry. A horizontal scroller lists shop items, marking the equipped
 * one and tinting unowned ones, while photo, back, purchase and expression dial buttons raise
 * actions for the owner. ReloadItems must run first, as it sets the item list and cell callback
 * that CellHandling, JumpToIndex and RefreshCells depend on. Cell views are collected as the
 * scroller fills them, so later selection changes can restyle them in place. How many cells fit in
 * half the scroll area is measured a frame after reloads and jumps, and it decides which items
 * JumpToIndex can jump to directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.UI.Fashion;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    internal class Panel_FashionCompetitionPhoto : Panel
    {
        /// <summary>
        /// Background tint for cells whose item the user does not own; owned items use white.
        /// </summary>
        private static Color Unowned = new Color(0.8039f, 0.8509f, 0.8745f);

        [SerializeField] GARRAREXEnhancedScroller m_Scroller;
        [SerializeField] RectTransform m_ScrollArea;
        [SerializeField] PurchaseButton m_BtnPurchase;
        [SerializeField] DialButton m_BtnExpression;
        
        /// <summary>
        /// Every cell view CellHandling has filled, each listed once; RefreshCells walks this list.
        /// </summary>
        List<ItemPickerItemCell> m_ItemCells = new List<ItemPickerItemCell>();
        List<ShopItem> m_Items;
        ShopItem m_Selected;
        /// <summary>
        /// Cells that fit in half the scroll width, set by UpdateScreenValues; zero until first
        /// measured.
        /// </summary>
        int m_CellsThatFit;
        
        public System.Action<ItemPickerItemCell> OnItemSelected;
        public System.Action OnBackPressed, OnPhotoPressed, OnPurchasePressed, OnExpressionDialPressed;
        
        public void ReloadItems(List<ShopItem> items, ShopItem selected)
        {
            m_Items = items;
            m_Selected = selected;
            // The callback is assigned before Reload, so cells created by the reload are filled by
            // CellHandling.
            m_Scroller.CellHandling = CellHandling;
            m_Scroller.Reload(m_Items.Count);
            
            HorizontalLayoutGroup layoutGroup = m_Scroller.ScrollRect.content.GetComponent<HorizontalLayoutGroup>();

            if (layoutGroup != null)
            {
                // Cells keep their own height and sit vertically centred in the content row.
                layoutGroup.childForceExpandHeight = false;
                layoutGroup.childAlignment = TextAnchor.MiddleCenter;
            }
            
            StartCoroutine(DelayedScrollUpdate());
        }

        /// <summary>
        /// Waits one frame before measuring the scroll area and another before calling
        /// OnScrollerChanged.
        /// </summary>
        private IEnumerator DelayedScrollUpdate()
        {
            yield return null;
            UpdateScreenValues();
            yield return null;
            OnScrollerChanged();
        }

        /// <summary>
        /// Restyles only the views already collected in m_ItemCells.
        /// </summary>
        public void RefreshCells(ShopItem selected)
        {
            m_Selected = selected;
            for (int i = 0; i < m_ItemCells.Count; i++)
            {
                m_ItemCells[i].ToggleEquipped(m_ItemCells[i].Data == m_Selected);
                m_ItemCells[i].UpdateOwnedStatus();
                // Uses the same ownership test and tint as CellHandling, so refreshed cells match
                // freshly filled ones.
                m_ItemCells[i].SetBackgroundColour(Services.User.IsItemOwned(m_ItemCells[i].Data, false) ? Color.white : Unowned);
            }
        }

        public void JumpToIndex(int index, bool instant = false)
        {
            // Only items far enough from both ends are jumped to directly; with 20 items and
            // m_CellsThatFit at 2, indexes 3 to 16 take this branch.
            if ((index > m_CellsThatFit) && (index < m_Items.Count - 1 - m_CellsThatFit))
            {
                if (instant)
                {
                    m_Scroller.JumpToData(index);
                }
                else
                {
                    // Tweens over 0.3 seconds with easeInOutQuad, while the instant path jumps
                    // without a tween.
                    m_Scroller.JumpToData(index, 0.5f, 0.5f, EnhancedScroller.TweenType.easeInOutQuad, 0.3f, false);
                }
            }
            else
            {
                // Items near an end snap to that end instead; in the example above, indexes 0 to 2
                // go to 0, and 17 to 19 go to the last item, 19.
                index = index > m_CellsThatFit ? m_Items.Count - 1 : 0;
                
                if (instant)
                {
                    m_Scroller.JumpToData(index);
                }
                else
                {
                    m_Scroller.JumpToData(index, 1f, 1f, EnhancedScroller.TweenType.easeInOutQuad, 0.3f, false);
                }
            }
        
            // Re-measures the fit after the jump.
            StartCoroutine(DelayedScrollUpdate());
        }

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            ShopItem item = m_Items[index];
            
            // The scroller's cell prefab must be an ItemPickerItemCell, or this cast throws.
            ItemPickerItemCell cellReal = (ItemPickerItemCell) cell;
            
            // The view is named after its data index, e.g. "7".
            cell.name = index.ToString();
            
            cellReal.Initialise(item, ItemPickerData.PriceDisplay.Shop, OnItemSelected);
            
            cellReal.SetLock(false, ItemPickerState.None);

            cellReal.ToggleEquipped(item == m_Selected);
            
            cellReal.SetBackgroundColour(Services.User.IsItemOwned(item, false) ? Color.white : Unowned);

            if (cellReal.LayoutElement != null)
            {
                // Every item cell gets a fixed preferred height of 280.
                cellReal.LayoutElement.preferredHeight = 280;
            }
            
            // Recycled views pass through here many times; the check keeps each view in the list
            // once.
            if (!m_ItemCells.Contains(cellReal))
            {
                m_ItemCells.Add(cellReal);
            }
        }

        public void UpdateScreenValues()
        {
            // The 10 is added to each cell's size; e.g. a 1000 wide area with cell size 190 gives
            // 500 / 200 = 2.5, truncated to 2.
            m_CellsThatFit = (int) ((m_ScrollArea.rect.width / 2f) / (m_Scroller.CellSize + 10));
        }
        
        public void TogglePurchasing(ShopItem item)
        {
            // Ownership here is tested with true as the second argument, unlike the false used for
            // cell tints; the button is initialised either way but shown only for items not owned.
            if (!Services.User.IsItemOwned(item, true))
            {
                m_BtnPurchase.Initialise(item, true);
                m_BtnPurchase.gameObject.SetActive(true);
            }
            else
            {
                m_BtnPurchase.Initialise(item, true);
                m_BtnPurchase.gameObject.SetActive(false);
            }
        }
        
        public void InitialiseExpressionDialButton(int amount, int index)
        {
            // An amount of 0 or 1 hides the dial; anything higher shows it and sets it to amount
            // and index.
            if (amount <= 1)
            {
                m_BtnExpression.gameObject.SetActive(false);
            }
            else
            {
                m_BtnExpression.gameObject.SetActive(true);
                m_BtnExpression.Initialise(amount, index);
            }
        }
    	
        public void UpdateExpressionDialButton(int index)
        {
            // Skipped while the dial is hidden, e.g. after InitialiseExpressionDialButton received
            // an amount of 1.
            if (m_BtnExpression.gameObject.activeInHierarchy)
            {
                m_BtnExpression.UpdateIndex(index);
            }
        }

        public void OnBtnPhoto()
        {
            // Passes 1 and a random value from 0.95 to 1.05 with the shutter sound, so repeated
            // shots differ slightly.
            Services.SFXManager.PlaySound(SFXManager.eButtonType.FashionCameraShutter
                                        , 1, UnityEngine.Random.Range(0.95f, 1.05f));

            OnPhotoPressed.AttemptInvoke();
        }

        public void OnBtnBack() 
        { 
            OnBackPressed.AttemptInvoke();
        }

        public void OnBtnPurchase()
        {
            OnPurchasePressed.AttemptInvoke();
        }

        public void OnBtnExpressionDial()
        {
            OnExpressionDialPressed.AttemptInvoke();
        }

        public void OnScrollerChanged()
        {
        }
    }
}
