/*
 * Bundles the chat thread being edited, the selection type for the add-users state and an update
 * callback, all fixed when it is built.
 */
using System;

namespace GARRAREX.LibChat
{
    public class AttachData
    {
        public ChatThread EditThread { get; }
        public State_ConversationAddUsers.eSelectionType SelectionType { get; }
        public Action OnUpdateAction { get; }

        public AttachData(ChatThread thread, State_ConversationAddUsers.eSelectionType selectionType,
            Action onUpdateAction)
        {
            this.EditThread = thread;
            this.SelectionType = selectionType;
            this.OnUpdateAction = onUpdateAction;
        }
    }
}
