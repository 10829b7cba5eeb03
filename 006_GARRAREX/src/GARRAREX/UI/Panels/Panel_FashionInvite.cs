/*
 * Lets the player pick friends to invite to a contest from a scrolling list, keeping the picks in
 * m_SelectedData. Initialise copies at most LimitCount friends into m_Data, restores earlier picks
 * by ID, sizes the scroller and reloads it. The scroller then calls CellHandling for each cell it
 * shows, which binds the friend and marks whether that friend is picked. Tapping a cell or the
 * select-all button changes m_SelectedData and refreshes the tick-all label and the invite button.
 * The invite button hands the selection to m_OnInviteAction, while back, info and skip only fire
 * their actions.
 */
namespace GARRAREX.UI.Panels
{
    using System;
    using System.Collections.Generic;
    using Components;
    using EnhancedUI.EnhancedScroller;
    using Fashion;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils.Extensions;

    public class Panel_FashionInvite : Panel
    {
        #region - Variables

        #region Singleton Variables
        #endregion

        #region Actions
        // Declare any relevant Actions
        public Action m_OnBackAction;
        public Action m_OnInfoAction;
        public Action m_OnSkipAction;
        public Action<List<Brivator.Friend>> m_OnInviteAction;
        #endregion

        #region Private Variables
        [SerializeField] GARRAREXEnhancedScroller m_Scroller;
        [SerializeField] Button m_BtnInvite;
        [SerializeField] Button m_BtnSelectAll;
        [SerializeField] GARRAREXTextMeshProUGUI m_TextTickAll;
        [SerializeField] Image m_ContestImg;
        [SerializeField] GARRAREXTextMeshProUGUI m_ContestTitle;
        [SerializeField] Sprite[] m_IconContentList;

        private List<Brivator.Friend> m_Data;
        /// <summary>
        /// Holds the same Friend objects as m_Data, so Contains and Remove match them by reference.
        /// </summary>
        List<Brivator.Friend> m_SelectedData = new List<Brivator.Friend>();

        /// <summary>
        /// Only the first 50 entries of the friends list are offered.
        /// </summary>
        const int LimitCount = 50;
        /// <summary>
        /// Width of one cell, used by AdjustScrollerPadding to centre short lists.
        /// </summary>
        const float CellSize = 650;
        #endregion
        #endregion

        #region - Methods

        #region Unity Functions
        protected override void Awake()
        {
            base.Awake();
            // Hooked up in Awake so it is in place before Initialise reloads the scroller.
            m_Scroller.CellHandling = CellHandling;
        }
        #endregion

        #region Public Functions
        public void Initialise(Contests.Contest contest, string[] selectedList)
        {
            m_ContestTitle.text = contest.Title;
            // Contest levels start at 1, so level 1 picks the first icon and level 3 the third.
            m_ContestImg.sprite = m_IconContentList[(int)contest.ContestLevel - 1];
            if (Brivator.FriendsManager.FriendsCount > LimitCount)
            {
                m_Data = new List<Brivator.Friend>(LimitCount);
                for (int i = 0; i < LimitCount; i++)
                {
                    m_Data.Add(Brivator.FriendsManager.FriendsList[i]);
                }
            }
            else
            {
                m_Data = new List<Brivator.Friend>(Brivator.FriendsManager.FriendsList);
            }
            if (selectedList != null && selectedList.Length > 0)
            {
                Brivator.Friend friend = null;
                for (int i = 0; i < selectedList.Length; i++)
                {
                    // IDs that are not among the offered friends, such as friends past the first
                    // 50, are dropped.
                    friend = m_Data.Find(x => x.SouqaID == selectedList[i]);
                    if (friend != null)
                    {
                        m_SelectedData.Add(friend);
                    }
                }
            }
            AdjustScrollerPadding();
            m_Scroller.Reload(m_Data.Count);
            SetTickAllText();
        }

