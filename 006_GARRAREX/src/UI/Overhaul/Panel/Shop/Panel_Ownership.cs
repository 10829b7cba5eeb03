/*
 * Shows a menu panel with one selectable cell per ownership filter, marks the current filter, and
 * reports the player's choice through the OnClose callback. A caller sets OnClose, then calls
 * SetCurrentOwnership, which stores the current filter, writes its label and builds the cells.
 * Pressing a cell moves the selection, invokes OnClose with the chosen state and closes the panel.
 * The back delegate and OnBtnClose close the panel without invoking it. Closing clears the
 * callback, slides the panel down, then pops it from the UI manager.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace UI.Overhaul.Panel.Shop
{
    public class Panel_Ownership : GARRAREX.UI.Panels.Panel
    {
        [SerializeField]
        private OwnershipCell m_Prefab;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSortingCurrent;

        [SerializeField]
        private RectTransform m_PanelParent;
        [SerializeField]
        private Transform m_ListParent;

        /// <summary>
        /// Holds the cells built by GenerateCells so that OnCellPressed can update each one's
        /// selection mark.
        /// </summary>
        private readonly List<OwnershipCell> m_Cells = new List<OwnershipCell>();

        public Action<BaseItemPickerData.OwnedState> OnClose;

        private BaseItemPickerData.OwnedState currentType;

        public override ePanelLocation PanelLocation => ePanelLocation.Menu;

        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

        private void OnEnable()
        {
            // The back delegate is registered one frame later through ExecuteNextFrame, but the
            // notification lock is taken at once; OnDisable undoes both.
            this.ExecuteNextFrame(WaitOneFrameForBack);
            UIManager.NotificationManager.Lock(gameObject);
        }

        private void WaitOneFrameForBack()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnClose, false);
        }

        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            UIManager.NotificationManager.Unlock(gameObject);
        }

        public void SetCurrentOwnership(BaseItemPickerData.OwnedState type, bool isWishListEnabled = true)
        {
            currentType = type;

            m_TxtSortingCurrent.text = GetOwnershipName(currentType);
            // GenerateCells appends to m_Cells and the list parent and never clears earlier cells,
            // so each call adds another full set.
            GenerateCells(isWishListEnabled);
        }

        private void GenerateCells(bool isWishListEnabled)
        {
            // Builds one cell per enum value, in ascending value order; WishList is the only value
            // that can be skipped, and only when isWishListEnabled is false.
            foreach (BaseItemPickerData.OwnedState type in Enum.GetValues(typeof(BaseItemPickerData.OwnedState)))
            {
                if( type == BaseItemPickerData.OwnedState.WishList && !isWishListEnabled)
                {
                    continue;
                }

                OwnershipCell instance = Instantiate(m_Prefab, m_ListParent);

                instance.Initialise(type);
                instance.SetText(GetOwnershipName(type));
                instance.SetSelected(type == currentType);
                instance.OnPressed = OnCellPressed;

                // The instance is activated only after its state, text, selection and press
                // callback are set.
                instance.gameObject.SetActive(true);

                m_Cells.Add(instance);
            }
        }

        private static string GetOwnershipName(BaseItemPickerData.OwnedState type)
        {
            switch (type)
            {
                case BaseItemPickerData.OwnedState.Unowned:
                    return LocalisationKeys.ShopOwnershipUnowned.Localise();
                case BaseItemPickerData.OwnedState.Owned:
                    return LocalisationKeys.ShopOwnershipOwned.Localise();
                case BaseItemPickerData.OwnedState.WishList:
                    // The wishlist label is looked up directly by its text key rather than through
                    // LocalisationKeys.
                    return Brivator.Localisation.GetText("Shop_Ownership_Wishlist");
                // Every value without its own case falls back to the all-ownership text.
                default:
                    return LocalisationKeys.ShopOwnershipAll.Localise();
            }
        }

        protected override void OnTweenShow(Action finishedCallback)
        {
            // Slides in from x 830, y -500 up to y 0 over 0.25 s; finishedCallback runs only when
            // the tween completes.
            m_PanelParent.anchoredPosition = new Vector2(830f, -500f);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
            m_PanelParent.DOAnchorPosY(0f, 0.25f)
            .OnComplete(() => { finishedCallback.Invoke(); });
        }

        private void OnAnimateHide(Action finishedCallback)
        {
            // Reverses OnTweenShow: it snaps to y 0, slides down to y -500 over 0.25 s, then calls
            // back. Both directions play the same WhooshIn sound.
            m_PanelParent.anchoredPosition = new Vector2(830f, 0f);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
            m_PanelParent.DOAnchorPosY(-500f, 0.25f)
            .OnComplete(() => { finishedCallback.Invoke(); });
        }


        private void OnCellPressed(BaseItemPickerData.OwnedState sortType)
        {
            foreach (OwnershipCell cell in m_Cells)
            {
                // Only the cell whose state matches the pressed one stays marked as selected.
                cell.SetSelected(cell.OwnedState == sortType);
            }

            currentType = sortType;

            // Runs before Close, which nulls OnClose, so the listener hears this choice once.
            OnClose.AttemptInvoke(currentType);

            Close();
        }

        public void OnBtnClose()
        {
            Close();
        }

        private void Close()
        {
            // Clearing the callback first means a close through the back delegate or OnBtnClose
            // never reports a selection.
            OnClose = null;

            OnAnimateHide(() =>
            {
                // The panel is popped only after the slide-out tween finishes.
                UIManager.Pop(this, true);
            });
        }
    }
}
