/*
 * Plain exception type that carries only a message string.
 */
using System;

namespace ChatClient
{
    public class BadArgsException : Exception
    {
        public BadArgsException(string msg) : base(msg)
        { }
    }
}
