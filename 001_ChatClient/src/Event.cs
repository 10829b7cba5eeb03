/*
 * Abstract base that holds the EventRoot shared by every kind of event.
 */
namespace ChatClient
{
    public abstract class Event: IEvent
    {
        public EventRoot Root { get; }

        protected Event(EventRoot root)
        {
            Root = root;
        }
    }
}
