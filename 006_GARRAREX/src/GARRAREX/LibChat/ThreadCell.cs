using Cysharp.Text;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using LibChat;
using static GARRAREX.Services;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LibChat.API;
using Newtonsoft.Json.Linq;
using GARRAREX.UI.Emoji;

namespace GARRAREX.LibChat
{
    /// <summary>
    /// One row in the chat thread list. Thread, friend and timer events only raise m_Dirty, and
    /// LateUpdate does the redraw, so several updates in one frame produce a single redraw.
    /// </summary>
    public class ThreadCell : EnhancedScrollerCellView
    {
        private const int MaxMessageLimit = 35;
        private const string HexColorOnline = "00FF00";
        private const string HexColorOffline = "C7CBD1";

        [Space, SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private ChatThreadIcon m_ThreadIcon;
        [SerializeField] private GameObject m_GoSelected;

        [Header("Online Components")]
        [SerializeField] private GameObject m_GoOnline;
        [SerializeField] private GARRAREXImage m_ImgOnline;

        [Header("Conversation Info")]
        [SerializeField] private GameObject m_NameSpinner;
        [SerializeField] private GARRAREXImage m_ImgBkground;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLastMsg;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDate;
        [SerializeField] private GameObject m_NotificationIcon;

        [Header("Unread Messages")]
        [SerializeField] private GameObject m_GoUnread;

        [Header("Selection Colours")]
        [SerializeField] private Color m_Selected;
        [SerializeField] private Color m_Unselected;

        [Header("Deletion Options")]
        [SerializeField] private GameObject m_BtnDelete;

        private Action<ChatThread> OnPressed;
        private Action<ChatThread> OnDeletePressed;

        Friend m_Friend;
        ChatMember m_ChatMember;
        ChatThread m_Thread;
        /// <summary>
        /// Set by thread update events, data callbacks and the "Now" timer. Cleared once per
        /// LateUpdate.
        /// </summary>
        bool m_Dirty;
        Timer m_UpdateDateTimer;

        private bool m_IsSelected;
        /// <summary>
        /// Set when a direct message has no user id yet. Nothing in this class clears it, so every
        /// later redraw retries the icon for this cell.
        /// </summary>
        private bool imageNotLoaded;

        /// <summary>
        /// Stops SetName from drawing while non-direct-message thread data is still being fetched.
        /// OnDataReceived clears it.
        /// </summary>
        private bool loadingData = false;

        public ChatThread Thread => m_Thread;

        /// <summary>
        /// Cells are recycled by the scroller, so the previous thread's listeners and timer must be
        /// removed before subscribing to the new thread. Otherwise the old thread would keep
        /// marking this cell dirty.
        /// </summary>
        public void Initialise(ThreadCellData threadCellData)
        {
            // Clean up
            CleanUp();

            // Get details
            m_Thread = threadCellData.Data;
            m_Thread.OnUpdateAction += OnUpdateAction;
            OnPressed = threadCellData.OnPressed;
            OnDeletePressed = threadCellData.OnDeletePressed;

            // This is a static event and holds the cell until CleanUp removes the handler. Because
            // CleanUp runs first, calling Initialise again never subscribes twice.
            FriendsManager.OnOnlineCountChanged += OnOnlineCountChanged;
            LoadThreadImage();

            if(m_Thread.ThreadType == ThreadType.DirectMessage)
            {
                //Request name if no userId
                if(m_Thread.DirectMessageSouqaIds == null || m_Thread.DirectMessageSouqaIds.Count == 0)
                {
                    ShowNameSpinner(true);
                    m_Thread.GetThreadData(OnDirectMessageDataReceived).Forget();
                }
                else
                {

                    // The member ids are known, but a live thread re-resolves its user. The
                    // spinner stays until SetName and OnNameRetrieved run.
                    if (m_Thread.IsLive)
                    {
                        ShowNameSpinner(true);
                        m_Thread.UpdateDmUser();
                    }
                }
            }
            else if (m_Thread.MetaData == null)
            {
                loadingData = true;
                ShowNameSpinner(true);
                m_Thread.GetThreadData(OnDataReceived).Forget();
            }
            else
            {
                m_Thread.UpdateThreadData();
            }

            // Drawing is deferred to the next LateUpdate.
            m_Dirty = true;
        }

        /// <summary>
        /// Selected state
        /// </summary>
        /// <param name="state"></param>
        public void Selected(bool state)
        {
            // The selected marker only appears for live threads. The button is disabled while
            // selected so the open thread can't be pressed again.
            m_IsSelected = state;
            if (m_IsSelected)
            {
                m_GoSelected.SetActive(m_Thread.IsLive);
                m_ImgBkground.color = m_Selected;
                m_Button.interactable = false;
            }
            else
            {
                m_GoSelected.SetActive(false);
                m_ImgBkground.color = m_Unselected;
                m_Button.interactable = true;
            }
        }

        private void LateUpdate()
        {
            if (m_Dirty)
            {
                // The flag is cleared before redrawing, so a flag raised during UpdateAction
                // causes another redraw next frame instead of being lost.
                m_Dirty = false;
                UpdateAction();
            }
        }

        private void OnDestroy()
        {
            CleanUp();
        }

        /// <summary>
        /// Cleans up all listeners etc
        /// </summary>
        void CleanUp()
        {
            // Remove from updates
            if (m_Thread != null)
            {
                m_Thread.OnUpdateAction -= OnUpdateAction;
            }

            StopUpdateTimer();

            if (m_ChatMember?.OnNameUpdated != null)
            {
                m_ChatMember.OnNameUpdated -= SetLastMessage;
                m_ChatMember = null;
            }

            // Remove online event
            FriendsManager.OnOnlineCountChanged -= OnOnlineCountChanged;

            // The icon is unloaded on every recycle. Initialise sets it up again through
            // LoadThreadImage.
            m_ThreadIcon.Unload();
        }

        void StopUpdateTimer()
        {
            m_UpdateDateTimer?.Stop();
            m_UpdateDateTimer = null;
        }

         /// <summary>
         /// An unknown direct-message user (id below zero) gets a blank icon and a retry on a later
         /// redraw. Group icon colours may be null until thread data arrives.
         /// </summary>
         private void LoadThreadImage()
        {
            switch (m_Thread.ThreadType)
            {
                case ThreadType.DirectMessage:

                    var souqaUserId = m_Thread.DirectMessageUsersId();
                    if (souqaUserId >= 0)
                    {
                        m_ThreadIcon.SetupDM(souqaUserId.ToString());
                    }
                    else
                    {
                        m_ThreadIcon.SetupDM(null);
                        imageNotLoaded = true;
                    }

                    break;

                case ThreadType.PrivateContent:
                case ThreadType.PublicContent:
                case ThreadType.Group:
                    m_ThreadIcon.SetupGroup(m_Thread.ThreadData?.icon_colors);
                    break;
            }
        }

        /// <summary>
        /// Update UI
        /// </summary>
        void UpdateAction()
        {
            if (m_Thread == null)
            {
                return;
            }

            if (!loadingData)
            {
                SetName();
            }

            // Group icons are reloaded on every redraw so that colour changes in the thread data
            // show up.
            if (imageNotLoaded || m_Thread.ThreadType == ThreadType.Group)
            {
                LoadThreadImage();
            }

            //Get last message
            var lastMessage = m_Thread.LastMessage;
            if (lastMessage != null)
            {
                //Lets get last messages user info
                m_ChatMember = Services.LibChatManager.ChatManager.GetOrCreateMember(lastMessage.User);
                if (string.IsNullOrEmpty(m_ChatMember.UserName))
                {
                    SetLastMessage("...");
                    m_ChatMember.OnNameUpdated += SetLastMessage;
                }
                else
                {
                    SetLastMessage(m_ChatMember.UserName, m_ChatMember.ProcessedUserName);
                }
            }
            else
            {
                // With no last message, the preview is hidden and the date shows the last access
                // time.
                m_TxtLastMsg.gameObject.SetActive(false);
                SetLastAccessed(Thread.LastAccessed);
            }

            //Check if there are unread messages
            if (m_Thread.UnreadCount > 0 && !m_Thread.IsOpen)
            {
                m_GoUnread.SetActive(true);
                SetNewMessage();
            }
            else
            {
                m_GoUnread.SetActive(false);
            }

            // This icon is shown when notifications are turned off.
            m_NotificationIcon.SetActive(!m_Thread.Notifications);

            // The count argument is ignored; the handler reads the friend's state directly.
            OnOnlineCountChanged(FriendsManager.OnlineCount);

            m_BtnDelete.SetActive(m_Thread.IsDraft);
            // Selection is reapplied because IsLive may have changed since it was last set.
            Selected(m_IsSelected);
        }

        /// <summary>
        /// Update name
        /// </summary>
        void SetName()
        {
            // A recycled cell may hold a friend for a different user, so the friend is looked up
            // again when the id differs. The spinner stays until GetNickname calls back.
            if (m_Thread.ThreadType == ThreadType.DirectMessage)
            {
                //Get friend info
                var souqaUserId = m_Thread.DirectMessageUsersId();
                if (souqaUserId >= 0)
                {
                    if (m_Friend == null || m_Friend.UserID != souqaUserId)
                    {
                        GetFriend(souqaUserId);
                    }

                    m_TxtName.text = "...";
                    ShowNameSpinner(true);
                    m_Friend.GetNickname(OnNameRetrieved);
                }
                else
                {
                    // No user id yet: the thread is asked to resolve it, and the spinner stays
                    // meanwhile.
                    ShowNameSpinner(true);
                    m_Thread.UpdateDmUser();
                }
            }
            else
            {
                ShowNameSpinner(false);
                m_TxtName.text = m_Thread.Name;
            }
        }

        void OnNameRetrieved()
        {
            if(m_Friend != null)
            {
                ShowNameSpinner(false);
                m_TxtName.text = m_Friend.Nickname;
            }
        }

        void SetLastAccessed(long lastAccess)
        {
            // A timestamp of zero or less hides the date.
            if (lastAccess > 0)
            {
                SetDateTimeString(m_TxtDate, ChatThreadManager.ConvertTimeStamp(lastAccess));
            }
            else
            {
                m_TxtDate.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Update new message text
        /// </summary>
        void SetNewMessage()
        {
            m_TxtLastMsg.text = Localisation.GetText("Chat_NewMessage");
            m_TxtLastMsg.gameObject.SetActive(true);
            // Only called after an unread check, so this always picks blue.
            m_TxtLastMsg.color = m_Thread.UnreadCount > 0
                ? ColorExtension.FromHexString("3385FF")
                : ColorExtension.FromHexString("808789");

            // The last message time is preferred; the thread's last access time is the fallback.
            SetLastAccessed(m_Thread.LastMessage?.At ?? Thread.LastAccessed);
        }

        /// <summary>
        /// Set last message
        /// </summary>
        /// <param name="userName"></param>
        void SetLastMessage(string userName, string processedUsername = null)
        {
            //Get last message - we need it for timestamp
            var lastMessage = m_Thread.LastMessage;
            if(lastMessage == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(userName))
            {
                userName = "...";
            }

            MessageData messageData;
            ProcessedText messageText = default;
            switch (lastMessage.MessageType)
            {
                case MessageType.Join:
                    Localisation.RemoveReplacement("<USERNAME");
                    messageText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_UserJoinedGroup"), new KeyValuePair<string, string>("<USERNAME>", processedUsername ?? userName));
                    break;

                case MessageType.Leave:
                    Localisation.RemoveReplacement("<USERNAME");
                    messageText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Chat_UserLeftGroup"), new KeyValuePair<string, string>("<USERNAME>", userName));
                    break;

                case MessageType.Post:
                    var postMessage = (PostMessage)lastMessage;
                    if (postMessage.Data == null)
                    {
                        m_TxtLastMsg.gameObject.SetActive(false);
                    }
                    else
                    {
                        messageData = new MessageData(postMessage.Data);
                        // Your own posts use the "Chat_MessageMePosted" template. Other posts read
                        // as name and message, reversed for right-to-left languages: name "Sam"
                        // and text "hi" give "Sam: hi", or "hi :Sam".
                        if (m_ChatMember.IsPlayer)
                        {
                            Localisation.RemoveReplacement("<MESSAGE>");
                            var message = Localisation.GetRTLTextForRendering(messageData.text);
                            messageText = ProcessedTextFactory.GetProcessedText(Localisation.GetRTLTextForRendering(Localisation.GetText("Chat_MessageMePosted")).Replace("<MESSAGE>", message));
                        }
                        else
                        {
                            string message = Localisation.GetRTLTextForRendering(messageData.text);
                            messageText = ProcessedTextFactory.GetProcessedText(ZString.Format(Localisation.IsRTLLanguage ? "{1} :{0}" : "{0}: {1}", processedUsername ?? userName, message));
                        }
                    }
                    break;
            }

            // Empty text leaves the preview as it was, whether visible or hidden.
            if (!string.IsNullOrEmpty(messageText.Text))
            {
                m_TxtLastMsg.gameObject.SetActive(true);
                m_TxtLastMsg.SetProcessedText(messageText);
                // Blue when there are unread messages and the thread isn't open, grey otherwise.
                m_TxtLastMsg.color = m_Thread.UnreadCount > 0 && !m_Thread.IsOpen
                    ? ColorExtension.FromHexString("3385FF")
                    : ColorExtension.FromHexString("808789");
            }

            SetLastAccessed(lastMessage.At);
        }

        /// <summary>
        /// Called when online people count changes
        /// </summary>
        /// <param name="count"></param>
        void OnOnlineCountChanged(int count)
        {
            //Check if this is null to see if we are cleaning up or not
            if(m_Thread == null)
            {
                m_GoOnline.SetActive(false);
                return;
            }

            switch (m_Thread.ThreadType)
            {
                case ThreadType.DirectMessage:

                    //Find user id
                    var souqaUserId = m_Thread.DirectMessageUsersId();

                    //Get the friend data
                    if (souqaUserId >= 0)
                    {
                        //Get user tag and check if we are looking at self
                        if (m_Friend == null)
                        {
                            GetFriend(souqaUserId);
                        }

                        m_GoOnline.SetActive(true);
                        // Counts as online when the friend is online or in the same scene. If the
                        // user id is unknown, the dot is left as it was.
                        m_ImgOnline.color = ColorExtension.FromHexString(m_Friend.Online || m_Friend.IsInSameScene ? HexColorOnline : HexColorOffline);
                    }

                    break;

                case ThreadType.Group:
                    m_GoOnline.SetActive(false);
                    break;

                default:
                    m_GoOnline.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Dates are compared with server time, not the device clock. Same minute shows "Now" and
        /// sets a timer to redraw when the minute ends. For example, a message at 10:15:42 gives a
        /// timer of 60 − 42 = 18 seconds. Earlier today shows the short time, the previous day
        /// shows "Yesterday", and anything else uses the localised date format.
        /// </summary>
        void SetDateTimeString(GARRAREXTextMeshProUGUI textField, DateTime dateTime)
        {
            textField.gameObject.SetActive(true);
            // Only one refresh timer is kept at a time.
            StopUpdateTimer();

            var serverTime = WebServices.ServerTime;
            DateTime currentDateTime = serverTime.Date;
            // Is today
            if (dateTime.Date == currentDateTime)
            {
                if (dateTime.Hour == serverTime.Hour && dateTime.Minute == serverTime.Minute)
                {
                    textField.text = Localisation.GetText("Now");
                    var remainingTime = (float)(60 - dateTime.Second);
                    m_UpdateDateTimer = new Timer(remainingTime, a => m_Dirty = true);
                }
                else
                {
                    textField.text = dateTime.ToShortTimeString();
                }
            }
            else if (dateTime.Date == currentDateTime.AddDays(-1))
            {
                textField.text = Localisation.GetText("Yesterday");
            }
            else
            {
                textField.text = dateTime.ToString(Localisation.DateFormat);
            }
        }

        void OnUpdateAction(ChatThread.eUpdateType updateType)
        {
            // Other update types don't change anything this cell displays.
            if (updateType == ChatThread.eUpdateType.lastMsg
                || updateType == ChatThread.eUpdateType.Roster
                || updateType == ChatThread.eUpdateType.Members
                || updateType == ChatThread.eUpdateType.LastMesageData)
            {
                m_Dirty = true;
            }
        }

        /// <summary>
        /// The name text and the spinner are never shown together.
        /// </summary>
        private void ShowNameSpinner(bool on)
        {
            m_NameSpinner.SetActive(on);
            m_TxtName.gameObject.SetActive(!on);
        }

        /// <summary>
        /// Unknown users get a placeholder friend with state none, registered with FriendsManager
        /// so later lookups return the same instance.
        /// </summary>
        private void GetFriend(long userId)
        {
            m_Friend = FriendsManager.GetPerson(userId.ToString());

            //Create a new one if null
            if (m_Friend == null)
            {
                m_Friend = new Friend(userId.ToString(), Friend.eState.none);
                FriendsManager.AddPerson(m_Friend);
            }
        }

        void OnDirectMessageDataReceived(JToken metaData)
        {
            loadingData = false;
            m_Dirty = true;
        }

        void OnDataReceived(JToken metaData)
        {
            // Thread data is applied before loadingData is cleared, so the next SetName sees the
            // fetched name.
            m_Thread?.UpdateThreadData();

            loadingData = false;
            m_Dirty = true;
        }

        public void OnBtnDeletePressed()
        {
            OnDeletePressed.AttemptInvoke(m_Thread);
        }

        public void OnBtnPressed()
        {
            OnPressed.AttemptInvoke(m_Thread);
        }
    }
}
