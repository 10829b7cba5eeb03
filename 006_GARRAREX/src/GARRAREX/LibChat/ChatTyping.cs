/*
 * Tracks which other chat users are typing in one ChatThread, giving each an expiry time on the
 * realtime clock. HandleIsTyping adds or refreshes an entry, and FinishedTyping removes one. Both
 * then prune expired entries, re-arm a single Timer for the next expiry and raise the thread's
 * IsTyping update. When that Timer fires, expired entries are pruned and the update is raised only
 * if something was removed. The Timer is then re-armed, and no new Timer is made once the list is
 * empty.
 */
using System.Collections.Generic;
using LibChat.API;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

namespace GARRAREX.LibChat
{
    public class ChatTyping
    {
        public class TypingData
        {
            public string ChatId { get; }
            public float TypeTime { get; set; }

            /// <summary>
            /// An entry counts as typing only while its expiry lies ahead of
            /// Time.realtimeSinceStartup.
            /// </summary>
            public bool IsValid => TypeTime > Time.realtimeSinceStartup;
            /// <summary>
            /// Seconds left before expiry; this goes negative once the entry has expired.
            /// </summary>
            public float CheckTime => TypeTime - Time.realtimeSinceStartup;
            public TypingData(string id, float time)
            {
                ChatId = id;
                TypeTime = time;
            }
        }

        public List<TypingData> TypingDataUserList { get; } = new List<TypingData>();
        private Timer _updateCheckTimer;
        private readonly ChatThread _chatThread;
        private readonly string _chatUserId;

        /// <summary>
        /// Expiry for a fresh typing event: at realtime 100 with IsTypingTime 5 this gives 106, so
        /// CheckTime at realtime 103 is 3.
        /// </summary>
        private static float GetCheckTime => Time.realtimeSinceStartup + Services.LibChatManager.ChatSettings.IsTypingTime + 1f;

        public ChatTyping(ChatThread chatThread)
        {
            _chatThread = chatThread;
            _chatUserId = Services.LibChatManager.GetPlayersChatId();
        }

        public void HandleIsTyping(TypingEvent arg)
        {
            if (arg != null
                && !string.IsNullOrEmpty(arg.UserId)
                && arg.UserId != _chatUserId)
            {
                //Handle specific event data
                var dataIndex = TypingDataUserList.FindIndex(data => data.ChatId == arg.UserId);
                // An existing entry is refreshed rather than duplicated, so each user appears at
                // most once.
                if (dataIndex != -1)
                    TypingDataUserList[dataIndex].TypeTime = GetCheckTime;
                else
                    TypingDataUserList.Add(new TypingData(arg.UserId, GetCheckTime));

                //Update chat thread that is typing list, dont update action
                UpdateEntries(false);

                //Restart timer
                SetUpdateTimer();

                // Raised even when nothing expired, because an entry was just added or refreshed;
                // UpdateEntries was called with false so the update is not raised twice.
                _chatThread.OnUpdateAction.AttemptInvoke(ChatThread.eUpdateType.IsTyping);
            }
        }

        public void FinishedTyping(string chatId)
        {
            if (!string.IsNullOrEmpty(chatId))
            {
                var dataIndex = TypingDataUserList.FindIndex(data => data.ChatId == chatId);
                if (dataIndex != -1)
                {
                    TypingDataUserList.RemoveAt(dataIndex);

                    UpdateEntries(false);
                    SetUpdateTimer();

                    _chatThread.OnUpdateAction.AttemptInvoke(ChatThread.eUpdateType.IsTyping);
                }
            }
        }

        private void UpdateEntries(bool updateAction)
        {
            bool hasRemovedIds = false;

            for (int i = 0; i < TypingDataUserList.Count; i++)
            {
                if (!TypingDataUserList[i].IsValid)
                {
                    hasRemovedIds = true;
                    TypingDataUserList.RemoveAt(i);
                    // Step back so the entry that RemoveAt shifted into slot i is also checked.
                    i--;
                }
            }

            if (hasRemovedIds && updateAction)
                _chatThread.OnUpdateAction.AttemptInvoke(ChatThread.eUpdateType.IsTyping);
        }

        private void SetUpdateTimer()
        {
            //If there is already an update timer stop it and set to null
            _updateCheckTimer?.Stop();
            _updateCheckTimer = null;

            //If there are no typing data entries do not start a timer
            if (TypingDataUserList == null || TypingDataUserList.Count == 0) return;

            //Find the timer that will have the earliest expiration
            float earliestExpiration = float.MaxValue;
            foreach (TypingData data in TypingDataUserList)
            {
                float checkTime = data.CheckTime;
                // Negative times belong to entries that expired after the last prune and are
                // skipped; if none is non-negative, the Timer gets float.MaxValue.
                if(checkTime >= 0 && checkTime < earliestExpiration)
                {
                    earliestExpiration = checkTime;
                }
            }

            _updateCheckTimer = new Timer(earliestExpiration, OnUpdateTimerFinished, Timer.eMode.TimeDelta);
        }

        private void OnUpdateTimerFinished(Timer timer)
        {
            UpdateEntries(true);
            SetUpdateTimer();
        }
    }
}
