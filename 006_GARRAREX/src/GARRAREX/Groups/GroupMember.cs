/*
 * Holds one group member's id, join time and role, and fetches their display name on demand
 * through the username service. GetUserName runs at most one lookup at a time. Callers who arrive
 * while it is in flight are chained onto a shared delegate. UserNameLookUpCallback then fires that
 * delegate and clears it together with the pending future. Members built with the OWNER role start
 * the lookup as soon as they are constructed.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class GroupMember
    {
        public enum GroupRole
        {
            OWNER,
            ADMIN,
            MODERATOR,
            MEMBER,
            NOT_A_MEMBER
        }

        public long UserId { get; }
        /// <summary>
        /// This is checked against the signed-in user id on each read, so it is not fixed at
        /// construction.
        /// </summary>
        public bool IsUser => Services.User.UserID == UserId;
        public DateTime JoinedAt { get; }

        public GroupRole GroupRoll { get; private set; }

        public string UserName { get; private set; }
        public string UserNameProcessed { get; private set; }
        private Future<UsernameService.UsernameData> UserNameProcessing { get; set; }
        private Action UserNameCallback { get; set; }

        public GroupMember(long id, DateTime joinedAt, GroupRole groupRoll)
        {
            UserId = id;
            JoinedAt = joinedAt;
            GroupRoll = groupRoll;

            if (GroupRoll == GroupRole.OWNER)
            {
                GetUserName(null);
            }
        }

        /// <summary>
        /// Keys that are absent or fail GetValidEntry leave the defaults: UserId 0 and JoinedAt as
        /// default(DateTime).
        /// </summary>
        public GroupMember(IDictionary<string, object> data)
        {
            if (data.GetValidEntry(key: "user_id", out long id))
            {
                UserId = id;
            }

            if (data.GetValidEntry(key: "joined_at", out string joinedAt))
            {
                JoinedAt = GroupManager.ConvertTimeStamp(joinedAt);
            }

            GroupRoll = DeserializeGroupRole(data);

            if (GroupRoll == GroupRole.OWNER)
            {
                GetUserName(null);
            }
        }

        /// <summary>
        /// Returns true only when the role actually changed, so callers can skip a refresh when the
        /// same role is set again.
        /// </summary>
        public bool SetGroupRoll(GroupRole roll)
        {
            if (GroupRoll == roll)
            {
                return false;
            }

            GroupRoll = roll;
            return true;
        }
        
        /// <summary>
        /// A known name invokes the callback at once. A lookup already in flight just gains this
        /// callback. Otherwise the callback becomes the only waiter and a new lookup starts.
        /// </summary>
        public void GetUserName(Action callback)
        {
            if (string.IsNullOrEmpty(UserName))
            {
                if (UserNameProcessing != null)
                {
                    UserNameCallback += callback;
                    return;
                }
                
                UserNameCallback = callback;
                UserNameProcessing = Services.Username.LookUp(UserId.ToString(), UserNameLookUpCallback);
            }
            else
            {
                callback.AttemptInvoke();
            }
        }

        public void RetractUserNameCallback(Action callback)
        {
            UserNameCallback -= callback;
        }

        private void UserNameLookUpCallback(Future<UsernameService.UsernameData> future)
        {
            // On failure UserName stays empty, so the next GetUserName call starts a fresh lookup.
            if (future.IsSuccess)
            {
                UserName = future.Get().Name;
                UserNameProcessed = future.Get().ProcessedName;
            }
            
            // Waiters fire whether or not the lookup succeeded. Clearing both fields afterwards
            // lets a later call start over.
            UserNameCallback.AttemptInvoke();
            UserNameCallback = null;
            UserNameProcessing = null;
        }

        public static GroupRole DeserializeGroupRole(IDictionary<string, object> data)
        {
            if (data.GetValidEntry(key: "role", out string role))
            {
                // The role text must match a GroupRole name exactly, for example "ADMIN".
                return (GroupRole)Enum.Parse(typeof(GroupRole), role);
            }

            return GroupRole.NOT_A_MEMBER;
        }
    }
}
