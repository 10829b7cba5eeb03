/*
 * Chat message event holding the text and a Deleted flag, which has a setter so a later delete
 * event can mark it.
 */
namespace ChatClient
{
    public class MessageEvent: Event
    {
        public string Message { get; }

        public bool Deleted { get; set; }

        public MessageEvent(string message, bool deleted, EventRoot root) : base(root)
        {
            Message = message;
            Deleted = deleted;
        }

        public override string ToString()
        {
            return $"MessageEvent(Root: {Root})";
        }
    }
}
