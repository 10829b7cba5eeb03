/*
 * Drives a chat header that shows the thread's name and icon, then either the other user's online
 * status and badge for a direct message or a member count for a group. While anyone types, it
 * swaps the status line for a typing indicator. Initialise first runs CleanUp, so one header can
 * be reused across threads, then subscribes to the thread's update action and loads data by thread
 * type. The friend's nickname, profile and badge item arrive through callbacks that each check
 * m_Friend, so results for a thread already left are dropped. OnDestroy kills the typing tween and
 * runs the same cleanup.
 */
using System.Collections.Generic;
using DG.Tweening;
using LibChat.API;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.LibChat
{
    public class ChatDetails : MonoBehaviour
    {
        /// <summary>
        /// Badge for the other user in a direct message; it is hidden at every load and shown only
        /// once UpdateBadge finds the badge item.
        /// </summary>
        [Header("Main Components")] [SerializeField]
        private GARRAREXBadge m_Badge;

        [SerializeField] private ChatThreadIcon m_ThreadIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;

        [Header("Online Status")] [SerializeField]
        private GameObject m_GoStatus;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus;
        [SerializeField] private GameObject m_ImgOnline;

        [Header("Is Typing")] [SerializeField] private GARRAREXTextMeshProUGUI m_TxtIsTyping;

        [Space] [SerializeField] private GameObject m_BtnSettings;

        /// <summary>
        /// Set only for direct-message threads; it stays null for groups, which makes
        /// OnOnlineChangeCount, OnNameRetrieved and UpdateBadge return early.
        /// </summary>
        private Friend m_Friend;
        private ChatThread m_Thread;

        /// <summary>
        /// Static key list shared by every header. It is added to the friend's user entry before
        /// the profile request that passes that entry as a widget, and UpdateBadge then reads the
        /// current badge id from that entry.
        /// </summary>
        private static List<string> BadgeUserEntries = new List<string>() {"badges"};

        //===========================================================================================
        //  MONOBEHAVIOUR
        //===========================================================================================
        private void Awake()
        {
            // Loops forever (-1) in yoyo fashion, fading the typing text to grey and back over 0.5
            // seconds each way; the tween lives as long as the component and is killed in
            // OnDestroy.
            m_TxtIsTyping.DOColor(new Color(0.6f, 0.6f, 0.6f), 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        public void Initialise(ChatThread chatThread)
        {
            // Drops the previous thread's handler, the online-count subscription and the friend,
            // so a reused header never receives callbacks for two threads at once.
            CleanUp();

            m_Thread = chatThread;
            m_Thread.OnUpdateAction += OnUpdateAction;

            if (m_Thread.ThreadType == ThreadType.Individual) LoadIndividualData();
            else LoadGroupData();

            // Sets the typing line from the thread's current state, since the handler only reacts
            // to later changes.
            UpdateIsTyping();
        }

        /// <summary>
        /// Only this method touches the settings button.
        /// </summary>
        public void ShowBtnSettings(bool state) => m_BtnSettings.SetActive(state);

        /// <summary>
        /// Roster and name changes only affect group headers, because a direct message shows the
        /// friend's status instead of a count; any other update type is ignored.
        /// </summary>
        private void OnUpdateAction(ChatThread.eUpdateType updateType)
        {
            switch (updateType)
            {
                case ChatThread.eUpdateType.Roster:
                    if (m_Thread.ThreadType != ThreadType.Individual)
                    {
                        SetThreadUserCount();
                    }

                    break;
                case ChatThread.eUpdateType.GroupName:
                    if (m_Thread.ThreadType != ThreadType.Individual)
                    {
                        m_TxtName.text = m_Thread.Name;
                        m_ThreadIcon.SetupGroup(m_Thread.ThreadData?.icon_colors);
                    }

                    break;
                case ChatThread.eUpdateType.IsTyping:
                    UpdateIsTyping();
                    break;
            }
        }

        //===========================================================================================
        //  INITIALISATION DATA
        //===========================================================================================
        private void LoadIndividualData()
        {
            if (m_Thread.ThreadType != ThreadType.Individual) return;
            long userId = m_Thread.DirectMessageUsersId();

            // A negative id means no other user was found, so name, icon, status and badge are
            // left as they are.
            if (userId >= 0L)
            {
                //Name
                m_Friend = FriendsManager.GetPerson(userId.ToString());
                // An unknown user is created with state none and added to FriendsManager before
                // use.
                if (m_Friend == null)
                {
                    m_Friend = new Friend(userId.ToString(), Friend.eState.none);
                    FriendsManager.AddPerson(m_Friend);
                }

                FriendsManager.OnOnlineCountChanged += OnOnlineChangeCount;
                // Placeholder until OnNameRetrieved runs from the nickname callback.
                m_TxtName.text = "...";
                m_Friend.GetNickname(OnNameRetrieved);
                m_ThreadIcon.SetupDM(m_Friend.DratavanID);

                // Called once straight away to set the initial status; the handler ignores the
                // count and uses the friend's own online flags.
                OnOnlineChangeCount(FriendsManager.OnlineCount);
                m_Badge.gameObject.SetActive(false);
                m_Friend.UserEntry.AddKeys(BadgeUserEntries);

                // The callback captures this userId, so UpdateBadge can tell whether the header
                // has moved on to another friend before the profile returns.
                WebServices.GetProfile(new WebServices.ProfileGetConfig
                {
                    DratavanId = m_Friend.UserID,
                    Person = m_Friend,
                    Widgets = new List<Person.ProfileWidget>()
                    {
                        m_Friend.Exp,
                        m_Friend.UserEntry
                    },
                    Callback = (success) => UpdateBadge(success, userId)
                });
            }
        }

        private void LoadGroupData()
        {
            m_TxtName.text = m_Thread.Name;
            m_ThreadIcon.SetupGroup(m_Thread.ThreadData?.icon_colors);
            m_ImgOnline.SetActive(false);

            SetThreadUserCount();
        }

        private void SetThreadUserCount()
        {
            // A null or empty roster hides the status line; otherwise three users, for example,
            // replace <COUNT> with "3" in the localised text, shown in grey.
            if (m_Thread.UserList != null && m_Thread.UserList.Count > 0)
            {
                m_TxtStatus.text = LocalisationKeys.ChatAvakinCount.LocaliseWithReplacement("<COUNT>",
                    m_Thread.UserList.Count.ToString());
                m_TxtStatus.color = Color.grey;
                m_TxtStatus.gameObject.SetActive(true);
            }
            else
            {
                m_TxtStatus.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Switches between the status line and the typing text: no typers shows the status, one
        /// typer shows that member's name, and two or more show a count.
        /// </summary>
        private void UpdateIsTyping()
        {
            var typingUserList = m_Thread.ChatTyping.TypingDataUserList;

            if (typingUserList == null || typingUserList.Count == 0)
            {
                m_GoStatus.SetActive(true);
                m_TxtIsTyping.gameObject.SetActive(false);
                return;
            }

            m_GoStatus.SetActive(false);

            if (typingUserList.Count == 1)
            {
                // The typer is resolved by chat id; a member the chat manager does not return
                // falls back to the generic typing text.
                var chatMem = Services.LibChatManager.ChatManager.GetMember(typingUserList[0].ChatId);
                if (chatMem != null)
                {
                    // Clears any registered <USERNAME> replacement before fetching the text; the
                    // placeholder is then filled below by the processed-text factory with this
                    // member's name.
                    Brivator.Localisation.RemoveReplacement("<USERNAME>");
                    var localizedText = Brivator.Localisation.GetText("Chat_IsTypingSingle");
                    // The processed name is preferred when the lookup produced one.
                    var typingUserName = chatMem.ProcessedUserName ?? chatMem.UserName;

                    var processedText = GARRAREX.UI.Data.ProcessedTextFactory.GetProcessedTextWithReplacements(localizedText, new KeyValuePair<string, string>("<USERNAME>", typingUserName));

                    m_TxtIsTyping.SetProcessedText(processedText);
                }
                else
                {
                    m_TxtIsTyping.text = LocalisationKeys.ChatIsTypingDefault.Localise();
                }
            }
            else
            {
                // For example, two typers replace <COUNT> with "2".
                m_TxtIsTyping.text = LocalisationKeys.ChatIsTypingMulti.LocaliseWithReplacement("<COUNT>",
                    typingUserList.Count.ToString());
            }

            m_TxtIsTyping.gameObject.SetActive(true);
        }

        //===========================================================================================
        //  UPDATE
        //===========================================================================================
        private void OnOnlineChangeCount(int count)
        {
            // Returns for group threads, where no friend is set.
            if (m_Friend == null) return;

            m_TxtStatus.gameObject.SetActive(true);
            // Being in the same scene counts as online; otherwise the grey last-seen text is shown
            // and the online dot hidden.
            if (m_Friend.Online || m_Friend.IsInSameScene)
            {
                m_TxtStatus.text = Brivator.Localisation.GetText("Online");
                m_TxtStatus.color = new Color(0, 1, 0.59f);
                m_ImgOnline.SetActive(true);
            }
            else
            {
                m_TxtStatus.text = m_Friend.LastSeenString;
                m_TxtStatus.color = Color.grey;
                m_ImgOnline.SetActive(false);
            }
        }

        private void OnNameRetrieved()
        {
            if (m_Friend == null) return;

            // The processed nickname is preferred, with the raw nickname passed alongside it;
            // without one, the raw nickname is set as plain text.
            if (m_Friend.ProcessedNickname != null) m_TxtName.SetProcessedText(m_Friend.ProcessedNickname, null, false, m_Friend.Nickname);
            else m_TxtName.text = m_Friend.Nickname;
        }

        private void UpdateBadge(bool success, long userId)
        {
            // Drops failed requests and any response that arrives after CleanUp or after the
            // header switched to another user.
            if (!success || m_Friend == null || userId != m_Friend.UserID) return;

            Services.Shop.GetItemAsync(m_Friend.UserEntry.CurrentBadgeId, (future) =>
            {
                // Checked again because the shop lookup is also asynchronous and the header may
                // have changed meanwhile.
                if (m_Friend == null || userId != m_Friend.UserID) return;
                var item = future.Get();
                // Shown only when the item exists, levelled from the friend's experience.
                m_Badge.gameObject.SetActive(item != null);
                if (item != null) m_Badge.Initialise(item, m_Friend.Exp.Level);
            });
        }

        //===========================================================================================
        //  MISC
        //===========================================================================================
        private void OnDestroy()
        {
            // Stops the looping colour tween started in Awake before the text object goes away.
            m_TxtIsTyping.DOKill();
            CleanUp();
        }

        private void CleanUp()
        {
            // Removing a handler that was never added has no effect, so this can run on the first
            // Initialise and for group threads.
            FriendsManager.OnOnlineCountChanged -= OnOnlineChangeCount;

            m_ThreadIcon.Unload();
            m_Badge.gameObject.SetActive(false);

            m_Friend = null;

            // m_Thread is null on the first Initialise, hence the null-conditional check.
            if (m_Thread?.OnUpdateAction != null) m_Thread.OnUpdateAction -= OnUpdateAction;
            m_Thread = null;
        }
    }

    /// <summary>
    /// Scroll data for one person cell with a fixed height of 128 and the "Person" cell id.
    /// </summary>
    public class ChatFriendCellDataWrapper : SelectablePersonScrollData
    {
        private const float CellHeight = 128;
        private const string CellId = "Person";
        public bool IsUser { get; }

        public ChatFriendCellDataWrapper(string id, Friend person) : base(id, person, CellHeight, CellId)
        {
            // True when the wrapped person is the local user.
            IsUser = person.UserID == Services.User.UserID;
        }
    }
}
