/*
 * Carries the new ChannelStatus to a channel's StatusChangedAsync handlers.
 */
using System;

namespace ChatClient
{
    public class ChannelStatusChangedEventArgs : EventArgs
    {
        public ChannelStatus Status { get; }

        public ChannelStatusChangedEventArgs(ChannelStatus s)
        {
            Status = s;
        }
    }
}
