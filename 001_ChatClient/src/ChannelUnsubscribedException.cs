/*
 * Parameterless exception type with nothing beyond the base Exception.
 */
using System;

namespace ChatClient
{
    public class ChannelUnsubscribedException : Exception
    {
        public ChannelUnsubscribedException() : base()
        {
        }
    }
}
