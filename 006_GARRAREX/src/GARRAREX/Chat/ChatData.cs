/*
 * Holds one chat message for display: its sender, text, colour and reactions, plus extra data for
 * private or system messages kept in separate helper objects. A message arrives in one of two
 * ways. The first constructor takes a server dictionary and passes it to Deserialize; the second
 * takes ready values. Later server edits go through ModifiyData, which applies only newer
 * revisions and either re-runs Deserialize or flags the entry for deletion. SetMessage keeps the
 * text, its processed form and the emoji-only flag in step. Temporary messages fade out on a timer
 * that starts the first time FadeAlpha is read or StartFade is called.
 */
namespace GARRAREX.Chat
{
    using UI.Data;
    using UI.Emoji;
    using Utils.Extensions;
    
    using UnityEngine;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CC0092")]
    [System.Serializable]
    public class ChatData
    {
        public Valmetix.ChatTranslationState ValmetixTranslation { get; set; }
        public Valmetix.VoiceMemoState ValmetixVoiceMemo { get; set; }

        public string UID
        {
            get
            {
                return m_UID;
            }
        }

        public string UserID
        {
            get
            {
                return m_UserID;
            }
        }

        public bool IsOwner
        {
            get
            {
                // True when the sender ID matches the local user's SouqaID; the first constructor
                // uses this to pick the sender colour.
                return m_UserID.Equals(Services.User.SouqaID);
            }
        }

        public string UserName
        {
            get
            {
                return m_UserName;
            }
        }

        public string ProcessedUserName
        {
            get
            {
                return m_ProcessedUserName;
            }
        }

        public bool IsMod
        {
            get
            {
                return m_IsMod;
            }
            set
            {
                m_IsMod = value;
            }
        }

        public bool IsBot
        {
            get
            {
                return m_IsBot;
            }
            set
            {
                m_IsBot = value;
            }
        }

        public bool IsForgedSender { get; private set; }

        public string Message
        {
            get
            {
                return m_Message;
            }

            set
            {
                m_Message = value;
            }
        }

        public eChatType ChatType { get; set; }

        public Color? Colour
        {
            get
            {
                // A forged-sender override colour, set in Deserialize, wins over the normal
                // colour. The setter only changes the normal colour, so while an override exists
                // the new value stays hidden even though Modified is still set.
                return m_OverrideColor.HasValue ? m_OverrideColor : m_Color;
            }

            set
            {
                m_Color = value;
                Modified = true;
            }
        }

        /// <summary>
        /// Set only from the "cg" entry; a later payload without "cg" keeps the current group.
        /// </summary>
        public string NodeGroupID { get; private set; }

        // ===================================================================
        // BEGIN - Private Chat Data Members
        // ===================================================================
        public string RecipientId
        {
            get
            {
                // Non-private messages have no private data and report an empty recipient here,
                // while ProcessedRecipientName below reports null instead.
                return (m_PrivateData == null) ? string.Empty : m_PrivateData.RecipientId;
            }
        }

        public string RecipientName
        {
            get
            {
                return (m_PrivateData == null) ? string.Empty : m_PrivateData.RecipientName;
            }
        }

        public string ProcessedRecipientName
        {
            get
            {
                return (m_PrivateData == null) ? null : m_PrivateData.ProcessedRecipientName;
            }
        }

        public bool FocusFlag
        {
            get
            {
                return (m_PrivateData == null) ? false : m_PrivateData.FocusFlag;
            }
        }
        // ===================================================================
        // END - Private Chat Data Members
        // ===================================================================

        public System.DateTime ReceivedTime
        {
            get
            {
                return m_ReceivedTime;
            }
        }

        public string TimeString
        {
            get
            {
                // TimeString comes from the private data, so public and system messages return an
                // empty string.
                return (m_PrivateData == null) ? string.Empty : m_PrivateData.TimeString;
            }
        }

        public ChatReaction Reaction
        {
            get
            {
                return m_Reaction;
            }
        }

        public string ReactionGroup
        {
            get
            {
                return m_ReactionGroup;
            }
        }

        // ===================================================================
        // BEGIN - System Chat Data Members
        // ===================================================================
        public ChatSystemData.eServerWarnings ServerWarning
        {
            get
            {
                // Only the second constructor creates system data, and only for a non-empty
                // warning, so messages built from a server dictionary always report None.
                return (m_SystemData == null) ? ChatSystemData.eServerWarnings.None : m_SystemData.ServerWarning;
            }
        }

