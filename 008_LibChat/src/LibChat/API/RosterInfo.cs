/*
 * Pairs a Cursor with an AuthLevel; the empty constructor leaves both for setters to fill.
 */
namespace LibChat.API
{
    public class RosterInfo
    {
        public RosterInfo()
        {
        }

        public RosterInfo(Cursor cursor, AuthLevel authLevel)
        {
            Cursor = cursor;
            AuthLevel = authLevel;
        }

        public Cursor Cursor { get; set; }

        public AuthLevel AuthLevel { get; set; }
    }
}
