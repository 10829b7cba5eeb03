/*
 * Carries a connection status to status-change handlers; ToString prints just that status, as the
 * reconnect log line shows.
 */
using System;

namespace ChatClient
{
    public class StatusEventArgs : EventArgs
    {
        public ConnectionStatus Status { get; }

        public StatusEventArgs(ConnectionStatus status)
        {
            Status = status;
        }

        public override string ToString()
        {
            return Status.ToString();
        }
    }
}
