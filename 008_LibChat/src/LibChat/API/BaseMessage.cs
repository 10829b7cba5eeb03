/*
 * Holds the fields shared by primary and secondary messages, plus a test for which message types
 * can have a delayed message.
 */
namespace LibChat.API
{
    public class BaseMessage
    {
        public long Tsn { get; set; }

        public MessageType MessageType { get; set; }

        public string TrackingId { get; set; }
    }

    public static class BaseMessageExtensions
    {
        /// <summary>
        /// True only for Post, Replace, Supplement, Delete and Delayed; every other type gives
        /// false.
        /// </summary>
        public static bool CanHaveDelayedMessage(this BaseMessage baseMessage)
        {
            return baseMessage.MessageType == MessageType.Post ||
                   baseMessage.MessageType == MessageType.Replace ||
                   baseMessage.MessageType == MessageType.Supplement ||
                   baseMessage.MessageType == MessageType.Delete ||
                   baseMessage.MessageType == MessageType.Delayed;
        }
    }
}