        public bool Passive
        {
            get
            {
                return (m_SystemData == null) ? false : m_SystemData.Passive;
            }
        }

        public bool IsTemporary { get; set; }
        // ===================================================================
        // END - System Chat Data Members
        // ===================================================================

        public bool DeleteEntry { get; set; }
        public bool Modified { get; set; }
        public bool IsHistory { get; set; }

        public float FadeAlpha
        {
            get
            {
                // Reading this property has a side effect: for a temporary message the first read
                // starts the fade timer.
                return this.CalculateFade();
            }
        }

        public UIChatMsg.ChatCellData CellData { get; set; }

        public bool IsEmojiOnly
        {
            get
            {
                return m_IsEmojiOnly;
            }
        }

        public ProcessedText PreprocessedMessage
        {
            get
            {
                return m_PreprocessedMessage;
            }
        }

        public bool DisplayName { get; set; }
        public bool Displayed { get; set; }
        string m_UID = string.Empty;

        const float FADE_WAIT_TIME = 10f;
        const float FADE_OUT_TIME = 1f;

        /// <summary>
        /// Last applied edit revision; starting at -1 lets the first edit with revision 0 or more
        /// through.
        /// </summary>
        int m_Revision = -1;

        string m_UserID = string.Empty;
        string m_UserName = string.Empty;
        string m_ProcessedUserName;

        bool m_IsMod = false;
        bool m_IsBot = false;

        string m_Message = string.Empty;
        string m_ReactionGroup = string.Empty;

        // Private Chat Data
        ChatPrivateData m_PrivateData;

        // System Chat Data
        ChatSystemData m_SystemData;
        ChatReaction m_Reaction;
        Color? m_Color;
        Color? m_OverrideColor;

        System.DateTime m_ReceivedTime;
        /// <summary>
        /// Null until the fade starts; CalculateFade and StartFade set it.
        /// </summary>
        float? m_FadeStart;

        /// <summary>
        /// The processed text and the emoji-only flag are left out of serialization and are only
        /// set through SetMessage.
        /// </summary>
        [System.NonSerialized]
        ProcessedText m_PreprocessedMessage;

        [System.NonSerialized]
        bool m_IsEmojiOnly;

        public ChatData(
            string userID,
            string recipientID,
            eChatType type,
            System.Collections.Generic.Dictionary<string, object> data)
        {
            m_UserID = userID;
            m_UserName = string.Empty;
            this.ChatType = type;
            m_ReceivedTime = System.DateTime.Now;

            
            // The colour depends on the sender. The local user gets the configured chat colour.
            // Others get the custom colour of their action controller, whose name tag also gets
            // its chat indicator turned on. Without a controller, a colour is made from the "h"
            // hash entry, and white is used if that is absent.
            if (!this.IsOwner)
            {
                var info = Services.LifeClient.GetActionController(userID);
                if (info != null)
                {
                    info.NameTag.SetChatIndicator(true);
                    m_Color = info.GetCustomColor();
                }
                else
                {
                    int hash;
                    if (data.GetValidEntry("h", out hash, 0))
                    {
                        m_Color = hash.IntToColor();
                    }
                    else
                    {
                        m_Color = Color.white;
                    }
                }
            }
            else
            {
                m_Color = LifeSettings.ChatColour;
            }

            
            // Deserialize runs after the colour is chosen, so any forged-sender override it sets
            // sits on top of that colour.
            Deserialize(data);

            // Bot and moderator flags come from the client's user data as non-zero checks and stay
            // false for unknown users. IsBot must be set here, before the switch below reads it.
            var userData = Services.LifeClient.GetUserData(userID);
            if (userData != null)
            {
                IsBot = userData.Bot != 0;
                IsMod = userData.Moderator != 0;
            }
            else
            {
                IsBot = false;
                IsMod = false;
            }

#pragma warning disable CC0022
            switch (this.ChatType)
            {
                case eChatType.Private:
                    m_PrivateData = new ChatPrivateData();
                    // The "af" entry is read only for bot senders; for anyone else the private
                    // data gets false.
                    bool AskForTranslation = false;
                    if (IsBot)
                    {
                        data.GetValidEntry("af", out AskForTranslation, false);
                    }
                    m_PrivateData.SetData(recipientID, AskForTranslation);
                    break;
            }

            // Clears a reaction group the client has no reactions for, leaving it empty.
            this.ValidateReactionGroup();
#pragma warning restore CC0022
        }

