/*
 * A primary thread message with its user, At, Count and the secondary updates applied to it, plus
 * type checks.
 */
namespace LibChat.API
{
    using System.Collections.Generic;

    public class Message : BaseMessage
    {
        public ChatUser User { get; set; }

        public long At { get; set; }

        public long Count { get; set; }

        /// <summary>
        /// The hash comes from Tsn alone.
        /// </summary>
        public override int GetHashCode()
        {
            return Tsn.GetHashCode();
        }

        public List<SecondaryMessage> Updates { get; set; } = new List<SecondaryMessage>();
    }

    public static class MessageExtensions
    {
        /// <summary>
        /// Primary covers every visible type plus Skip, which is primary but not visible.
        /// </summary>
        public static bool IsPrimaryMessage(this Message message)
        {
            return message.IsVisiblePrimaryMessage() ||
                   message.MessageType == MessageType.Skip;
        }

        public static bool IsVisiblePrimaryMessage(this Message message)
        {
            return message.MessageType == MessageType.Join ||
                   message.MessageType == MessageType.Post ||
                   message.MessageType == MessageType.Leave ||
                   message.MessageType == MessageType.AuthChange ||
                   message.MessageType == MessageType.Delayed;
        }
    }
}
