/*
 * Data for one message row, holding its thread, message, sender and the conversation width used
 * for layout. The row id is the tsn as text, so rows are keyed by tsn. The press callbacks are not
 * set by the constructor and are supplied later through SetTriggers.
 */
using System;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.LibChat
{
    public class ChatCellMessageData : ChatBaseCellData
    {
        private Action<ChatCellMessageData> OnBtnPressed;
        private Action<ChatCellMessageData> OnBtnLongPressed;
        
           
        private const string CellId = "ChatMessage";
        public ChatThread ChatThread { get; }
        public ChatMessage Message { get; }
        public ChatMember Member { get; }
        public float ConversationWidth { get; }
        public bool Editing { get; set; }

        public ChatCellMessageData(ChatThread thread, long tsn, float size, ChatMessage message, ChatMember member,
            float conversationWidth) : base(tsn.ToString(), size, CellId, tsn)
        {
            ChatThread = thread;
            Message = message;
            Member = member;
            ConversationWidth = conversationWidth;
        }

        /// <summary>
        /// Replaces both callbacks. A press on the cell goes to onPress, and a double press goes to
        /// onLongPress.
        /// </summary>
        public void SetTriggers(Action<ChatCellMessageData> onPress, Action<ChatCellMessageData> onLongPress)
        {
            OnBtnPressed = onPress;
            OnBtnLongPressed = onLongPress;
        }

        public override void TriggerPress()
        {
            OnBtnPressed.AttemptInvoke(this);
        }

        /// <summary>
        /// A double press is routed to the long-press callback rather than to a callback of its
        /// own.
        /// </summary>
        public override void TriggerDoublePress()
        {
            OnBtnLongPressed.AttemptInvoke(this);
        }
    }
}