        public ChatData(
            string userID,
            string userName,
            string message,
            Color colour,
            eChatType type = eChatType.Public,
            string lServerWarning = "",
            string processedUserName = null,
            ProcessedText? processedMessage = null)
        {
            m_UserID = userID;
            m_UserName = userName;
            m_ProcessedUserName = processedUserName;
            // SetMessage builds the processed text, unless one is passed in, and works out the
            // emoji-only flag.
            SetMessage(message, processedMessage);

            m_Color = colour;
            ChatType = type;
            DisplayName = true;

            IsMod = false;
            IsBot = false;
            Modified = false;

            // Only system messages start out temporary and so fade out; the property can be
            // changed afterwards.
            IsTemporary = this.ChatType == eChatType.System;
            Displayed = false;

            m_ReceivedTime = System.DateTime.Now;

            // Server-warning data exists only when a warning string is given; otherwise
            // ServerWarning reads None and Passive reads false.
            if (!string.IsNullOrEmpty(lServerWarning))
            {
                m_SystemData = new ChatSystemData(lServerWarning);
            }
        }

        /// <summary>
        /// Replaces both names together; leaving out processedUserName clears any processed name.
        /// </summary>
        public void UpdateName(string userName, string processedUserName = null)
        {
            m_UserName = userName;
            m_ProcessedUserName = processedUserName;
        }

        public void ModifiyData(System.Collections.Generic.Dictionary<string, object> modData)
        {
            if (modData == null || modData.Count <= 0)
            {
                return;
            }

            // An edit needs a "rev" entry greater than the last applied one. With m_Revision at 3,
            // rev 3 is ignored and rev 4 is applied. Payloads without "rev" are ignored.
            int revision = -1;
            if (modData.GetValidEntry("rev", out revision, 0))
            {
                if (m_Revision < revision)
                {
                    m_Revision = revision;

                    string jsonString = string.Empty;
                    // The "m" entry holds Base64 text that decodes to JSON, which is parsed into a
                    // dictionary for Deserialize. Modified is set after Deserialize because
                    // Deserialize resets it to false.
                    if (modData.GetValidEntry("m", out jsonString, null) && !string.IsNullOrEmpty(jsonString))
                    {
                        this.Deserialize(LifeCompression.DecodeBase64(jsonString).GetJsonData());
                        Modified = true;
                    }
                    else
                    {
                        // A newer revision with no message body is treated as a removal, so the
                        // entry is flagged for deletion.
                        DeleteEntry = true;
                    }
                }
            }
        }

        private void Deserialize(System.Collections.Generic.Dictionary<string, object> data)
        {
            if (data == null || 0 >= data.Count)
            {
                return;
            }

            // The raw name comes from the payload and the processed name is cleared. The lookup
            // callback fills the processed name in, possibly later, but only if the looked-up name
            // still equals m_UserName at that moment. A result for a name that has since changed
            // is therefore dropped.
            m_UserName = Services.LifeClient.ExtractUserName(m_UserID, data);
            m_ProcessedUserName = null;
            Services.Username.LookUp(m_UserID, future => {
                if (future.IsSuccess)
                {
                    if (future.Get().Name.Equals(m_UserName))
                    {
                        m_ProcessedUserName = future.Get().ProcessedName;
                    }
                }
            });

            // Passing the current m_UID as the fallback keeps the existing ID when an edit leaves
            // out "uid".
            data.GetValidEntry("uid", out m_UID, m_UID);

            string tempMsg = string.Empty;
            data.GetValidEntry("m", out tempMsg, string.Empty);
            SetMessage(tempMsg);

            bool forgedSender = false;
            // When "forged_sender" is present, its value is stored and an "h" hash, if given,
            // becomes the override colour; without "h" the previous override stays. When the key
            // is absent, both the flag and the override are cleared.
            if (data.GetValidEntry("forged_sender", out forgedSender, false))
            {
                IsForgedSender = forgedSender;

                int hash = 0;
                if (data.GetValidEntry("h", out hash, 0))
                {
                    m_OverrideColor = hash.IntToColor();
                }
            }
            else
            {
                IsForgedSender = false;
                m_OverrideColor = null;
            }

            string tempStr = string.Empty;

            if (data.GetValidEntry("cg", out tempStr, NodeGroupID))
            {
               NodeGroupID = tempStr;
            }

            // Every load through here counts as unmodified; ModifiyData sets the flag again
            // afterwards.
            Modified = false;

            m_ReactionGroup = string.Empty;
            // The group is reset before reading, with "default" passed as the fallback value. The
            // first constructor later checks the group against the client's known reactions.
            data.GetValidEntry("reaction_group", out m_ReactionGroup, "default");

            if (data.HasValidKey("reactions"))
            {
                // Reactions are rebuilt from the whole payload only when a "reactions" key is
                // present; otherwise the previous reaction data is kept.
                m_Reaction = new ChatReaction(data);
            }

            // The current translation state is passed to the reader, while voice-memo state is
            // read from this payload alone.
            ValmetixTranslation = Valmetix.ChatTranslation.Read(data, ValmetixTranslation);
            ValmetixVoiceMemo = Valmetix.VoiceMemo.Read(data);
            // A voice memo replaces the text with a label made from its duration, which also
            // recomputes the processed text and the emoji-only flag.
            if (ValmetixVoiceMemo != null)
            {
                SetMessage(Valmetix.VoiceMemo.Label(ValmetixVoiceMemo.DurationMs));
            }
        }

