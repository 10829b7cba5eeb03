/*
 * Presents a scrollable list of users to pick from, with a title, counts, an optional search box
 * and an Add button that starts disabled. The scroller builds the cell views and hands them to
 * OnCellCreated, so the owner fills each cell from its own data. Reload supplies that data and
 * triggers the scroller refresh. Button presses and finished search input are passed on to the
 * owner's actions.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class Panel_GroupUserSelect : Panel
    {
        private const float PanelAnimateIn = 0.25f;

        private const float PanelAnimateOut = 0.25f;

        private const int ScrollBarVisibleCount = 5;

        private const int ScrollBarOffsetWith = 40;

        private const int ScrollBarOffsetWithout = 10;

        private const int SearchBarCount = 20;

        [Header("Title")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtDescription;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtUserCount;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSelectionCount;

        [Header("Buttons")]
        [SerializeField]
        private GARRAREXButton m_BtnAdd;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtBtnAdd;

        [Header("Scroller")]
        [SerializeField]
        private GameObject m_SearchBox;

        [SerializeField]
        private GARRAREXEnhancedScroller m_Scroller;

        [SerializeField]
        private EmptyScrollerState m_EmptyState;

        [Header("Animation")]
        [SerializeField]
        private Transform AnimateTransform;

        [SerializeField]
        private CanvasGroup AnimateCanvas;

        public Action<EnhancedScrollerCellView, int> OnCellCreated;

        public Action OnAddAction;

        public Action OnCancelAction;

        public Action<string> OnFilterInputEnded;

        /// <summary>
        /// Count from the last Reload, used only to choose the scroller padding.
        /// </summary>
        private int m_UserCount;

        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Blur;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.AnimateTransform.DOKill();
            this.AnimateCanvas.DOKill();
            DOTween.Kill(this);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            if (showAnimation)
            {
              this.AnimateTransform.localScale = Vector3.zero;
              this.AnimateTransform.DOScale(Vector3.one, PanelAnimateIn).SetEase(Ease.OutBack);
              this.AnimateCanvas.alpha = 0.0f;
              this.AnimateCanvas.DOFade(1f, PanelAnimateIn);
            }
        }

        public void Initialise(State_GroupUserSelect.SetupData data)
        {
            this.m_TxtTitle.text = data.Title;
            this.m_TxtDescription.text = data.Description;
            this.m_TxtBtnAdd.text = data.AddButton;
            this.m_EmptyState.SetText(data.EmptyTitle, data.EmptySubtitle);
            this.m_Scroller.CellHandling = CellHandling;
            // Add starts disabled; only SetAddButtonInteractive turns it on.
            this.SetAddButtonInteractive(false);
        }

        public void SetAddButtonInteractive(bool interactive) => this.m_BtnAdd.interactable = interactive;

        /// <summary>
        /// Picks the friends or the members text key and replaces its &lt;COUNT&gt; token with
        /// count.
        /// </summary>
        public void SetUserCount(int count, bool friends) => this.m_TxtUserCount.text = friends ? LocalisationKeys.ChatFriendsCount.LocaliseWithReplacement("<COUNT>", count.ToString()) : LocalisationKeys.ChatMemberCount.LocaliseWithReplacement("<COUNT>", count.ToString());

        /// <summary>
        /// Formats as count/max, so 3 of 10 gives "3/10".
        /// </summary>
        public void SetSelectedCount(int count, int maxCount) => this.m_TxtSelectionCount.text = Cysharp.Text.ZString.Format("{0}/{1}", count, maxCount);

        /// <summary>
        /// The search box appears only above 20 users: 20 hides it and 21 shows it.
        /// </summary>
        public void ShowSearchBar(int count) => this.m_SearchBox.SetActive(count > SearchBarCount);

        public async UniTaskVoid Reload(List<iEnhancedScrollerCellInformation> data, bool instant, bool keepPosition)
        {
            // The cell information and the padding are updated before any delay, so the scroller
            // reload that follows uses the new count; unless instant is set, the reload waits two
            // Update frames.
            this.m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            this.m_UserCount = data.Count;
            this.HandleScrollBar();
            if (!instant)
              await UniTask.DelayFrame(2, PlayerLoopTiming.Update);
            if (keepPosition)
              this.m_Scroller.ReloadKeepPosition(data.Count);
            else
              this.m_Scroller.Reload(data.Count);
        }

        /// <summary>
        /// Right padding is 10 with fewer than 5 users and 40 from 5 up, so 4 users give 10 and 5
        /// users give 40.
        /// </summary>
        private void HandleScrollBar() => this.m_Scroller.EnhancedScrollerComponent.padding.right = this.m_UserCount < ScrollBarVisibleCount ? ScrollBarOffsetWithout : ScrollBarOffsetWith;

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            // Cells other than GroupUserSelectionCell are ignored. OnCellCreated is called with
            // Invoke rather than AttemptInvoke, so it must be assigned before the scroller creates
            // cells.
            if (!(cell is GroupUserSelectionCell))
              return;
            this.OnCellCreated.Invoke(cell, index);
        }

        public void OnCancelPressed() => this.OnCancelAction.AttemptInvoke();

        public void OnAddPressed() => this.OnAddAction.AttemptInvoke();

        public void OnInputSearchEndEdit(string searchName) => this.OnFilterInputEnded.AttemptInvoke(searchName);
    }
}
