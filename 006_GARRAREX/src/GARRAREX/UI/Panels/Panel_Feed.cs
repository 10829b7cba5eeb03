using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using static FeedStructureData;

namespace GARRAREX.UI.Panels
{ 
    /// <summary>
    /// Drives the EnhancedScroller for the feed. Each structure type from the holder sets the cell
    /// prefab, spacing, offsets and scroll bar, and picks at most one sticky header. Data arrives
    /// through SetData, and more is requested as cells near the bottom are built.
    /// </summary>
    public class Panel_Feed : Panel, IEnhancedScrollerDelegate
    {
        [SerializeField] FeedStructureHolder m_Holder = default;      // Holds each structure configuration
        [SerializeField] List<DynamicStickyData> m_StickyData = null; // Number of each possible sticky item

        /// <summary>
        /// Scroll position stored per structure type when Initialise switches away from it, so a
        /// later return can restore it.
        /// </summary>
        private Dictionary<CellType, float> m_PreviousScrollPos = new Dictionary<CellType, float>();

        private RectTransform m_RectScroll; // Rect of the scroller to adjust offsets
        private EnhancedScroller m_Scroller; // Scroller reference 
        FeedNavigationPanel m_NavBar = default; // Reference to the navigation bar
        private RectTransform m_RectScrollBar;  // Rect of the scroller bar to adjust offsets
        private GameObject m_Blocker; // Stops interaction

        private FeedErrorPanel m_Info; // Error panel for when items cannot be shown
        private GameObject m_Empty; // The panel to tell that there are no items to show
        private GARRAREXTextMeshProUGUI m_TxtEmpty; // Text component of the empty panel

        private List<BaseFeedData> m_Data; // Array of feed element data
        private FeedStructureData m_StructureData; // The current sturcture being used

        private bool m_IsDoneProcessingRefresh = false; // Id if the update request is complete
        /// <summary>
        /// Set by Initialise when the previous structure names the new type as its reset target. It
        /// is used once by the next SetData with DateModifiedPos.None and then cleared.
        /// </summary>
        CellType m_ScrollTypeToResetTo = CellType.None;
        private System.Action<System.Action> m_RefreshBottomAction; // The event to call when reaching the bottom on the Feed
        private System.Collections.IEnumerator m_UpdateRoutine; // Coroutine for the bottom refresh update

        private RectTransform m_Panel; // The panel offset anchor
        public CellType CurrentCellType => m_StructureData?.Type ?? CellType.None;

        protected override void Awake()
        {
            base.Awake();
            
            m_Panel = transform.FindComponent<RectTransform>("Panel");

            m_Scroller = m_Panel.transform.FindComponent<EnhancedScroller>("EnhancedScrollView");
            m_RectScroll = m_Scroller.GetComponent<RectTransform>(); // Grab the rect to be adjusted

            m_NavBar = m_Panel.transform.FindComponent<FeedNavigationPanel>("Navigation");

            m_Info = m_Panel.transform.FindComponent<FeedErrorPanel>("Info");

            m_Empty = m_Scroller.transform.FindGameObject("Empty");
            m_TxtEmpty = m_Empty.transform.FindComponent<GARRAREXTextMeshProUGUI>("Txt");
            
            m_RectScrollBar = m_Panel.transform.FindComponent<RectTransform>("Scrollbar");

            m_Blocker = m_Panel.transform.FindGameObject("Blocker"); // Stops interaction
        }
        
        /// <summary>
        /// Initialise the navigation bar
        /// </summary>
        protected void Start()
        {
            // Initialise the nav bar
            m_NavBar.Initialise();
        }
        
        #region Tween
        /// <summary>
        /// Animation for bringing it onto the screen
        /// </summary>
        /// <param name="finishedCallback"></param>
        protected override void OnTweenShow(System.Action finishedCallback)
        {
            // Starts 40 units past the panel width so the slide begins fully off screen. For
            // example, a 1080 wide panel starts at 1120 and tweens to 0 over half a second.
            SetPanelOffset(m_Panel.rect.width + 40);
            
            // Allow interaction
            Interactable = true;
            
            m_Panel.DOAnchorPosX(0, 0.5f)
                .OnComplete(() =>
                {
                    finishedCallback();
                });
        }

