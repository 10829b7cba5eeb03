/*
 * Carries no data; raised when connection setup reports maintenance.
 */
namespace ThirdParty.LibChat.API.Events.EventTypes.Events
{
    public class OnConnectionMaintenanceEvent
    {
    }
}
