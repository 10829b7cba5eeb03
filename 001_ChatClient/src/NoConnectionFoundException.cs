using System;

namespace ChatClient
{
    /// <summary>
    /// Thrown when expected connection was not found, e.g. by the connection keeper.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class NoConnectionFoundException : Exception
    {
    }
}