        /// <summary>
        /// Hide panel, teleports offset to the right and hides it
        /// </summary>
        /// <param name="finishedCallback"></param>
        protected override void OnTweenHide(System.Action finishedCallback)
        {
            // Hiding skips the tween and jumps straight off screen before reporting done.
            SetPanelOffset(m_Panel.rect.width);
            finishedCallback.AttemptInvoke();
        }

        /// <summary>
        /// Set the X offset for the panel
        /// </summary>
        /// <param name="x"></param>
        private void SetPanelOffset(float x)
        {
            var anchor = m_Panel.anchoredPosition;
            anchor.x = x;
            m_Panel.anchoredPosition = anchor;
        }
        #endregion
        
        /// <summary>
        /// Public call to start the process of assembling the feed up again with the new data
        /// Type check is to see if they expect the same type
        /// </summary>
        public void SetData(CellType type, List<BaseFeedData> data, DateModifiedPos resetPos)
        {
            // Data for a different structure type is dropped with an error rather than drawn with
            // the wrong cell prefab.
            if (CurrentCellType == type)
            {
                SetData(data, resetPos);
                return;
            }
            
            LogService.LogError($"Trying to update {type} when the feed isnt in {type} mode it is in {CurrentCellType}");
        }

        /// <summary>
        /// Takes in the new data for the feed, if it is different it will build the view
        /// </summary>
        /// <param name="data"></param>
        private void SetData(List<BaseFeedData> data, DateModifiedPos resetPos)
        {
            // If there is original data, compare to see if need to rebuild
            if(m_Data != null && !IsDataDifferent(m_Data, data))
            {
                // same data do nothing
                return;
            }

            // Assign the new data to the feed while allowing any new modifications
            m_Data = data != null ? new List<BaseFeedData>(data) : new List<BaseFeedData>();
    
            if(m_Data != null)
            {
                // Only Bottom keeps the current position, since rows were appended below what the
                // user is looking at. Top and None reload without keeping it.
                ReloadScroller(resetPos == DateModifiedPos.Bottom); // Reload the scroller with the new data

                if (resetPos == DateModifiedPos.None)
                {
                    if (m_ScrollTypeToResetTo != CellType.None)
                    {
                        // Restores the position saved for that type in Initialise, then clears the
                        // flag so it applies only once.
                        if (m_PreviousScrollPos.TryGetValue(m_ScrollTypeToResetTo, out float savedPos))
                        {
                            m_Scroller.ScrollPosition = savedPos;
                        }
                        m_ScrollTypeToResetTo = CellType.None;
                    }
                }
            }

            if (m_Data == null || m_Data.Count == 0)
            {
                // Empty panel
                m_Empty.SetActive(true);

                // An empty list shows the current structure's localised empty message.
                m_TxtEmpty.text = Localisation.GetText(m_StructureData.EmptyLocaKey);

                ToggleScrollBar(false);
            }
            else
            {
                // Empty panel
                m_Empty.SetActive(false);

                ToggleScrollBar(true);
            }
        }

        /// <summary>
        /// Checks if the old data is different to the original data
        /// Individual lengths are the same so just need to compare each element to see if anything is different
        /// </summary>
        private static bool IsDataDifferent(List<BaseFeedData> original, List<BaseFeedData> next)
        {
            // The null cases are settled first so Count is only read on two real lists.
            if (original == null && next == null)
            {
                return false;
            }

            // if new data is valid but old one isnt, set to new
            if (original == null && next != null)
            {
                return true;
            }

            // if new data is null but the original isnt it means no posts anymore so set new
            if (original != null && next == null)
            {
                return true;
            }

            // if they are different lengths no needto invest time in comparing
            if (original.Count != next.Count || (original.Count == 0 && next.Count == 0))
            {
                return true;
            }

            // Lengths already match, so only ids are compared. Reordered lists such as [1,2,3] and
            // [3,1,2] count as the same, as does a changed item that keeps its id.
            for (int i = 0; i < original.Count; i++)
            {
                var element = next.Find(n => n.Id == original[i].Id);

                // no id match, refresh
                if (element == null)
                {
                    return true;
                }
            }

            // if past all the checks, same list
            return false;
        }

