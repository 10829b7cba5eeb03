/*
 * Chat kinds: private, public or system messages.
 */
namespace GARRAREX.Chat
{
    public enum eChatType
    {
        Private,
        Public,
        System,
    }
}
