/*
 * Filter panel whose scroller cells are sent to the owner by cell kind. Initialise must be called
 * before the scroller fills cells, because it points the scroller's CellHandling at OnCellHandled.
 * That method reads each cell's cellIdentifier and forwards the cell and its index to one of four
 * Actions. The owner sets the count badge and whether Apply and Reset can be used. SetHeaderText
 * resizes the header to fit its localised title. Apply, reset and back clicks are forwarded to
 * public Actions.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace UI.Overhaul.Panel.Marketplace
{
    public class Panel_MarketplaceFilters : GARRAREX.UI.Panels.Panel
    {
        // Influences on the size of the header depending on the text within
        private const float MinHeaderWidth = 448f;
        /// <summary>
        /// Space added after the title text when sizing the header. MinHeaderWidth is the header's
        /// lower bound.
        /// </summary>
        private const float HeaderWidthPadding = 64f;

        #region fields -- view --
#pragma warning disable
        public GARRAREXEnhancedScroller FiltersScroller;

        [SerializeField] private GARRAREXTextMeshProUGUI TxtHeader;
        [SerializeField] private RectTransform RTTxtHeader;
        [SerializeField] private RectTransform RTHeader;

        [SerializeField] private GARRAREXButton m_BtnReset;
        [SerializeField] private GARRAREXButton m_BtnApply;

        [SerializeField] private GameObject m_ObjFiltersCount;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFiltersCount;
#pragma warning restore

        #region fields -- Callback Events --

        public Action OnApplyPressed;
        public Action OnResetPressed;
        public Action OnBackPressed;
        /// <summary>
        /// Per-kind fill callbacks. Each receives the cell already cast to its type, together with
        /// the scroller index.
        /// </summary>
        public Action<FilterParentCell, int> OnParentCellHandling;
        public Action<FilterToggleCell, int> OnToggleCellHandling;
        public Action<FilterCell, int> OnContentCellHandling;
        public Action<ABFilterCell, int> OnABCellHandling;

        #endregion


        #endregion

        #region fields -- Animation --

        private static readonly Vector3 s_Rotation = new Vector3(0, 0, -360);
        private Tween m_RotateTween;

        #endregion

        #region Panel Settings

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        public override bool IsUnique => false;

        #endregion

        #region Overriden Methods

        public void Initialise()
        {
            // Until this runs, the scroller has no handler here and the cell callbacks are never
            // raised.
            FiltersScroller.CellHandling = OnCellHandled;
        }

        // Dictates the logic of what should happen to a filter with a certain cell.
        private void OnCellHandled(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
        {
            // Identifiers not listed fall to default and are ignored. The `as` casts yield null if
            // a cell's type does not match its identifier, and that null is passed on.
            switch (cell.cellIdentifier)
            {
                default:
                    break;
                case "FilterParent":
                    HandleParentCell(cell as FilterParentCell, index);
                    break;
                case "Filter":
                    HandleContentCell(cell as FilterCell, index);
                    break;
                case "FilterToggle":
                    HandleToggleCell(cell as FilterToggleCell, index);
                    break;
                case "AB":
                    HandleABCell(cell as ABFilterCell, index);
                    break;
            }
        }

        private void HandleParentCell(FilterParentCell cell, int index)
        {
            OnParentCellHandling.AttemptInvoke(cell, index);
        }

        private void HandleToggleCell(FilterToggleCell cell, int index)
        {
            OnToggleCellHandling.AttemptInvoke(cell, index);
        }

        private void HandleContentCell(FilterCell cell, int index)
        {
            OnContentCellHandling.AttemptInvoke(cell, index);
        }

        private void HandleABCell(ABFilterCell cell, int index)
        {
            OnABCellHandling.AttemptInvoke(cell, index);
        }

        #endregion

        #region Methods -- UI field -- mutator methods
        
        public void SetFiltersCount(int count, bool changeMade)
        {
            // The badge is hidden for a count of zero or less. Apply can be pressed only when
            // changeMade is true, regardless of the count.
            m_ObjFiltersCount.SetActive(count > 0);
            m_TxtFiltersCount.text = count.ToString();
            m_BtnApply.SetInteractable(changeMade);
        }

        public void EnableResetButton(bool active)
        {
            m_BtnReset.SetInteractable(active);
        }
        
        public void SetHeaderText(string text)
        {
            // The localised title with "<VALUE>" replaced by the given text.
            string displayText = GARRAREX.LocalisationKeys.ShopFiltersTitle.LocaliseWithReplacement("<VALUE>", text);
            TxtHeader.text = displayText;
            float width = TxtHeader.GetPreferredWidth(RTTxtHeader.rect.size, displayText);
            Vector2 temp = RTTxtHeader.sizeDelta;
            // The text box width is set to the text's preferred width plus 16.
            temp.x = width + 16;
            RTTxtHeader.sizeDelta = temp;
            
            // Example: a text box at x = 40 that is 300 wide gives 40 + 300 + 64 = 404, which is
            // raised to the 448 minimum. A box 420 wide gives 524.
            width = Mathf.Max(RTTxtHeader.anchoredPosition.x + RTTxtHeader.rect.width + HeaderWidthPadding, MinHeaderWidth);
            Vector2 hTemp = RTHeader.sizeDelta;
            // The header's sizeDelta is written only when the computed width differs from the
            // current one.
            if (width != hTemp.x)
            {
                hTemp.x = width;
                RTHeader.sizeDelta = hTemp;
            }
        }

        #endregion
        
        #region Methods -- UI fields -- event listener methods --

#region Button OnClick

        public void OnApplyClick()
        {
            OnApplyPressed.AttemptInvoke();
        }

        public void OnResetClick()
        {
            OnResetPressed.AttemptInvoke();
        }

        public void OnBackClick()
        {
            OnBackPressed.AttemptInvoke();
        }
#endregion
        
        #endregion
    }
}
