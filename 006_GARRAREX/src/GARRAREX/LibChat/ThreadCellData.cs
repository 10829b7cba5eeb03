/*
 * Wraps a ChatThread as list cell data with fixed height 128 and the ThreadCell identifier, plus a
 * settable delete callback.
 */
using LibChat;
using System;

namespace GARRAREX.LibChat
{
    public class ThreadCellData : TypedCellData<ChatThread>
    {
        private const string CellId = "ThreadCell";
        private const float CellHeight = 128.0f;

        
        public Action<ChatThread> OnDeletePressed;

        public ThreadCellData(string id, ChatThread thread) : base(id, CellHeight, CellId)
        {
            SetData(thread);
        }
    }
}
