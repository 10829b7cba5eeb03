/*
 * Represents one chat participant with an optional user id, a chat id and a display colour, and
 * fills in its name asynchronously. When a user id is given, the constructor starts a username
 * lookup. Its callback marks the lookup finished and, on success, stores the raw and processed
 * names and notifies OnNameUpdated once. GetUserName returns at once when a name is known;
 * otherwise it waits until a name arrives, the lookup ends or there is no id.
 */
using System;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.LibChat
{
    public class ChatMember
    {
        public long? UserId { get; }
        public string ChatId { get; }
        public string UserName { get; private set; }
        public string ProcessedUserName { get; private set; }
        public Color Color { get; private set; }
        public bool IsPlayer { get; }
        public bool HasUserName => !string.IsNullOrEmpty(UserName);
        public Action<string, string> OnNameUpdated ;
        private bool _lookupFinished;

        public ChatMember(long? userId, string chatId, Color color)
        {
            UserId = userId;
            ChatId = chatId;
            Color = color;
            IsPlayer = (Services.User.UserID == userId);

            if (string.IsNullOrEmpty(UserName) && userId != null) Services.Username.LookUp(userId.ToString(), OnUsernameLookup);
        }

        public void SetColor(Color color)
        {
            Color = color;
        }
        public async UniTask<string> GetUserName()
        {
            if (HasUserName)
            {
                return ProcessedUserName ?? UserName;
            }

            // With no user id or a failed lookup, this wait ends without a name.
            await UniTask.WaitUntil(() => HasUserName || _lookupFinished || UserId == null);
            return ProcessedUserName ?? UserName;
        }
        
        private void OnUsernameLookup(Future<UsernameService.UsernameData> response)
        {
            // Set before the success check, so a failed lookup still ends the wait in GetUserName.
            _lookupFinished = true;
            if (response != null && response.IsSuccess)
            {
                UserName = response.Get().Name;
                ProcessedUserName = response.Get().ProcessedName;
                OnNameUpdated.AttemptInvoke(UserName, ProcessedUserName);
                // Cleared after its single notification, releasing the subscribers.
                OnNameUpdated = null;
            }
        }
    }
}
