/*
 * A Message recording an auth level change, From one AuthLevel To another.
 */
namespace LibChat.API
{
    public class AuthChangeMessage : Message
    {
        public AuthLevel From { get; set; }
        public AuthLevel To { get; set; }
    }
}
