/*
 * Signals that the connection is gone; the one-argument form wraps the socket error that revealed
 * it.
 */
using System;

namespace ChatClient.Transport
{
    public class TransportClosedException : System.Exception
    {
        public TransportClosedException()
            : base()
        { }

        public TransportClosedException(Exception innerExc)
            : base("Transport has been disconnected.", innerExc)
        { }
    }
}
