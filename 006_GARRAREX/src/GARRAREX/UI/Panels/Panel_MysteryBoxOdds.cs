/*
 * Shows a scrolling list of mystery-box items and reports close presses. Initialise wires the
 * close button and the scroller's cell callback, and each cell is handed to OnItemCellHandling
 * with its index.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_MysteryBoxOdds : Panel
    {
        [SerializeField] private CloseButtonController CloseButtonController;

        [SerializeField] private GARRAREXEnhancedScroller ItemScroller;

        [SerializeField] private AssetLoadingSpinner AssetLoadingSpinner;

        public Action OnCloseAction;
        public Action<MysteryBoxItemCell, int> OnItemCellHandling;

        public AssetLoadingSpinner LoadingSpinner
        {
            get { return AssetLoadingSpinner; }
        }

        public void Initialise()
        {
            CloseButtonController.OnClosePressed = OnClosePressed;
            ItemScroller.CellHandling = CellHandling;
        }

        /// <summary>
        /// The data is added to the grid scroll data first, then the scroller reloads with that
        /// many cells.
        /// </summary>
        public void ReloadScroller(List<iEnhancedScrollerCellInformation> data)
        {
            ItemScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(data);
            ItemScroller.Reload(data.Count, 0);
        }

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            // The cast throws if the scroller produces a cell of any other type.
            OnItemCellHandling.AttemptInvoke((MysteryBoxItemCell)cell, index);
        }

        #region OnButtonClick

        private void OnClosePressed()
        {
            OnCloseAction.AttemptInvoke();
        }

        #endregion
    }
}
