/*
 * Event that carries only its root and prints it in ToString.
 */
namespace ChatClient
{
    public class UnknownEvent : Event
    {
        public UnknownEvent(EventRoot root)
            : base(root)
        {
        }

        public override string ToString() => $"UnknownEvent(Root: {Root})";
    }
}
