/*
 * Serialized view for the item picker's marketplace screen. It holds no data of its own: each
 * button method forwards a click to a public Action that the owning code assigns, and the setter
 * methods let that code change the title, buy and info buttons, info text, rename field,
 * switch-area arrows, sort icon and filter badge. Start must run before rename edits are reported,
 * because it connects the filtered input field's state change to OnRenameEditFinished, which
 * passes the state and the current text to OnRenameEditFinishedEvent. Layout is recalculated on
 * every enable. The adjustable panel takes the break-point width and the item window takes the
 * rest of the screen width.
 */
using System;
using System.Collections.Generic;
using Valmetix;
using DG.Tweening;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UI.Overhaul.Panel.Shop;
using Ugc.Marketplace;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Overhaul.Panel.Marketplace
{
    /// <summary>
    /// Panel for the marketplace within the item picker
    /// </summary>
    public class Panel_Marketplace : GARRAREX.UI.Panels.Panel
    {
        #region Fields
#pragma warning disable
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GameObject m_BtnSearch;
        [SerializeField] private GameObject m_BtnBuy;
        [SerializeField] private GameObject m_BtnInfo;

        [SerializeField] private ItemPickerItemWindow m_ItemWindow;
        [SerializeField] private ItemPickerInfoText m_InfoText;

        [SerializeField] private RectTransform m_AdjustablePanel;
        [SerializeField] private RectTransform m_ItemWindowPanel;
        [SerializeField] private GameObject      m_PlayerCard;

        // New elements
        [SerializeField] private GARRAREX.UI.Components.GARRAREXCurrency m_Currency;

        #region Callback Events

        /// <summary>
        /// Click callbacks that the owner assigns. Each OnBtn* method below forwards through
        /// AttemptInvoke to exactly one of these.
        /// </summary>
        public Action OnBackPressed;
        public Action OnBuyPressed;
        public Action OnRecentItemsPressed;
        public Action OnSearchPressed;
        public Action OnInfoPressed;
        public Action OnSortPressed;
        public Action OnFilterPressed;
        /// <summary>
        /// Receives the availability state from the filtered input field together with the text it
        /// held when the state changed.
        /// </summary>
        public Action<GARRAREXFilteredInputField.eChangeAvailability, string> OnRenameEditFinishedEvent;

        #endregion

        // Avakin Switch
        [SerializeField] private GameObject m_SwitchAvakinArea;
        [SerializeField] private GARRAREX.UI.Components.LKWDTMPInputField m_InputFieldRename;
        [SerializeField] private GARRAREXFilteredInputField m_FilteredInputField;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtAvakinCount;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnLeft;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnRight;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnDelete;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnAdd;

        [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnRename;

        public Action OnRenamePressed;
        public Action OnDeletePressed;
        public Action OnLeftPressed;
        public Action OnRightPressed;
        public Action OnAddPressed;
        
        // New sorting and filter elements
        [SerializeField] private GameObject m_BtnSort;
        [SerializeField] private GameObject m_BtnFilter;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_SortIcon;
        [SerializeField] private GameObject m_FilterCountIcon;
        [SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_FilterCountText;
        // Icons
        public Sprite SortNewToOldIconPathSprite;
        public Sprite SortOldToNewIconPathSprite;
        public Sprite SortHighToLowIconPathSprite;
        public Sprite SortLowToHighIconPathSprite;
#pragma warning restore
        #endregion

        public ItemPickerInfoText InfoText => m_InfoText;

        public ItemPickerItemWindow ItemPanel => m_ItemWindow;

        /// <summary>
        /// Without this assignment, state changes from the filtered input field never reach
        /// OnRenameEditFinishedEvent. The two OverrideKey calls point slots 0 and 1 of the currency
        /// widget at the given keys.
        /// </summary>
        void Start()
        {
            m_FilteredInputField.OnStateChanged = OnRenameEditFinished;
            m_Currency.OverrideKey(0, "craft_coins");
            m_Currency.OverrideKey(1, "craft_coins_pending");
		}

        /// <summary>
        /// Re-running the layout on every enable keeps the widths in step with the screen, even if
        /// its size changed while the panel was hidden.
        /// </summary>
        protected void OnEnable()
        {
            OnScreenSizeChanged();
        }

        #region Callback Methods
        public void OnBtnBuy()
        {
            OnBuyPressed.AttemptInvoke();
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }

        public void OnBtnRecent()
        {
            OnRecentItemsPressed.AttemptInvoke();
        }

        public void OnBtnSearch()
        {
            OnSearchPressed.AttemptInvoke();
        }

        public void OnBtnInfo()
        {
            OnInfoPressed.AttemptInvoke();
        }

        public void OnBtnSort()
        {
            OnSortPressed.AttemptInvoke();
        }

        public void OnBtnFilter()
        {
            OnFilterPressed.AttemptInvoke();
        }
        #endregion

        public void SetTitle(String text)
        {
#pragma warning disable
            m_TxtTitle.text = text;
#pragma warning restore
        }

        #region State Handling

        /// <summary>
        /// This will toggle the buy button on or off as appropriate
        /// </summary>
        /// <param name="state"></param>
        public void ToggleBuyBtn(bool state)
        {
            // SetActive hides the whole button object rather than only blocking input, unlike
            // ToggleArrows, ToggleDelete and ToggleAdd.
            m_BtnBuy.SetActive(state);
        }

        /// <summary>
        /// Will toggle the details information button on or off as needed.
        /// </summary>
        /// <param name="state"></param>
        public void ToggleDetailsInfoBtn(bool state = true)
        {
            m_BtnInfo.SetActive(state);
        }

        /// <summary>
        /// Will update the bottom info text as well as the associated icon
        /// </summary>
        /// <param name="showIcon"></param>
        /// <param name="text"></param>
        public void UpdateInfo(bool showIcon, String text, List<bool> checkMarks)
        {
            // Icon, text and check marks are handed to the info text component in this order. The
            // checkMarks list is passed through unchanged.
            m_InfoText.ToggleInfoIcon(showIcon);
            m_InfoText.SetText(text);
            m_InfoText.UpdateCheckMarks(checkMarks);
        }

        public void ChangeTitleState(State_ItemPicker.TitleState state)
        {
        }

        #endregion

        #region Account for Avakin Switch

        public void OnScreenSizeChanged()
        {
            // Example: with a break point of 400 and a screen width of 1280, the adjustable panel
            // becomes 400 wide and the item window 1280 - 400 - 16 = 864. Heights are left as they
            // were.
            float breakPointX = ItemPickerResizeHelper.GetBreakPointSize();

            // Each panel is null-checked separately, so a prefab can omit either one and the other
            // is still resized.
            if (m_AdjustablePanel != null)
            {
                m_AdjustablePanel.sizeDelta = new Vector2(breakPointX, m_AdjustablePanel.sizeDelta.y);
            }

            if (m_ItemWindowPanel != null)
            {
                m_ItemWindowPanel.sizeDelta = new Vector2(ScreenEdges.Width(transform) - breakPointX - 16, m_ItemWindowPanel.sizeDelta.y);
            }
        }

        public void SetPlayerCardVisibility(bool state)
        {
            m_PlayerCard.SetActive(state);
        }

        public void OnBtnRename()
        {
            OnRenamePressed.AttemptInvoke();
        }

        public void OnBtnDelete()
        {
            OnDeletePressed.AttemptInvoke();
        }

        public void OnBtnLeft()
        {
            OnLeftPressed.AttemptInvoke();
        }

        public void OnBtnRight()
        {
            OnRightPressed.AttemptInvoke();
        }

        public void OnBtnAdd()
        {
            OnAddPressed.AttemptInvoke();
        }

        public void UpdateName(string name)
        {
            // The name is handed to the filtered input field's Initialise rather than written
            // straight into the text component.
            m_FilteredInputField.Initialise(name);
        }

        /// <summary>
        /// Will attempt to select the rename input field and if it already was could re-check it based on the parameters passed.
        /// </summary>
        /// <param name="select"></param>
        /// <param name="forceRecheck"></param>
        public void SelectInputField(bool select, bool forceRecheck = false)
        {
            // Passing false does nothing; it does not deselect a field that is already selected.
            if (select)
            {
                m_InputFieldRename.Select();
                if (forceRecheck)
                {
                    // forceRecheck re-runs the field's input check so its availability state is
                    // computed again for the current text, even though the text did not change.
                    m_FilteredInputField.OnInputChanged();
                }
            }
        }

        private void OnRenameEditFinished(GARRAREXFilteredInputField.eChangeAvailability state)
        {
            // InputText is read at the moment the state arrives, so the owner gets the state and
            // the text that produced it together.
            OnRenameEditFinishedEvent.AttemptInvoke(state, m_FilteredInputField.InputText);
        }

        public void UpdateAvakinCount(string value)
        {
            m_TxtAvakinCount.text = value;
        }

        public void ToggleArrows(bool left, bool right)
        {
            // The arrows stay visible and only their interactable flag changes, so a disabled
            // direction still shows.
            m_BtnLeft.interactable = left;
            m_BtnRight.interactable = right;
        }

        public void ToggleDelete(bool state)
        {
            m_BtnDelete.interactable = state;
        }

        public void ToggleAdd(bool state)
        {
            m_BtnAdd.interactable = state;
        }

        public void SwitchAvakinActive(bool state)
        {
            m_SwitchAvakinArea.SetActive(state);
        }
        #endregion

        #region Sort and Filter

        /// <summary>
        /// Only looks up the sprite. The caller applies it with SetSortIcon. Any sort type not
        /// listed falls back to the NewToOld sprite.
        /// </summary>
        public Sprite OnSortSprite(SortingData.SortType type)
        {
            switch (type)
            {
                case SortingData.SortType.HighToLow:
                    return SortHighToLowIconPathSprite;
                case SortingData.SortType.LowToHigh:
                    return SortLowToHighIconPathSprite;
                case SortingData.SortType.NewToOld:
                    return SortNewToOldIconPathSprite;
                case SortingData.SortType.OldToNew:
                    return SortOldToNewIconPathSprite;
                default:
                    return SortNewToOldIconPathSprite;
            }
        }

        public void SetSortIcon(Sprite icon)
        {
            m_SortIcon.sprite = icon;
        }

        public void SetFilterCount(int count)
        {
            // The badge shows only for counts above zero, and a zero or negative count hides it.
            // The text is still written, so a count of 0 sets "0" behind a hidden badge.
            m_FilterCountIcon.SetActive(count > 0);
            m_FilterCountText.text = count.ToString();
        }

        public void ToggleSortFilter(bool state = true)
        {
            // Sort and filter are always shown or hidden together.
            m_BtnSort.SetActive(state);
            m_BtnFilter.SetActive(state);
        }

        #endregion
    }
}
