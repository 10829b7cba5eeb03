/*
 * Shows the shop's sort menu. Initialise builds one SortingCell per sort type of the SortingData.
 * SetCurrentSort ticks the matching cell and writes its name in the header. A pressed cell sends
 * its type through OnClose, then the panel slides out and pops itself. While enabled it locks
 * notifications and, from the next frame on, sends the back button to OnBtnClose. OnClose fires at
 * most once per opening, because Close clears it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace UI.Overhaul.Panel.Shop
{
    /// <summary>
    /// Lists the sort options of a SortingData, ticks the current one, and reports the one pressed
    /// through OnClose before closing. It slides in from below, from the start position when one is set.
    /// </summary>
    public class Panel_Sorting : GARRAREX.UI.Panels.Panel
    {
        /// <summary>
        /// {0} takes the SortType's enum name, so each sort type needs a localisation key of this
        /// form.
        /// </summary>
        private const string LocaKey = "Shop_Sort_{0}";

        [SerializeField]
        private SortingCell m_Prefab;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSortingCurrent;

        [SerializeField]
        private RectTransform m_PanelParent;
        [SerializeField]
        private Transform m_ListParent;

        private readonly List<SortingCell> m_Cells = new List<SortingCell>();

        public Action<SortingData.SortType> OnClose;

        private SortingData m_Data;
        private SortingData.SortType m_CurrentType;
        /// <summary>
        /// Anchored position of the shown list. SetStartPositionAndBottomLeft replaces it, and both
        /// tweens measure their 500-unit slide from it.
        /// </summary>
        private Vector2 m_ShownPosition = new Vector2(830f, 0f);

        public override ePanelLocation PanelLocation => ePanelLocation.Menu;

        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

        private void OnEnable()
        {
            // The back delegate is registered one frame after enabling, while the notification
            // lock applies at once.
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

        /// <summary>Where the list shows (its anchored position); it slides in from 500 units below.</summary>
        public void SetStartPositionAndBottomLeft(Vector2 position)
        {
            m_ShownPosition = position;
            // With anchors and pivot at the bottom-left, position is the offset from the parent's
            // bottom-left corner to the list's own bottom-left corner.
            m_PanelParent.anchorMin = Vector2.zero;
            m_PanelParent.anchorMax = Vector2.zero;
            m_PanelParent.pivot = Vector2.zero;
            m_PanelParent.anchoredPosition = position;
        }

        public void Initialise(SortingData data)
        {
            m_Data = data;
            GenerateCells();
        }

        public void SetCurrentSort(SortingData.SortType type)
        {
            m_CurrentType = type;
            m_TxtSortingCurrent.text = GetSortName(type);
            foreach (SortingCell cell in m_Cells)
            {
                cell.SetSelected(cell.SortType == type);
            }
        }

        private void GenerateCells()
        {
            // Cells from an earlier Initialise are destroyed, so calling it again does not double
            // the list.
            foreach (SortingCell cell in m_Cells)
            {
                Destroy(cell.gameObject);
            }
            m_Cells.Clear();

            foreach (SortingData.SortType type in m_Data.SortTypes)
            {
                SortingCell instance = Instantiate(m_Prefab, m_ListParent);

                // OnSortSprite is optional; without it the cell gets a null sprite.
                instance.Initialise(type, m_Data.OnSortSprite?.Invoke(type));
                instance.SetText(GetSortName(type));
                // Ticks from m_CurrentType, so a SetCurrentSort made before Initialise carries
                // over; one made after updates these cells in its own loop.
                instance.SetSelected(type == m_CurrentType);
                instance.OnPressed = OnCellPressed;

                instance.gameObject.SetActive(true);

                m_Cells.Add(instance);
            }
        }

        private static string GetSortName(SortingData.SortType type)
        {
            return Brivator.Localisation.GetText(ZString.Format(LocaKey, type));
        }

        protected override void OnTweenShow(Action finishedCallback)
        {
            // Example: a shown position of (830, 0) starts the list at (830, -500) and raises it
            // to y 0 over 0.25 s.
            m_PanelParent.anchoredPosition = new Vector2(m_ShownPosition.x, m_ShownPosition.y - 500f);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
            m_PanelParent.DOAnchorPosY(m_ShownPosition.y, 0.25f)
            .OnComplete(() => { finishedCallback.Invoke(); });
        }

        private void OnAnimateHide(Action finishedCallback)
        {
            // Hiding first snaps to the shown position, so the slide down starts from there even
            // if the show tween had not finished.
            m_PanelParent.anchoredPosition = m_ShownPosition;
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1.0f, 1.0f);
            m_PanelParent.DOAnchorPosY(m_ShownPosition.y - 500f, 0.25f)
            .OnComplete(() => { finishedCallback.Invoke(); });
        }

        /// <summary>Ticks the pressed option, reports it, then closes.</summary>
        private void OnCellPressed(SortingData.SortType sortType)
        {
            SetCurrentSort(sortType);

            // The report comes before Close clears OnClose, so only the pressed type is reported.
            OnClose.AttemptInvoke(m_CurrentType);

            Close();
        }

        public void OnBtnClose()
        {
            Close();
        }

        private void Close()
        {
            // Cleared first, so closing with the back button reports no choice.
            OnClose = null;

            OnAnimateHide(() =>
            {
                // The panel leaves the UI stack only once the hide tween completes.
                UIManager.Pop(this, true);
            });
        }
    }
}
