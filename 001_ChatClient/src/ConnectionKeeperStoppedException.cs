/*
 * Parameterless; ChannelManager converts it to NotSubscribedException, and EventsProvider then to
 * EventProviderDisabledException.
 */
using System;

namespace ChatClient
{
    public class ConnectionKeeperStoppedException : Exception
    {
        public ConnectionKeeperStoppedException() : base()
        {
        }
    }
}
