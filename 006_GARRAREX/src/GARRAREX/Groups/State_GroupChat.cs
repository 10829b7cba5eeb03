/*
 * Runs the group chat screen: on enter it pushes the chat panel, subscribes to the shared
 * GroupChatClient, and loads messages once the channel is available. While the state is active,
 * incoming conversation events rebuild or refresh the scroller data. While it is not active, they
 * are flagged in RefreshUI and replayed in OnResume. The panel's cell callback maps each scroller
 * index to the same index of ChatScrollData, so that list and the panel's data must stay in step.
 * Pressing another player's message opens a report tooltip when reporting is enabled.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Groups.Chat;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace GARRAREX.Groups
{
    public class State_GroupChat : GameStateWithStateMachine
    {
        private const string IdKey = "State_GroupChat";

        private Panel_GroupChat m_Panel;

        private State_Groups.GroupStateData Data { get; set; }

        private GroupChatClient ChatClient { get; set; }

        private List<iSingleCellInformation> ChatScrollData { get; set; }

        /// <summary>
        /// Set when a chat event arrives while the state is not active; OnResume performs one full
        /// update and clears it.
        /// </summary>
        private bool RefreshUI { get; set; }

        private bool IsReportingEnabled { get; set; }

        private Panel_GroupChatTooltip ReportToolTip { get; set; }

        public State_GroupChat() => this.Id = IdKey;

        public override void AttachData(object obj)
        {
            if (!(obj is State_Groups.GroupStateData groupStateData))
              return;
            this.Data = groupStateData;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            this.m_Panel = Services.UIManager.Push<Panel_GroupChat>();
            this.m_Panel.Initialise();
            this.m_Panel.OnCellCreated = OnCellCreated;
            this.m_Panel.OnSendMessageAction = OnSendMessageAction;
            // Read once on enter, so later changes to the group are not seen until the state is
            // entered again.
            this.IsReportingEnabled = this.Data.GroupData.IsReportingEnabled();
            this.ChatClient = Services.GroupManager.ChatClient;
            this.ChatClient.ListenerConversation += OnChatUpdateListener;
            this.ChatClient.OnChatMessagePressedEvent += OnMessagePressed;
            this.ChatClient.EventHolder.Subscribe();
            this.LoadChatData().Forget();
            // The back delegate is tied to the panel's GameObject, and OnExit deregisters it with
            // the same object.
            Services.ApplicationBackHandler.RegisterBackDelegate(this.m_Panel.gameObject, new ApplicationBackHandler.OnBackPressedDelegate(this.OnClosePressed));
            Services.UIManager.OnScreenSizeChanged += OnScreenSizeChanged;
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Unsubscribing happens only while GroupManager reports chat as available, and it uses
            // the client GroupManager returns at that moment.
            if (Services.GroupManager.ChatAvailable)
            {
              this.ChatClient = Services.GroupManager.ChatClient;
              this.ChatClient.EventHolder.Unsubscribe();
              this.ChatClient.ListenerConversation -= OnChatUpdateListener;
              this.ChatClient.OnChannelStatusChange -= OnChannelStatusChange;
              this.ChatClient.OnChatMessagePressedEvent -= OnMessagePressed;
              this.ChatClient.ClearScrollData();
            }
            Services.ApplicationBackHandler.DeregisterBackDelegate(this.m_Panel.gameObject);
            Services.UIManager.OnScreenSizeChanged -= OnScreenSizeChanged;
            Services.UIManager.Pop<Panel_GroupChat>();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (this.m_Panel != null)
              this.m_Panel.Show(false);
            // The EventHolder subscription is paused in OnSuspend and restored here, before any
            // deferred update runs.
            this.ChatClient.EventHolder.Subscribe();
            if (!this.RefreshUI)
              return;
            this.RefreshUI = false;
            this.UpdateChatData(true, false).Forget();
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            this.ChatClient.EventHolder.Unsubscribe();
            if (this.m_Panel == null)
              return;
            this.m_Panel.Hide(false);
        }

        private void OnScreenSizeChanged() => this.m_Panel.CalculateConversationWidth();

        private void OnChatUpdateListener(eEventUpdate eventUpdate)
        {
            if (this.Internal != GARRAREX.State.InternalState.Active)
            {
              this.RefreshUI = true;
            }
            else
            {
              // RefreshEvents takes the synchronous path that keeps the scroll position. Every
              // other event regenerates the data asynchronously without instant scroll and passes
              // whether it was a historical load.
              if (eventUpdate == eEventUpdate.RefreshEvents)
                this.RefreshChatData();
              else
                this.UpdateChatData(false, eventUpdate == eEventUpdate.Historical).Forget();
            }
        }

        private void OnChannelStatusChange(ChatClient.ChannelStatus status)
        {
            if (status != global::ChatClient.ChannelStatus.Joined)
              return;
            // Only Joined matters; the handler removes itself first, so a later status change
            // cannot trigger a second load.
            this.ChatClient.OnChannelStatusChange -= OnChannelStatusChange;
            this.LoadChatData().Forget();
        }

        private async UniTask LoadChatData()
        {
            if (this.ChatClient.IsAvailable)
            {
              // Waits two Update frames, then loads only if historical events are not still
              // loading; otherwise it just logs.
              await UniTask.DelayFrame(2, PlayerLoopTiming.Update);
              if (!Services.GroupManager.ChatClient.EventHolder.LoadingHistoricalEvents)
                this.UpdateChatData(true).Forget();
              else
                LogService.Log("initial message loading");
            }
            else
            {
              // With no available channel, loading is deferred to OnChannelStatusChange, which
              // retries on Joined.
              this.ChatClient.OnChannelStatusChange += OnChannelStatusChange;
              LogService.LogWarning("Error: ChatClient.IsAvailable == false");
            }
        }

        private async UniTask UpdateChatData(
          bool instantScroll,
          bool isHistoricalLoad = false)
        {
            // The client receives the panel's dummy message and the reporting flag before it
            // generates scroll data.
            this.ChatClient.DummyMessage = this.m_Panel.DummyMessage;
            this.ChatClient.IsChatReportingAllowed = this.IsReportingEnabled;
            // The loading banner is shown only for a Full update, but it is hidden after every
            // update.
            if (this.ChatClient.GetUpdateType == GroupChatClient.UpdateType.Full)
              this.m_Panel.ShowLoadingBanner(true);
            this.ChatScrollData = await this.ChatClient.GenerateScrollData();
            this.m_Panel.Reload(this.ChatScrollData.CastToInterface<iSingleCellInformation>(), instantScroll, isHistoricalLoad);
            this.m_Panel.ShowLoadingBanner(false);
        }

        private void RefreshChatData()
        {
            this.ChatScrollData = this.ChatClient.RefreshScrollData();
            this.m_Panel.ReloadKeepPosition(this.ChatScrollData.CastToInterface<iSingleCellInformation>());
        }

        private void OnCellCreated(
          EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell,
          int index)
        {
            // Null entries leave the cell untouched. Each view type casts its data with as, so a
            // data entry of another type reaches Initialise as null.
            if (this.ChatScrollData[index] == null)
              return;
            switch (cell)
            {
              case GroupChatMessage groupChatMessage:
                groupChatMessage.Initialise(this.ChatScrollData[index] as GroupChatMessageCell, this.m_Panel.ConversationWidth);
                break;
              case GroupChatUserHeader groupChatUserHeader:
                groupChatUserHeader.Initialise(this.ChatScrollData[index] as GroupChatUserCell, new System.Action<Friend>(this.OnProfileAction));
                break;
              case GroupChatDateHeader groupChatDateHeader:
                groupChatDateHeader.Initialise(this.ChatScrollData[index] as GroupChatDateCell);
                break;
              case GroupChatAdmin groupChatAdmin:
                groupChatAdmin.Initialise(this.ChatScrollData[index] as GroupChatAdminCell, this.m_Panel.ConversationWidth);
                break;
              default:
                (cell as GroupChatHistory)?.Initialise(this.ChatScrollData[index] as GroupChatHistoryCell);
                break;
            }
        }

        private void OnClosePressed() => this.Data.OnClose.AttemptInvoke();

        private void OnSendMessageAction(string message) => this.ChatClient.EventHolder.SendMessage(message);

        private void OnProfileAction(Friend friend) => this.m_StateMachine.Push<State_FriendsDetails>(new FriendsDetailData(friend));

        private void OnMessagePressed(GroupChatMessage message)
        {
            // No tooltip appears when reporting is disabled, or for the player's own messages or
            // deleted ones.
            if (!this.IsReportingEnabled || message.Cell.IsPlayer || message.Cell.IsDeleted)
              return;
            this.ReportToolTip = Panel_GroupChatTooltip.Spawn(message.RectTransform, this.m_Panel, message, new System.Action(this.OnTooltipClosed));
            GroupChatConnectionBanner connectionBanner = this.m_Panel.ConnectionBanner;
            // Adding OnTooltipClosed to the connection banner's show action makes the banner's
            // appearance close the tooltip.
            connectionBanner.OnShowAction = connectionBanner.OnShowAction + new System.Action(this.OnTooltipClosed);
        }

        private void OnTooltipClosed()
        {
            if (this.ReportToolTip == null)
              return;
            // Clears the whole show action, not just this handler, then pops the tooltip; the null
            // check makes a second close do nothing.
            this.m_Panel.ConnectionBanner.OnShowAction = null;
            Services.UIManager.Pop(this.ReportToolTip);
            this.ReportToolTip = null;
        }
    }
}
