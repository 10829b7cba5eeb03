/*
 * Shows a full-screen list of coin-earning entries in an EnhancedScroller, plus an info popup and
 * a timed fanfare overlay. Setup stores the entries and calls UpdateScroller, which makes this
 * panel the scroller's delegate and reloads it. GetCellView then fills each recycled cell with its
 * entry, the shared loading-tween phase and the entry-pressed callback. On the first animated
 * load, the created cells are collected and staggered, and scroller input stays off until the last
 * cell's callback runs. Button handlers only forward to public Action fields, so the owner decides
 * what each press does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_EarnCoins : Panel, IEnhancedScrollerDelegate
    {
        #region Fields

        [SerializeField] private EnhancedScroller m_Scroller;
        [SerializeField] private EarnCoinsCellView m_EntryView; // Pre-fab

        [SerializeField] private GARRAREXTextMeshProUGUI m_Title;

        [SerializeField] private CanvasGroup m_ScrollerCanvasGroup;

        [Header("Popup Info Components")]
        [SerializeField] private GARRAREXButton m_BtnInfo;
        [SerializeField] private Transform m_Popup;
        [SerializeField] private GARRAREXTextMeshProUGUI m_PopupMainText;

        [Header("Fanfare Components")]
        [SerializeField] private GameObject m_PopupFanfare;
        [SerializeField] private GARRAREXTextMeshProUGUI m_PopupFanfareTxt;

        // Data...
        private const int SCROLLER_PADDING_HORIZONTAL = 32;
        private const int SCROLLER_PADDING_VERTICAL = 32;
        private const int SCROLLER_SPACING = 32;
        private List<EarnCoinsCellData> m_Data;
        
        private List<EarnCoinsCellView> m_ViewsToBeAnimated;
        /// <summary>
        /// Starts true so the first load that creates cells animates them; OnLastAnimationComplete
        /// clears it, and later reloads skip the stagger. If a reload creates no cells, the flag
        /// stays true and scroller raycasts stay off.
        /// </summary>
        private bool m_AnimatingCells = true;
        private const float LOADING_TWEEN_DURATION = 2f;
        
        // Callbacks
        public Action<EarnCoinsCellData> OnEntryPressedEvent;
        public Action OnBackPressedEvent;
        public Action OnInfoPressedEvent;
        public Action OnPopupButtonPressedEvent;

        // Getters...
        public bool PopupShowing => m_PopupShowing;

        public bool AnimatingCells => m_AnimatingCells;
        
        public override ePanelLocation PanelLocation => ePanelLocation.All;
        
        public override bool IsFullScreen => true;

        // Setters & getters...
        public float LoadingTweenProgress
        {
            get => m_LoadingTweenProgress;
            // Wraps the phase into the range 0 to 2 seconds, e.g. 1.9 + 0.2 = 2.1 becomes 0.1, so
            // every cell set up at the same moment gets the same phase.
            private set => m_LoadingTweenProgress = value % LOADING_TWEEN_DURATION;
        }

        private float m_LoadingTweenProgress;

        private bool m_PopupShowing;
        private Coroutine m_AdvertFanFareAnimation;

        #endregion
        
        
        #region MonoBehaviour Methods
        
        ///<summary>
        /// Setup Scroller Padding and Spacing via code
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // RectOffset takes left, right, top, bottom, giving 32 on every side.
            m_Scroller.padding = new RectOffset(SCROLLER_PADDING_HORIZONTAL, SCROLLER_PADDING_HORIZONTAL,
                SCROLLER_PADDING_VERTICAL, SCROLLER_PADDING_VERTICAL);

            m_Scroller.spacing = SCROLLER_SPACING;
        }

        private void Update()
        {
            LoadingTweenProgress += Time.deltaTime;
        }

        #endregion

        
        #region Public Methods

        public void SetLocalisation()
        {
            var restrictEntry = EarnCoinsConfig.GetRestrictEntry();
            // A null entry, or one without Panel, falls back to the localisation keys below.
            if (restrictEntry?.Panel != null)
            {
                m_Title.text = restrictEntry.Panel.GetTitle;
                m_PopupMainText.text = restrictEntry.Panel.GetWarning;
                m_PopupFanfareTxt.text = restrictEntry.Panel.GetFanFare;
            }
            else
            {
                m_Title.text = Brivator.Localisation.GetText("FyberCoinsOptionsTitle");
                m_PopupMainText.text = Brivator.Localisation.GetText("TapJoyWarningDesc");
                m_PopupFanfareTxt.text = Brivator.Localisation.GetText("AdvertFanFareText");
            }
        }

        public void SetBtnInfo(bool enabled)
        {
            m_BtnInfo.gameObject.SetActive(enabled);
        }

        /// <summary>
        /// Hiding the popup always re-shows the info button, even if SetBtnInfo(false) hid it
        /// earlier.
        /// </summary>
        public void TogglePopup(bool show)
        {
            if (show)
            {
                m_Scroller.gameObject.SetActive(false);
                m_BtnInfo.gameObject.SetActive(false);

                m_Popup.gameObject.SetActive(true);
                // From() makes the popup grow from 0.6 scale back to its current scale over 0.3
                // seconds.
                m_Popup.DOScale(0.6f, 0.3f).From();

                m_PopupShowing = true;
            }
            else
            {
                m_Popup.gameObject.SetActive(false);
                m_Scroller.gameObject.SetActive(true);
                m_BtnInfo.gameObject.SetActive(true);

                m_PopupShowing = false;
            }
        }

        public void SetScrollerRaycastBlocking(bool on)
        {
            m_ScrollerCanvasGroup.blocksRaycasts = on;
        }

        #region UI Callbacks

        ///<summary>
        /// The Back Button Callback
        /// </summary>
        public void OnBtnBackPressed()
            => OnBackPressedEvent.AttemptInvoke();

        public void OnBtnInfoPressed()
            => OnInfoPressedEvent.AttemptInvoke();

        public void OnPopupButtonPressed()
            => OnPopupButtonPressedEvent.AttemptInvoke();

        #endregion

        ///<summary>
        /// Sets the EarnCoinsCellData in ahead of generating the scroll view
        /// </summary>
        public void Setup(List<EarnCoinsCellData> data)
        {
            m_Data = data;
            UpdateScroller();
        }

        public void ShowPopupFanfare()
        {
            // The fanfare only shows when its object carries a CanvasGroup; otherwise nothing
            // happens.
            var fadeChild = m_PopupFanfare.GetComponent<CanvasGroup>();
            if (fadeChild != null)
            {
                m_PopupFanfare.SetActive(true);
                m_AdvertFanFareAnimation = StartCoroutine(AnimateFanFare(fadeChild));
            }
        }

        public void OnBtnPopupFanfarePressed()
        {
            m_PopupFanfare.SetActive(false);
            StopCoroutine(m_AdvertFanFareAnimation);
            m_AdvertFanFareAnimation = null;
        }
    
        #endregion

        
        #region Private Methods 
        
        /// <summary>
        /// Timeline: hidden for 0.5s, fades in until 1.0s, stays fully visible until 5.0s, fades
        /// out until 5.5s, then is deactivated.
        /// </summary>
        private IEnumerator AnimateFanFare(CanvasGroup canvasGroup)
        {
            canvasGroup.alpha = 0;
            canvasGroup.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.5f);
        
            DOTween.To(()=> canvasGroup.alpha, x=> canvasGroup.alpha = x, 1, 0.5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(4.5f);
            DOTween.To(()=> canvasGroup.alpha, x=> canvasGroup.alpha = x, 0, 0.5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(0.5f);

            canvasGroup.gameObject.SetActive(false);
        }

        // IEnhancedScrollerDelegate Callbacks..
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Grab a Scroller Cell from the Scroller
            var cell = scroller.GetCellView(m_EntryView) as EarnCoinsCellView;

            // Always update the entry data
            if (m_Data != null)
            {
                // Cells are recycled, so Setup runs each time one is handed out. The dataIndex
                // picks the entry from m_Data.
                cell.Setup(m_Data[dataIndex], LoadingTweenProgress, OnEntryPressedEvent);
                if (m_AnimatingCells)
                {
                    // Only cells created while the flag is set are queued; UpdateScroller triggers
                    // them after ReloadData returns.
                    m_ViewsToBeAnimated.Add(cell);
                }
            }

            return cell;
        }

        /// <summary>
        /// Every cell is a fixed 500 units, whatever its data.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) => 500;

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Before Setup, m_Data is null, so the scroller shows zero cells.
            return m_Data?.Count ?? 0;
        }

        public void UpdateScroller()
        {
            if (m_AnimatingCells)
            {
                SetScrollerRaycastBlocking(false);
                // The list is rebuilt before ReloadData because GetCellView appends to it during
                // the reload.
                m_ViewsToBeAnimated = new List<EarnCoinsCellView>();
            }

            // Pass over the scroller data ahead of the reload...
            m_Scroller.Delegate = this;
            m_Scroller.ReloadData();

            // Returns early when animation is finished or no cells were queued.
            if (!m_AnimatingCells || m_ViewsToBeAnimated == null || m_ViewsToBeAnimated.Count <= 0) return;

            for (var i = 0; i < m_ViewsToBeAnimated.Count; i++)
            {
                var listItem = m_ViewsToBeAnimated[i];
                Action onAnimationCompleteCallback = null;
                if (i == m_ViewsToBeAnimated.Count - 1)
                {
                    onAnimationCompleteCallback = OnLastAnimationComplete;
                }
                // The first argument counts down, so three cells get 3, 2, 1. Only the last one,
                // which gets 1, receives the completion callback.
                listItem.TriggerAnimation(m_ViewsToBeAnimated.Count-i, onAnimationCompleteCallback);
            }
        }
        
        private void OnLastAnimationComplete()
        {
            // Clearing the flag and restoring raycasts lets the list take input once the last cell
            // finishes animating.
            m_AnimatingCells = false;
            SetScrollerRaycastBlocking(true); 
        }
        #endregion
    }
}
