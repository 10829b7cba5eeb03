/*
 * Event naming another event by ID and the kind of change to it, where Deleted is the only kind;
 * ToString labels the ID MessageID.
 */
namespace ChatClient
{
    public class UpdatedEvent : Event
    {
        public enum UpdateType
        {
            Deleted,
        }

        public string EventID { get; }

        public UpdateType Type { get; }

        public UpdatedEvent(string eventID, UpdateType updateType, EventRoot root)
            : base(root)
        {
            this.EventID = eventID;
            this.Type = updateType;
        }

        public override string ToString() => $"UpdatedEvent(Root: {Root}, Type: {Type}, MessageID: {EventID})";
    }
}
