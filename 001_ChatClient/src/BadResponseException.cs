/*
 * Plain exception type that carries only a message string.
 */
using System;

namespace ChatClient
{
    public class BadResponseException : Exception
    {
        public BadResponseException(string msg) : base(msg)
        { }
    }
}
