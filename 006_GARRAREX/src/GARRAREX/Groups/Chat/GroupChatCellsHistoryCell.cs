/*
 * Drives a chat-list row that asks the chat for older history when the row's view is set up.
 * GroupChatHistoryCell is the scroller data: it holds the request callback and runs it at most
 * once at a time. After a request succeeds it collapses itself by clearing ShowElement and setting
 * CellSize to 0. GroupChatHistory is the view bound to that data: Initialise starts a load unless
 * the cell is collapsed, already loading or inactive. The load waits one frame, shows a spinner,
 * waits 200 ms, then triggers the request; OnDisable cancels a load that is still waiting.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups.Chat
{
    /// <summary>
    /// When the Player scrolls to this point... tell chat to load more history.
    /// </summary>
    public class GroupChatHistoryCell : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        private const string CellId = "GroupChatHistory";
        private const float CellHeight = 40f;
        
        public string CellIdentifier { get; set; }
        public float CellSize { get; set; }
        /// <summary>
        /// Set for the duration of a request so a second TriggerEvent while one is in flight
        /// returns at once.
        /// </summary>
        public bool LoadingHistory { get; private set; }
        public bool ShowElement { get; private set; }
        
        private event Func<UniTask> OnRequestHistory;
        
        public GroupChatHistoryCell(Func<UniTask> onRequestHistory)
        {
            CellIdentifier = CellId;
            CellSize = CellHeight;
            OnRequestHistory = onRequestHistory;
            ShowElement = true;
            LoadingHistory = false;
        }
        
        /// <summary>
        /// Does nothing without a callback or while loading; otherwise awaits the callback.
        /// </summary>
        public async UniTask TriggerEvent()
        {
            if (OnRequestHistory is null || LoadingHistory)
                return;
            
            LoadingHistory = true;
            try
            {
                await OnRequestHistory.Invoke();
                // On success the row collapses to zero height. If the callback throws, ShowElement
                // and CellSize stay unchanged and the exception propagates, while finally still
                // clears LoadingHistory so a later attempt can run.
                ShowElement = false;
                CellSize = 0;
            }
            finally
            {
                LoadingHistory = false;
            }
        }
    }
    
    // Chat Cell Class
    public class GroupChatHistory : EnhancedScrollerCellView
    {
        [SerializeField] private GARRAREXImage m_ImgSpinner;
        [SerializeField] private LayoutElement m_Layout; // Needed because this will NOT resize it's self when the cell resizes.

        private GroupChatHistoryCell Cell { get; set; }
        private CancellationTokenSource CancelToken { get; set; }

        public void Initialise(GroupChatHistoryCell data)
        {
            Cell = data;
            name = "history";

            // A collapsed or loading cell only takes its layout height (0 once a load has
            // finished) and starts no new request.
            if (!Cell.ShowElement || Cell.LoadingHistory) 
            {
                m_Layout.minHeight = Cell.CellSize;
                return;
            }

            if (!gameObject.activeInHierarchy)
            {
                m_Layout.minHeight = Cell.CellSize;
                return;
            }
            
            // A fresh source per initialisation; OnDisable cancels and disposes it.
            CancelToken = new CancellationTokenSource();
            LoadHistoryAsync().AttachExternalCancellation(CancelToken.Token).Forget();
        }

        public void OnDisable()
        {
            CancelToken?.Cancel();
            CancelToken?.Dispose();
            CancelToken = null;
            
            m_ImgSpinner.gameObject.SetActive(false);
        }

        private async UniTask LoadHistoryAsync()
        {
            // Copied locally so the check after TriggerEvent still sees cancellation after
            // OnDisable has set CancelToken to null.
            var token = CancelToken.Token;
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update, CancelToken.Token);
            m_ImgSpinner.gameObject.SetActive(true);
            await UniTask.Delay(200, cancellationToken: CancelToken.Token);
            // The request itself is not tied to the token; once started it runs to completion.
            await Cell.TriggerEvent();
            if (token.IsCancellationRequested)
                return;
            // Deactivates the view once the request has collapsed the cell.
            gameObject.SetActive(Cell.ShowElement);
        }
    }
}
