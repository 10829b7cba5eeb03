/*
 * Declares an empty event type that carries no data.
 */
namespace LibChat.API.SimpleEvents;

public class MaintenanceEvent
{
}
