/*
 * Shows feed items in a looping horizontal scroller where each cell holds one to three items, and
 * raises selection and back events to its owner. PopuplateScroller groups the items into per-cell
 * counts, and CellHandling turns a cell index back into item offsets using those counts. Image
 * loading for cells bound during the show tween is deferred until that tween finishes. Disabling
 * the panel removes its top-bar entry and switches off the feed manager's auto display.
 */
using static GARRAREX.Services;
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    
    public class Panel_MarketFeed : Panel, iMarketFeedPanel
    {
        [SerializeField] private GameObject m_BackBtn;
        [SerializeField] private GameObject m_ContinueBtn;

        [SerializeField] private Transform m_TweenTransform;

        [SerializeField] private GARRAREXEnhancedScroller m_Scroller = default;
        
        private List<FeedItem> m_Data;
        private List<int> m_PrefabTypes;
        /// <summary>
        /// True until the show tween completes. Cells bound before then queue their image load on
        /// m_OnTweenShowFinishedEvent instead of loading at once.
        /// </summary>
        private bool m_DelayImageLoading = true;
        private Action m_OnTweenShowFinishedEvent;

        public Action OnBackPressed { get; set; }
        public Action<FeedItem, int, FeedItem.eImageSize, bool> OnEntrySelected { get; set; }
        public Action FeedImageLoadEventHandler { get; set; }
        
        public override ePanelLocation PanelLocation => ePanelLocation.All;

        private void OnDisable()
        {
	        if(Services.Ref.UIManager.Exists)
	        {
		        Services.UIManager.TopBarManager.RemoveFromQueue(TopBarManager.Type.MarketFeed);
	        }
	        FeedManager.AutoDisplay = false;
        }

        protected override void OnTweenShow(System.Action finishedCallback)
        {
            // From() makes the panel slide in from one screen height above down to its placed
            // position in 0.3 seconds. The hide tween below reverses this.
            m_TweenTransform.DOLocalMoveY(Services.UIManager.ScreenSize.y, 0.3f, true).From().SetEase(Ease.Linear).OnComplete(
                delegate
                {
                    finishedCallback.AttemptInvoke();
                    m_DelayImageLoading = false;
                    // Deferred cell loads fire once, and the list is then cleared so later shows
                    // don't repeat them. Cells bound after this point load directly because the
                    // delay flag is now false.
                    m_OnTweenShowFinishedEvent.AttemptInvoke();
                    m_OnTweenShowFinishedEvent = null;
                });
        }

        protected override void OnTweenHide(System.Action finishedCallback)
        {
            m_TweenTransform.DOLocalMoveY(Services.UIManager.ScreenSize.y, 0.3f, true).SetEase(Ease.Linear).OnComplete(
                delegate
                {
                    finishedCallback.AttemptInvoke();
                });
        }
        
        public void PopuplateScroller(List<FeedItem> list)
        {
            m_Data = list;
            m_PrefabTypes = CalculatePrefabList(m_Data);
            // The cell handler is set before Reload so every cell bound by the reload gets
            // populated. Looping is only enabled when there is at least one cell.
            m_Scroller.CellHandling = CellHandling;
            
            m_Scroller.Reload(m_PrefabTypes.Count);
            m_Scroller.EnhancedScrollerComponent.Loop = (m_PrefabTypes.Count > 0);
        }
        
        private List<int> CalculatePrefabList(List<FeedItem> data)
        {
            List<int> prefabList = new List<int>();
            if(data != null && data.Count > 0)
            {
	            // The grouping works on a copy, so removing items here leaves the caller's list
	            // and m_Data intact.
	            List<FeedItem> dataTemp = new List<FeedItem>(data);
	            
	            // Simplify the way we handle images
	            if (Services.FeedManager.ImageSize == FeedManager.eImageSize.SIZE_256 || (int)DeviceIdentifier.Info.CpuMemory <= 2)
	            {
		            // On the small-image setting or a CpuMemory value of 2 or less, every cell
		            // holds exactly one item.
		            for(int i =0 ; i < data.Count; i++)
		            {
			            prefabList.Add(1);
		            }
		            
		            return prefabList;
	            }
	            
                while (dataTemp.Count > 0)
                {
                    int prefabSize = 1;
                    // Three or fewer remaining items always form one final cell, whatever their
                    // sizes.
                    if (dataTemp.Count <= 3)
                    {
                        prefabSize = dataTemp.Count;
                        prefabList.Add(prefabSize);
                        break;
                    }

                    // Only the first remaining item's size decides the cell: Large takes 1, Medium
                    // 2, Small 3, and any other value falls back to 1. Example: sizes Medium,
                    // Large, Small, Large, Large, Medium give cells 2, 3, 1.
                    switch(dataTemp[0].ImageSize)
                    {
                        case FeedItem.eImageSize.Large:
                            prefabSize = 1;
                            break;
                        case FeedItem.eImageSize.Medium:
                            prefabSize = 2;
                            break;
                        case FeedItem.eImageSize.Small:
                            prefabSize = 3;
                            break;
                    };

                    prefabList.Add(prefabSize);

                    for (int i = 0; i < prefabSize; ++i)
                    {
                        dataTemp.RemoveAt(0);
                    }
                }
            }

            return prefabList;
        }
        
        private void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView, int cellIdx)
        {
            MarketFeedScrollerCellView scrollerCellView = cellView as MarketFeedScrollerCellView;
            if (scrollerCellView != null)
            {
                var rowCount = m_PrefabTypes[cellIdx];
                scrollerCellView.SetupLayout(rowCount);
                scrollerCellView.m_OnCellPressedEvent = OnEntrySelected;
                scrollerCellView.FeedImageLoadEventHandler = FeedImageLoadEventHandler;
                int row = 0;
                
                // Sums the counts of all earlier cells to find the data index of this cell's first
                // item. With counts 2, 3, 1, cell 2 starts at item 5.
                for(int i = 0; i < cellIdx; i++)
                {
                    row += m_PrefabTypes[i];
                }

                for(int i = 0; i < rowCount; i++)
                {
                    var feedItem = m_Data[row + i];
                    scrollerCellView.SetupIndividual(feedItem, i, row, m_DelayImageLoading);
                }

                if (m_DelayImageLoading)
                {
                    // Removing before adding keeps a recycled cell view from being subscribed
                    // twice when it is rebound during the show tween.
                    m_OnTweenShowFinishedEvent -= scrollerCellView.TriggerLoadImage;
                    m_OnTweenShowFinishedEvent += scrollerCellView.TriggerLoadImage;
                }
            }
        }

        public void SetContinueButtonActive(bool state)
        {
            m_ContinueBtn.SetActive(state);
        }

        public void SetBackButtonActive(bool state)
        {
            m_BackBtn.SetActive(state);
        }
        
        public void HandleUINavigation(UINavigationAction action)
        {
	        // Only left and right change the scroller's velocity. Any other navigation action is
	        // ignored.
	        switch (action)
	        {
		        case UINavigationAction.Left:
			        m_Scroller.ScrollRect.velocity = UINavigationHandler.VelocityLeft;
			        break;
		        case UINavigationAction.Right:
			        m_Scroller.ScrollRect.velocity = UINavigationHandler.VelocityRight;
			        break;
	        }
        }
        
        public void OnBackClick()
        {
	        OnBackPressed.AttemptInvoke();
        }
    }
}
