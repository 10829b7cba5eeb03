/*
 * Derives from Exception directly, so catching ChatException does not catch it.
 */
namespace LibChat.Exceptions
{
    using System;

    public class NotFoundInCacheException : Exception
    {
    }
}
