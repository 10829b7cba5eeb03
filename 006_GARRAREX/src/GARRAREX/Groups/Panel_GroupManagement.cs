namespace GARRAREX.Groups
{
    using System.Collections.Generic;

    using GARRAREX.UI;
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Panels;
    using GARRAREX.Utils.Extensions;

    using Cysharp.Threading.Tasks;

    using EnhancedUI.EnhancedScroller;

    using UnityEngine;

    public class Panel_GroupManagement : Panel
    {
        #region Variables

        /// <summary>
        /// At 6 or more rows the scroller gets 40 units of right padding so the scrollbar sits
        /// clear of the cells; below 6 it gets none.
        /// </summary>
        private const int ScrollBarVisibleCount = 6;
        private const int ScrollBarOffsetWith = 40;
        private const int ScrollBarOffsetWithout = 0;

        [Header("Top"), SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtCount;

        [Header("Scroller"), SerializeField]
        private GARRAREXEnhancedScroller m_Scroller;
        [SerializeField]
        private EmptyScrollerState m_ScrollerEmpty;

        [Header("Left Bar"), SerializeField]
        private GroupOptionList m_OptionList;

        [Header("Invite Button"), SerializeField]
        private GARRAREXButton m_BtnInvite;

        public System.Action OnBackAction;
        public System.Action OnInviteAction;
        public System.Action OnLeaveAction;

        #endregion Variables

        #region Properties

        public GroupOptionList OptionList => m_OptionList;
        
        public System.Action<EnhancedScrollerCellView, int> OnCellCreated;

        public EmptyScrollerState EmptyScroller => m_ScrollerEmpty;

        public RectTransform BtnInviteRectT => m_BtnInvite.GetComponent<RectTransform>();

        #endregion Properties

        #region Methods

        /// <summary>
        /// Call this before the first Reload. It routes the scroller's cell callback through
        /// CellHandling, which invokes OnCellCreated directly, so OnCellCreated must be assigned
        /// first.
        /// </summary>
        public void Initialise(bool isAdmin)
        {
            m_Scroller.CellHandling = CellHandling;
            SetInviteButton(isAdmin);
        }

        public void SetInviteButton(bool isAdmin)
        {
            m_BtnInvite.gameObject.SetActive(isAdmin);
        }

        public void SetTopBarDetails(string id, string title, string count)
        {
            OptionList.SetHighlight(id);
            m_TxtTitle.text = title;
            m_TxtCount.text = count;
        }

        /// <summary>
        /// Check the amount of cells to decide if we need to move the scrollbar out of the way or force a refresh
        /// </summary>
        /// <param name="data">The list of generated data to check against</param>
        /// <param name="instant">Force the reload, this can cause weird Unity ordering issues</param>
        /// <param name="keepPosition">Keep the position of the cells in the widget</param>
        public async UniTaskVoid Reload(List<iEnhancedScrollerCellInformation> data, bool instant, bool keepPosition)
        {
            // The cell information is replaced before padding and reload, so both use the new
            // count.
            m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            // Padding is set before the optional frame delay, so the reloaded cells lay out with
            // it.
            HandleScrollBar(data.Count);

            //Check if the instant flag is enabled, this forces the scroller to reload in the same frames at the cell were generated causing Unity to throw a bunch of layout errors
            if (!instant)
            {
                await UniTask.DelayFrame(2);
            }

            // Returning UniTaskVoid means callers cannot await this; when instant is false the
            // reload lands two frames after the call.
            if (keepPosition)
            {
                m_Scroller.ReloadKeepPosition(data.Count);
            }
            else
            {
                m_Scroller.Reload(data.Count);   
            }
        }

        public async UniTask ScrollerJumpToData(int index)
        {
            // Waits two frames, the same delay as a non-instant Reload.
            await UniTask.DelayFrame(2);
            m_Scroller.JumpToData(index);
        }

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            OnCellCreated(cell, index);
        }

        /// <summary>
        /// If there are 6 or more in the scroll view then add padding so the scrollbar doesn't cover the widgets.
        /// </summary>
        /// <param name="count">Ammount in scroll view</param>
        private void HandleScrollBar(int count)
        {
            m_Scroller.EnhancedScrollerComponent.padding.right = count >= ScrollBarVisibleCount ? ScrollBarOffsetWith : ScrollBarOffsetWithout;
        }

        #endregion Methods

        #region Event Methods

        public void OnBackPressed()
        {
            OnBackAction?.AttemptInvoke();
        }

        public void OnInvitePanelPressed()
        {
            OnInviteAction?.AttemptInvoke();
        }

        public void OnLeavePressed()
        {
            OnLeaveAction?.AttemptInvoke();
        }

        #endregion Event Methods
    }
}
