/*
 * A ChatException subtype, so a catch for ChatException also catches it.
 */
namespace LibChat.Exceptions
{
    public class NotFoundException : ChatException
    {
    }
}
