/*
 * A removal entry in the chat history listing removed members; AddUser skips a member already
 * listed, compared by reference.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.LibChat
{
    public class ChatRemoved : ChatAction
    {
        public List<ChatMember> Users { get; }

        public ChatRemoved(long id, DateTime dateTime) : base(id, eAction.PlayerRemoved, dateTime)
        {
            Users = new List<ChatMember>(1);
        }

        public void AddUser(ChatMember chatMember)
        {
            if (!Users.Contains(chatMember)) Users.Add(chatMember);
        }
    }
}
