/*
 * A join entry in the chat history listing the members who joined; AddUser skips a member already
 * listed, compared by reference.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.LibChat
{
    public class ChatJoin : ChatAction
    {
        public List<ChatMember> Users { get; }

        public ChatJoin(long id, DateTime dateTime) : base(id, eAction.PlayerJoin, dateTime)
        {
            Users = new List<ChatMember>(1);
        }

        public void AddUser(ChatMember chatMember)
        {
            if (!Users.Contains(chatMember)) Users.Add(chatMember);
        }
    }
}
