/*
 * Parses one join request to a group from a server dictionary and tracks its status. The status
 * starts as PENDING and can be changed later through SetStatus.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class GroupRequest
    {
        public enum State
        {
            APPROVED,
            REJECTED,
            WITHDRAWN,
            PENDING
        }

        public State Status { get; private set; } = State.PENDING;

        public string JoinRequestId { get; }
        public string GroupId { get; }
        public long UserId { get; }
        /// <summary>
        /// A missing user_id leaves UserId at 0, which this reports as false.
        /// </summary>
        public bool HasUserId => UserId > 0;
        
        public DateTime SentAt { get; }

        public GroupRequest(IDictionary<string, object> data)
        {
            if (data.GetValidEntry(key: "id", out string id))
            {
                JoinRequestId = id;
            }

            if (data.GetValidEntry(key: "clan_id", out string clanId))
            {
                GroupId = clanId;
            }

            if (data.GetValidEntry(key: "user_id", out long userId))
            {
                UserId = userId;
            }

            // A status text that is missing or is not an exact State name leaves the PENDING
            // default.
            if (data.GetValidEntry(key: "status", out string status) && Enum.TryParse(status, out State state))
            {
                Status = state;
            }

            if (data.GetValidEntry(key: "sent_at", out string sentAt))
            {
                SentAt = GroupManager.ConvertTimeStamp(sentAt);
            }
            else
            {
                // Without a sent_at value, the request is stamped with the current server time.
                SentAt = WebService.WebServices.ServerTime;
            }
        }

        public void SetStatus(State status) => Status = status;
    }
}