        private void ValidateReactionGroup()
        {
            if (!string.IsNullOrEmpty(m_ReactionGroup))
            {
                if (Services.LifeClient.ChatReactions == null || !Services.LifeClient.ChatReactions.HasReactions(m_ReactionGroup))
                {
                    m_ReactionGroup = string.Empty;
                }
            }
        }

        private void SetMessage(string message, ProcessedText? processedMessage = null)
        {
            m_Message = message;
            m_PreprocessedMessage = processedMessage ?? ProcessedTextFactory.GetProcessedText(message);

            // A message is emoji-only when nothing but whitespace remains after the found emoji
            // are removed. Two emoji separated by a space count; "hi" plus an emoji does not. Text
            // with no emoji replacements is never emoji-only.
            if (m_PreprocessedMessage.EmojiReplacements != null && m_PreprocessedMessage.EmojiReplacements.Count > 0)
            {
                string removedEmojis = Services.UIManager.EmojiHandler.RemoveEmojis(
                    m_Message,
                    m_PreprocessedMessage.EmojiReplacements);
                m_IsEmojiOnly = StringExtension.IsNullOrWhiteSpace(removedEmojis);
            }
            else
            {
                m_IsEmojiOnly = false;
            }
        }

        /// <summary>
        /// Returns the alpha for a temporary message. It is 1 for the first FADE_WAIT_TIME (10)
        /// seconds after the fade starts, then drops linearly to 0 over one second, then stays 0.
        /// For example, 10.25 s after the start gives 1 - 0.25 = 0.75, and 11.5 s gives 0.
        /// Non-temporary messages always return 1.
        /// </summary>
        private float CalculateFade()
        {
            // Check Immunity
            if (!this.IsTemporary)
            {
                return 1f;
            }

            // Is Fading?
            if (m_FadeStart == null)
            {
                // With no start time yet, this first read starts the timer, so the wait counts
                // from here rather than from when the message arrived.
                m_FadeStart = Time.realtimeSinceStartup;
                return 1f;
            }

            // Within Fade Wait
            if (Time.realtimeSinceStartup - m_FadeStart < FADE_WAIT_TIME)
            {
                return 1f;
            }

            // Within Fade Out
            if (Time.realtimeSinceStartup - (m_FadeStart + FADE_WAIT_TIME) < 1f)
            {
                return 1f - ((Time.realtimeSinceStartup - (m_FadeStart.Value + FADE_WAIT_TIME)) / 1f);
            }

            return 0f;
        }

        /// <summary>
        /// Restarts the timer even if a fade is already under way, which gives the full wait again;
        /// does nothing for non-temporary messages.
        /// </summary>
        public void StartFade()
        {
            if (!this.IsTemporary)
            {
                return;
            }

            m_FadeStart = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// True only once the timer has started and more than 11 seconds (the wait plus one second)
        /// have passed. A temporary message whose alpha was never read and whose StartFade was
        /// never called reports false.
        /// </summary>
        public bool HasFadeComplete()
        {
            return (m_FadeStart != null) && (Time.realtimeSinceStartup > m_FadeStart + FADE_WAIT_TIME  + 1f);
        }
    }
}
