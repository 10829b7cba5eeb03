/*
 * Kinds of update that the group chat event list handles.
 */
using BestHTTP;

namespace GARRAREX.Groups.Chat
{
    public enum eEventUpdate
    {
        None,
        RefreshEvents,
        SentMessage,
        ReceivedEvent,
        Historical,
        Full
    }
}
