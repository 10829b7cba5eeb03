/*
 * Base for group chat entries: it stores the type and reads "id", "date" and the nested "data"
 * dictionary from the raw entry. Id and Date stay -1 when their entries are absent, and Data stays
 * null when no "data" dictionary is found.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public abstract class GroupChatBaseData
    {
        /// <summary>
        ///     Messages types in the group chat
        /// </summary>
        public enum eType
        {
            msg,
            admin,
            joined,
            leave
        }

        public long Id { get; } = -1;
        public long Date { get; } = -1;
        public eType Type { get; }
        protected Dictionary<string, object> Data { get; }

        protected GroupChatBaseData(eType type, IDictionary<string, object> data)
        {
            Type = type;
            if (data.GetValidEntry("id", out long id)) { Id = id; }

            if (data.GetValidEntry("date", out long date)) { Date = date; }
            if (data.GetValidEntry("data", out Dictionary<string, object> msgData)) { Data = msgData; }
        }
    }
}