        /// <summary>
        /// Centres lists of up to six friends and turns scrolling off for them. Longer lists return
        /// early, keeping normal scrolling and leaving the select-all button in its current state.
        /// </summary>
        void AdjustScrollerPadding()
        {
            if (m_Data.Count > 6)
            {
                return;
            }
            EnhancedScroller enhancedScroller = m_Scroller.transform.GetComponentInChildren<EnhancedScroller>();
            if (enhancedScroller != null)
            {
                ScrollRect rect = enhancedScroller.GetComponent<ScrollRect>();
                if (rect != null)
                {
                    rect.enabled = false;
                }
                RectTransform rectTransform = enhancedScroller.GetComponent<RectTransform>();
                if (rectTransform != null)
                {
                    // Up to three friends take one cell width, and four to six take two. For
                    // example, with a scroller 2000 wide, a spacing of 20 and two friends, (2000 -
                    // 670) / 2 gives a left padding of 665; with five friends, (2000 - 1320) / 2
                    // gives 340.
                    float cellSize = (m_Data.Count <= 3 ? CellSize : (CellSize * 2)) + enhancedScroller.spacing;
                    enhancedScroller.padding.left = (int)((rectTransform.rect.width - cellSize) / 2);
                }
            }
            // On this path, select-all appears only for four to six friends.
            m_BtnSelectAll.gameObject.SetActive(m_Data.Count > 3);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// The label switches to untick once every friend is picked, which includes the case of
        /// zero friends and zero picks. The invite button needs at least one pick.
        /// </summary>
        void SetTickAllText()
        {
            m_TextTickAll.text = m_SelectedData.Count == m_Data.Count ? Brivator.Localisation.GetText("Fashion_UnTick") : Brivator.Localisation.GetText("Fashion_TickAll");
            m_BtnInvite.interactable = m_SelectedData.Count > 0;
        }
        /// <summary>
        /// Called for each cell as it comes into view, so recycled cells take their tick state from
        /// m_SelectedData. This also catches up cells that were off screen when select-all was
        /// pressed.
        /// </summary>
        private void CellHandling(EnhancedScrollerCellView element, int index)
        {
            if (element != null)
            {
                Button_FashionInvite button = element.GetComponent<Button_FashionInvite>();
                if (button != null)
                {
                    button.Setup(m_Data[index], OnSelectedAction);
                    button.gameObject.SetActive(true);
                    button.ToggleSelected(m_SelectedData.Contains(m_Data[index]));
                }
            }
        }

        /// <summary>
        /// Tapping toggles the friend in or out of the selection and updates that cell to match.
        /// </summary>
        void OnSelectedAction(Button_FashionInvite button, Brivator.Friend friend)
        {
            if(!m_SelectedData.Contains(friend))
            {
                m_SelectedData.Add(friend);
                button.ToggleSelected(true);
            }
            else
            {
                m_SelectedData.Remove(friend);
                button.ToggleSelected(false);
            }
            SetTickAllText();
        }
        #endregion

        #region ButtonFunctions

        /// <summary>
        /// Works as a toggle: when every friend is picked it clears them all, otherwise it picks
        /// every friend.
        /// </summary>
        public void OnSelectAllClicked()
        {
            bool select = false;
            if(m_SelectedData.Count == m_Data.Count)
            {
                m_SelectedData.Clear();
            }
            else
            {
                select = true;
                m_SelectedData.Clear();
                for (int i = 0; i < m_Data.Count; i++)
                {
                    m_SelectedData.Add(m_Data[i]);
                }
            }
            
            // update active buttons
            Button_FashionInvite[] buttons = m_Scroller.GetComponentsInChildren<Button_FashionInvite>(false);
            // Only active cells are found here. Cells scrolled out of view pick up the new state
            // in CellHandling.
            if (buttons != null)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].ToggleSelected(select);
                }
            }
            
            SetTickAllText();
        }

        public void OnBackClicked()
        {
            m_OnBackAction.AttemptInvoke();
        }

        public void OnInfoClicked()
        {
            m_OnInfoAction.AttemptInvoke();
        }

        public void OnSkipClicked()
        {
            m_OnSkipAction.AttemptInvoke();
        }

        public void OnInviteClicked()
        {
            m_OnInviteAction.AttemptInvoke(m_SelectedData);

        }
        #endregion
        #endregion
    }
}
