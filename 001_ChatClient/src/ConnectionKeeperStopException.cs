/*
 * Holds a Cause; Subscriber.SubscribeAsync throws it for membership, age-verification and
 * channel-not-found errors.
 */
using System;

namespace ChatClient
{
    public class ConnectionKeeperStopException : Exception
    {
        public readonly Exception Cause;

        public ConnectionKeeperStopException(Exception cause) : base()
        {
            Cause = cause;
        }
    }
}
