/*
 * Contract for an event that exposes its EventRoot through a read-only Root property.
 */
namespace ChatClient {
    public interface IEvent {
        EventRoot Root { get; }
    }
}
