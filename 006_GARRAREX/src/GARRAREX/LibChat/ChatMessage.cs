/*
 * A message entry in the chat history holding the sender's id as a string, the text and display
 * flags. Animate always starts true, while the text and the deleted and edited flags stay settable
 * so an entry can be updated in place.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatMessage : ChatAction
    {
        public string UserId { get; }
        public bool DisplayTime { get; set; }
        public bool Animate { get; set; }
        public string Message { get; set; }
        public bool Deleted { get; set; }
        public bool Edited { get; set; }

        public ChatMessage(long id, string userId, string message, DateTime dateTime, bool displayTime, bool deleted, bool edited) : base(id,
            eAction.Message, dateTime)
        {
            UserId = userId;
            Message = message;
            DisplayTime = displayTime;
            Animate = true;
            Deleted = deleted;
            Edited = edited;
        }
    }
}
