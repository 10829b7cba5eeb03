/*
 * Parameterless exception type with nothing beyond the base Exception.
 */
using System;

namespace ChatClient
{
    public class ConnectionKeeperShutdownException : Exception
    {
        public ConnectionKeeperShutdownException() : base() { }
    }
}
