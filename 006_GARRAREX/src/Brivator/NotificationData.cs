/*
 * Carries the data for one notification: its kind, fixed at construction along with an optional
 * panel override, plus settable text fields such as nickname, message, links and media URLs. Raw
 * NickName and Message each pair with a Processed copy that the class only stores. Assigning the
 * raw value resets its copy to null, so whoever fills the processed text must rebuild it after
 * each change. Text fields start empty, except MailID, which starts as "-1".
 */
using System;
using GARRAREX.UI.Panels;

namespace Brivator
{
        public class NotificationData
        {
                /// <summary>
                /// Members after NONE take implicit values in declaration order (Message is 1,
                /// Invite 2, and so on), so inserting a member anywhere but the end shifts the
                /// number of every later one.
                /// </summary>
                public enum eNotificationType
                {
                        NONE = 0,
                        Message,
                        Invite,
                        Gift,
                        Reward,
                        FriendsOnlineStart,
                        FriendOnline,
                        FriendJoinRoom,
                        FriendRequestAccepted,
                        FriendRequestReceived,
                        Tapjoy,
                        IAP,
                        InteractionGift,
                        InteractionGiftResponse,
                        InteractionAnim,
                        InteractionAnimResponse,
                        General,
                        FacebookUploadSucceed,
                        FacebookUploadFailed,
                        Fashion,
                        DailyBonus,
                        Goal,
                        Groups,
                        ChatMessage,
                        DailyTask,
                        AgeVerification,
                        GroupsChat,
                        SteamSubscriptionEnded,
                        IAPOfferExpiring,
                }

                public enum eTag
                {
                        None = 0,
                        //[Notification has no meaningful action to the backend, so should not be Re-synced]
                        SceneOnly,
                }

                private eNotificationType m_Type;
                /// <summary>
                /// The setter is private and only the constructor calls it, so a notification's
                /// kind cannot change after it is built.
                /// </summary>
                public eNotificationType Type
                {
                        get { return m_Type; }
                        private set { m_Type = value; }
                }

                private int m_Seconds;
                public int Seconds
                {
                        get { return m_Seconds; }
                        set { m_Seconds = value; }
                }


                /// <summary>
                /// Starts as "-1" rather than the empty string the other text fields use, so an
                /// instance whose MailID was never assigned reports "-1".
                /// </summary>
                private string m_MailID = "-1";

                public string MailID
                {
                        get { return m_MailID; }
                        set { m_MailID = value; }
                }


                private string m_SouqaID = "";
                public string SouqaID
                {
                        get { return m_SouqaID; }
                        set { m_SouqaID = value; }
                }
                

                private string m_NickName = "";

                public string NickName
                {
                        get { return m_NickName; }
                        set
                        {
                                m_NickName = value;

                                // Dropping the cached copy keeps stale text from surviving a
                                // change: after NickName "A" and a rendered ProcessedNickname,
                                // assigning NickName "B" leaves ProcessedNickname null until
                                // someone rebuilds it.
                                m_ProcessedNickname = null;
                        }
                }

                /// <summary>
                /// Null on a new instance; nothing in this class derives it from NickName, it only
                /// holds what callers assign.
                /// </summary>
                private string m_ProcessedNickname;
                public string ProcessedNickname
                {
                        get { return m_ProcessedNickname; }
                        set { m_ProcessedNickname = value; }
                }

                private string m_JoinData = "";

                public string JoinData
                {
                        get { return m_JoinData; }
                        set { m_JoinData = value; }
                }

                private string m_Message = "";

                public string Message
                {
                        get { return m_Message; }
                        set
                        {
                                m_Message = value;
                                // Same reset as NickName: any new Message, even an identical one,
                                // discards the previously processed text.
                                m_ProcessedMessage = null;
                        }
                }
                private string m_ProcessedMessage;
                public string ProcessedMessage
                {
                        get { return m_ProcessedMessage; }
                        set { m_ProcessedMessage = value; }
                }

                private string m_DeeplLink = "";

                public string Deeplink
                {
                        get { return m_DeeplLink; }
                        set { m_DeeplLink = value; }
                }

                private string m_AudioUrl = "";

                public string AudioUrl
                {
                        get { return m_AudioUrl; }
                        set { m_AudioUrl = value; }
                }

                private string m_ImageUrl = "";

                public string ImageUrl
                {
                        get { return m_ImageUrl; }
                        set { m_ImageUrl = value; }
                }

                private string m_SongName = "";

                public string SongName
                {
                        get { return m_SongName; }
                        set { m_SongName = value; }
                }

                /// <summary>
                /// As an enum auto-property it starts at None (0) unless a caller assigns
                /// SceneOnly.
                /// </summary>
                public eTag Tag { get; set; }

                /// <summary>
                /// Get-only, so only the constructor can set it; it stays null when the optional
                /// argument is left out.
                /// </summary>
                public Panel_Notification PanelOverride { get; }

                public NotificationData(eNotificationType lType, Panel_Notification panelOverride = null)
                {
                        Type = lType;
                        PanelOverride = panelOverride;
                }
        };
}
