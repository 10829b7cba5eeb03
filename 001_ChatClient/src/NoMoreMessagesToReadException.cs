using System;

namespace ChatClient
{
    /// <summary>
    /// Thrown if next call to the events manager should return nothing, e.g. all messages has been already fetched.
    /// </summary>
    public class NoMoreMessagesToReadException : Exception
    {

    }
}
