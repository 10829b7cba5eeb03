/*
 * Builds a group invite from a dictionary of entries. The user id and friend code are read from
 * the outer level. When an "invitation" key is present, the remaining fields are read from that
 * nested dictionary instead. A missing or unreadable entry leaves its property at the default
 * value. Merge refreshes the sender, token, send time and, when given, the friend code from
 * another invite.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Core;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class GroupInvite
    {
        public long UserID { get; }

        public string FriendCode { get; private set; }

        public string Token { get; private set; }

        public long SenderId { get; private set; }

        public long ReceiverId { get; }

        public string GroupId { get; }

        public DateTime SentAt { get; private set; }

        public GroupData.AgeVerifiedState AgeVerifiedState { get; private set; }

        public GroupInvite(IDictionary<string, object> data)
        {
            if (data.GetValidEntry("user_ids", out long id))
            {
                UserID = id;
            }

            if (data.GetValidEntry("friend_codes", out string code))
            {
                FriendCode = code;
            }

            if (data.HasValidKey("invitation"))
            {
                // Reassigning data sends every lookup below to the nested invitation. The two
                // outer keys have already been read above.
                data.GetValidEntry("invitation", out data);
            }

            // Invite Token
            if (data.GetValidEntry("id", out string token))
            {
                Token = token;
            }

            if (data.GetValidEntry("sender_id", out id))
            {
                SenderId = id;
            }

            if (data.GetValidEntry("receiver_id", out id))
            {
                ReceiverId = id;
            }

            if (data.GetValidEntry("clan_id", out string clanId))
            {
                GroupId = clanId;
            }

            // The string is matched to an AgeVerifiedState by name, and text that does not parse
            // leaves the default.
            if (data.GetValidEntry("clan_age_restricted", out string ageRestriction) && Enum.TryParse(ageRestriction, out GroupData.AgeVerifiedState state))
            {
                AgeVerifiedState = state;
            }

            if (data.GetValidEntry("sent_at", out string timeStamp))
            {
                SentAt = GroupManager.ConvertTimeStamp(timeStamp);
            }
        }

        /// <summary>
        /// UserID, ReceiverId and GroupId are get-only, so merging never changes which invite this
        /// is.
        /// </summary>
        public void Merge(GroupInvite copy)
        {
            SenderId = copy.SenderId;
            Token = copy.Token;
            SentAt = copy.SentAt;

            // An empty friend code in the copy does not overwrite the one already held.
            if (!string.IsNullOrEmpty(copy.FriendCode))
            {
                FriendCode = copy.FriendCode;
            }
        }
    }
}
