/*
 * Shows the market feed as a scroll list whose rows hold one to three feed entries each.
 * PopuplateScroller keeps the entry list, uses CalculatePrefabList to split it into rows, and
 * inserts one scroll item per row that records the data index of the row's first entry. The
 * CellHandling callback set in Awake reads m_PrefabTypes and m_Data to lay out and fill each
 * visible cell, so it depends on PopuplateScroller having run. Cells set up before the show tween
 * ends subscribe their image loading to m_OnTweenShowFinishedEvent. That event fires once at the
 * end of OnTweenShow, and from then on cells load their images straight away.
 */
using DG.Tweening;
using Brivator;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_MarketFeedV2 : Panel, iMarketFeedPanel
    {
        //BUTTONS

        [SerializeField]
        private GameObject m_BackBtn;

        [SerializeField]
        private GameObject m_ContinueBtn;

        [SerializeField]
        private Transform m_TweenTransform;

        //DATA

        private List<FeedItem> m_Data;

        //SCROLLER

        [SerializeField]
        private GARRAREXScrollListController m_Scroller;
        /// <summary>
        /// Created in Awake around m_Scroller. It receives one item per row from PopuplateScroller.
        /// </summary>
        private GARRAREXScrollData<ScrollerV2FeedItem> m_SccrollData;
        /// <summary>
        /// Entry count for each row, indexed the same way as the scroller's rows. The counts add up
        /// to the number of entries.
        /// </summary>
        private List<int> m_PrefabTypes;
        /// <summary>
        /// Stays true until the show tween completes. While it is true, cells defer loading their
        /// images.
        /// </summary>
        private bool m_DelayImageLoading = true;

        //SPINNER

        [SerializeField]
        private Transform m_loadingSpinner;
        /// <summary>
        /// Collects the TriggerLoadImage of every cell set up while loading was deferred.
        /// </summary>
        private Action m_OnTweenShowFinishedEvent;

        #region EVENTS

        public Action FeedImageLoadEventHandler { get; set; }
        public Action OnBackPressed { get; set; }
        public Action<FeedItem, int, FeedItem.eImageSize, bool> OnEntrySelected { get; set; }

        #endregion

        #region UNITY METHODS

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        protected override void Awake()
        {
            base.Awake();

            //init the scroll data for later use
            m_SccrollData = new GARRAREXScrollData<ScrollerV2FeedItem>(m_Scroller);

            //set up the cell handling now we don't need to do it later
            m_Scroller.CellHandling = (GARRAREXHandlerCell currentCell) =>
            {
                // Cells of any other view type are left as they are.
                MarketFeedScrollerCellViewV2 feedCell = currentCell.m_Cell as MarketFeedScrollerCellViewV2;

                if (feedCell != null)
                {
                    //calculate the cell's prefab layout and adjust
                    int cellCount = m_PrefabTypes[currentCell.ParentViewHandler.CellIndex];
                    feedCell.SetupLayout(cellCount);

                    //assign the cell tab event
                    feedCell.m_OnCellPressedEvent = OnEntrySelected;
                    int cellIndex = feedCell.DataIndex;

                    //initialise every individual element within the cell
                    for (int i = 0; i < cellCount; ++i)
                    {
                        FeedItem currentEntry = m_Data[cellIndex + i];
                        feedCell.SetupIndividual(currentEntry, i, cellIndex, m_DelayImageLoading);
                        feedCell.FeedImageLoadEventHandler = FeedImageLoadEventHandler;
                    }

                    // Removing before adding stops a reused cell from being subscribed twice, so
                    // each deferred cell loads its images only once.
                    if (m_DelayImageLoading)
                    {
                        //remove is safe, even if nothing is there
                        m_OnTweenShowFinishedEvent -= feedCell.TriggerLoadImage;
                        m_OnTweenShowFinishedEvent += feedCell.TriggerLoadImage;
                    }
                }
            };

            //refresh the canvases so we don't get layout errors
            RefreshCanvases();
        }

        /// <summary>
        /// The top bar entry is removed only while the UI manager still exists. Auto display is
        /// switched off every time the panel is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (Services.Ref.UIManager.Exists)
            {
                Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.MarketFeed);
            }

            FeedManager.AutoDisplay = false;
        }

        #endregion

        #region HANDLERS

        protected override void OnTweenShow(Action finishedCallback)
        {
            // From() makes the tween start one screen height up and move to the current position.
            // On completion the deferred flag is cleared before the pending loads fire. The event
            // is then nulled, so those cells are not triggered again.
            m_TweenTransform.DOLocalMoveY(Services.UIManager.ScreenSize.y, 0.3f, true).From().SetEase(Ease.Linear).OnComplete(() =>
            {
                finishedCallback.AttemptInvoke();

                //the feed will have started loading photos before anim finished
                m_DelayImageLoading = false;

                //once its hopefully loaded up, we trigger the other images
                m_OnTweenShowFinishedEvent.AttemptInvoke();
                m_OnTweenShowFinishedEvent = null;
            });
        }

        protected override void OnTweenHide(Action finishedCallback)
        {
            // Slides the tween transform up one screen height over 0.3 seconds, then reports that
            // it has finished.
            m_TweenTransform.DOLocalMoveY(Services.UIManager.ScreenSize.y, 0.3f, true).SetEase(Ease.Linear).OnComplete(() =>
            {
                finishedCallback.AttemptInvoke();
            });
        }

        /// <summary>
        /// Each scroll item stores the index of its row's first entry. For example, row counts [1,
        /// 2, 3] give items at 0, 1 and 3. The spinner is hidden once the items are inserted.
        /// </summary>
        public void PopuplateScroller(List<FeedItem> list)
        {
            m_Data = list;

            List<ScrollerV2FeedItem> newItems = new List<ScrollerV2FeedItem>();

            //if we have the memory, we can let the slider calculate its own prefab widths.
            m_PrefabTypes = CalculatePrefabList(list);

            int dataIndex = 0;

            //add our prefabs by increasing feed item index. +1 if large, +2 if medium, +3 if small.
            for (int i = 0; i < m_PrefabTypes.Count; ++i)
            {
                newItems.Add(new ScrollerV2FeedItem(dataIndex));
                dataIndex += m_PrefabTypes[i];
            }

            m_SccrollData.InsertItems(0, newItems, true);

            if (m_loadingSpinner != null)
            {
                m_loadingSpinner.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A null or empty list gives no rows. When the feed uses 256-sized images or the device's
        /// CPU memory is at or below the high-range threshold, every entry gets its own row.
        /// </summary>
        private List<int> CalculatePrefabList(List<FeedItem> data)
        {
            List<int> prefabList = new List<int>();

            if (data != null && data.Count > 0)
            {
                List<FeedItem> tempList = new List<FeedItem>(data);

                if (Services.FeedManager.ImageSize == FeedManager.eImageSize.SIZE_256 || DeviceIdentifier.Info.CpuMemory <= DeviceIdentifier.Info.MemoryHighRange)
                {
                    // PERFORMANCE LOW calculate every item as a large on on its own row
                    for (int i = 0; i < data.Count; ++i)
                    {
                        prefabList.Add(1);
                    }
                }
                else
                {
                    // Rows are filled greedily. Three or fewer remaining entries all go into the
                    // last row. Otherwise the first remaining entry's size picks the row: Large 1,
                    // Medium 2, Small 3, and any other value 1. For example, [Small, Large,
                    // Medium, Small, Small] gives [3, 2].
                    while (tempList.Count > 0)
                    {
                        int prefabSize = 1;
                        if (tempList.Count <= 3)
                        {
                            prefabSize = tempList.Count;
                        }
                        else
                        {
                            switch (tempList[0].ImageSize)
                            {
                                //let's try not to bundle the large entries
                                case FeedItem.eImageSize.Large: prefabSize = 1; break;

                                case FeedItem.eImageSize.Medium: prefabSize = 2; break;

                                case FeedItem.eImageSize.Small: prefabSize = 3; break;
                            }
                        }

                        prefabList.Add(prefabSize);

                        //clear the items
                        for (int i = 0; i < prefabSize; ++i)
                        {
                            tempList.RemoveAt(0);
                        }
                    }
                }
            }

            return prefabList;
        }

        public void SetContinueButtonActive(bool state)
        {
            m_ContinueBtn.SetActive(state);
        }

        public void SetBackButtonActive(bool state)
        {
            m_BackBtn.SetActive(state);
        }

        public void OnBackClick()
        {
            OnBackPressed.AttemptInvoke();
        }

        #endregion

        #region INTERFACE

        public void HandleUINavigation(UINavigationAction action)
        {
        }

        #endregion
    }
}
