/*
 * A Message with an optional AuthLevel and an Originiator user.
 */
namespace LibChat.API
{
    public class JoinMessage : Message
    {
        public AuthLevel? AuthLevel { get; set; }

        public ChatUser Originiator { get; set; }
    }
}
