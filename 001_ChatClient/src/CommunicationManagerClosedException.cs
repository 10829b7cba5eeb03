/*
 * Parameterless exception type with nothing beyond the base Exception.
 */
using System;

namespace ChatClient
{
    public class CommunicationManagerClosedException : Exception
    {
        public CommunicationManagerClosedException() : base()
        {
        }
    }
}