        /// <summary>
        /// Function called to start enabling prefabs and changing variables to allow a different feed configuration
        /// Required resetting of the scroll view to ensure no bugs such as the wrong cells being enabled
        /// Toggles the state of the scroll bar to prevent infinite scroll being enabled
        /// Any feed specific operations such as ensuring correct navigation button filled is done
        /// </summary>
        public void Initialise(CellType type, List<BaseFeedData> data, System.Action<System.Action> bottomRefresh = null)
        {
            // Kept so its scroll position can be saved and its objects hidden after the switch.
            FeedStructureData oldData = m_StructureData;

            m_StructureData = m_Holder.GetData(type); // Grab the new data from the holder

            UpdateNavBar(type);
            if (oldData != null)
            {
                if (!m_PreviousScrollPos.ContainsKey(oldData.Type))
                {
                    m_PreviousScrollPos.Add(oldData.Type, 0);
                }
                // Saved before SetData reloads the scroller with the new structure's data.
                m_PreviousScrollPos[oldData.Type] = m_Scroller.ScrollPosition;
                
                if (oldData.ResetScrollPosToType == m_StructureData.Type)
                {
                    m_ScrollTypeToResetTo = oldData.ResetScrollPosToType;
                }
            }
            // May be null, in which case GetCellView never requests more data.
            m_RefreshBottomAction = bottomRefresh;
            // Toggle the object holders for the structure
            if (oldData != m_StructureData)
            {
                oldData?.ToggleVisibleObjects(false);
                m_StructureData.ToggleVisibleObjects(true);
            }

            m_Scroller.SetSpacing(m_StructureData.CellSpacing); // Set the spacing between cells
            
            // Toggle the navigation bar
            m_NavBar.gameObject.SetActive(m_StructureData.NavBarEnabled);

            // Only the first sticky entry available for this type is shown, and every later one is
            // turned off. Its TopOffset adds to the structure's, so 100 plus 60 pushes the
            // scroller's top edge down by 160.
            bool stickySet = false;
            float topOffset = m_StructureData.TopOffset;

            // Iterate over the sticky data holders
            for (int i = 0; i < m_StickyData.Count; i++)
            {
                // if nothing is being shown so far
                if (!stickySet)
                {
                    // Check whether this data should be shown for this structure
                    if (m_StickyData[i].CheckAvailablilty(m_StructureData.Type))
                    {
                        // Apply offset from this object and the current objects state
                        topOffset += m_StickyData[i].TopOffset;

                        // Display this one
                        m_StickyData[i].ToggleObject(true);

                        // Stop Any other objects from showing
                        stickySet = true;
                    }
                    else
                    {
                        // Dont show this one as the current structure is not set to show it
                        m_StickyData[i].ToggleObject(false);
                    }

                    continue;
                }

                // A sticky has already been shown, make sure to turn it off
                m_StickyData[i].ToggleObject(false);
            }

            // Change the offsets of the rect
            m_RectScroll.offsetMin = new Vector2(m_StructureData.LeftOffset, m_StructureData.BottomOffset);
            // offsetMax is measured from the top-right corner, so right and top are negated to
            // inset inward.
            m_RectScroll.offsetMax = new Vector2(-m_StructureData.RightOffset, -topOffset);

            m_Info.SetOnScreenOffset(m_StructureData.BottomOffset);

            // Turn the scroll bar on and off pending the state and the requirement of the feed
            ToggleScrollBar(m_StructureData.HasScrollBar);

            // None reloads from the start but lets a saved per-type position be restored.
            SetData(data, DateModifiedPos.None); // Set the initial data for the feed
        }

        /// <summary>
        /// Changes the state of the navigation panel depending on the cell type for the feed
        /// </summary>
        /// <param name="type"></param>
        private void UpdateNavBar(CellType type)
        {
            // Other types leave the navigation bar in its current state.
            switch (type)
            {
                case CellType.NewsFeedPost:
                case CellType.NewsFeedComment:
                    m_NavBar.ChangeState(FeedNavigationPanel.State.Newsfeed);
                    break;

                case CellType.Event:
                    m_NavBar.ChangeState(FeedNavigationPanel.State.Events);
                    break;
            }
        }

        /// <summary>
        /// Changes the offsets of the scroll bar and toggles its visibility based on feed type
        /// </summary>
        /// <param name="state"></param>
        private void ToggleScrollBar(bool state)
        {
            if (state && m_StructureData.HasScrollBar)
            {
                // Show on
                m_RectScrollBar.GetChild(0).gameObject.SetActive(true);

                // The bar sits 5 units inside the structure's bottom and top offsets, so a bottom
                // offset of 100 gives 105.
                m_RectScrollBar.offsetMin = new Vector2(m_RectScrollBar.offsetMin.x, m_StructureData.BottomOffset + 5);
                m_RectScrollBar.offsetMax = new Vector2(m_RectScrollBar.offsetMax.x, -(m_StructureData.TopOffset + 5));

                return;
            }

            m_RectScrollBar.GetChild(0).gameObject.SetActive(false);
        }

