/*
 * Reads an admin chat entry's fields from the nested Data block. Admin entries take their text
 * from "msg", and joined or leave entries take the user id from "user". For joined and leave,
 * Message stays null until GroupChatAdmin builds and stores it.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    public class GroupChatAdminData : GroupChatBaseData
    {
        public string Message { get; set; }
        public long UserId { get; }
        public float ChatWidth { get; }

        public GroupChatAdminData(eType type, IDictionary<string, object> data)
            : base(type, data)
        {
            switch (Type)
            {
                case eType.admin:
                {
                    if (Data.GetValidEntry("msg", out string msg)) { Message = msg; }

                    break;
                }
                case eType.joined:
                case eType.leave:
                {
                    if (Data.GetValidEntry("user", out long user)) { UserId = user; }
                    break;
                }
            }
        }
    }
}
