/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace ChatClient
{
    public class CodecException : Exception
    {
        public CodecException(string message) : base(message)
        {
        }
    }
}