        /// <summary>
        /// Reloads the scroller and triggers a update request if there is no data to trigger the initial request to fire
        /// </summary>
        /// <param name="keepPosition"></param>
        private void ReloadScroller(bool keepPosition)
        {
            // The delegate is set before every reload so the scroller always calls back into this
            // panel.
            m_Scroller.Delegate = this;
            m_Scroller.ReloadData(keepPosition);

            // An empty feed builds no cells to reach the threshold in GetCellView, so the first
            // request is fired here.
            if (m_Data.Count <= 0 && m_RefreshBottomAction != null)
            {
                TriggerUpdate();
            }
        }

        /// <summary>
        /// Interface for the scroller, returns the number of data active
        /// </summary>
        /// <param name="scroller"></param>
        /// <returns></returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return m_Data.Count;
        }

        /// <summary>
        /// Interface for the scroller, grabs the size of the cell from its prefab
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return m_Data[dataIndex].GetSize(m_StructureData.CellPrefab.gameObject);
        }

        /// <summary>
        /// Returns the cell view that the works out based on the structure, the actual setting of the prefabs data is in FeedStructureData
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Every row uses the structure's single prefab, taken from the scroller's recycled
            // views.
            EnhancedScrollerCellView cellView = scroller.GetCellView(m_StructureData.CellPrefab);
            FeedElement elementData = cellView.GetComponent<FeedElement>();
            
            // A data item the prefab cannot show is logged with its type and its cell hidden, so
            // one bad item does not stop the reload.
            try
            {
                elementData.Initialise(m_Data[dataIndex], dataIndex);
            }
            catch(System.Exception exception)
            {
                LogService.LogError(new System.Exception(exception.Message + " Data is : " + m_Data[dataIndex].GetType().Name + " when feed type is : " + CurrentCellType + " prefab is type : " + m_StructureData.CellPrefab.name));
                cellView.gameObject.SetActive(false);
            }
            
            // A RefreshOffset of -1 turns this off. Otherwise it fires for cells within
            // RefreshOffset of the end. With 20 items and an offset of 5, it fires from index 15.
            if (m_RefreshBottomAction != null && m_StructureData.RefreshOffset != -1 && dataIndex >= m_Data.Count - m_StructureData.RefreshOffset)
            {
                // Check whether we should update data by calling the update on refresh callback
                TriggerUpdate();
            }

            return cellView;
        }

        /// <summary>
        /// Call that allows update requests to be triggered, such as when scrolling near the bottom
        /// </summary>
        private void TriggerUpdate()
        {
            // Only one request runs at a time. Further threshold hits are ignored until the
            // completion callback clears the routine.
            if (m_UpdateRoutine == null)
            {
                m_UpdateRoutine = UpdateDataThresholdReached();
                StartCoroutine(m_UpdateRoutine);
            }
        }
        
        /// <summary>
        /// Trigger the appropriate update on refresh method, when the refresh is complete it will refresh the view, triggering a new update
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator UpdateDataThresholdReached()
        {
            // Submit the refresh request
            m_IsDoneProcessingRefresh = false;
            // The receiver must invoke the passed action when finished. Until it does, the
            // coroutine keeps waiting and no other request can start.
            m_RefreshBottomAction.AttemptInvoke(() =>
            {
                m_IsDoneProcessingRefresh = true;
                m_UpdateRoutine = null;
            });

            // Do nothing till the request is complete
            while (m_IsDoneProcessingRefresh == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Turns on and off the blocker
        /// </summary>
        /// <param name="state"></param>
        public void ToggleBlocker(bool state)
        {
            if (m_Blocker != null)
            {
                m_Blocker.SetActive(state);
            }
        }

        /// <summary>
        /// Pipeline script to start the process of showing the error message within the error panel
        /// </summary>
        /// <param name="message"></param>
        public void ShowInfo(string message)
        {
            m_Info.Show(message);
        }

        /// <summary>
        /// Where the new data changed relative to the old list. Only Bottom keeps the scroll
        /// position on reload.
        /// </summary>
        public enum DateModifiedPos
        {
            None,
            Top,
            Bottom
        }
    }
}
