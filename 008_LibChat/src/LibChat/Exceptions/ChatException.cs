/*
 * Base type for the library's chat errors; it carries no extra data.
 */
namespace LibChat.Exceptions
{
    using System;

    public class ChatException : Exception
    {
    }
}
