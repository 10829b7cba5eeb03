/*
 * Holds a tsn, an At value and a Current flag; the empty constructor leaves them for setters to
 * fill.
 */
namespace LibChat.API
{
    public class Cursor
    {
        public long Tsn { get; set; }

        public long At { get; set; }

        public bool Current { get; set; }

        public Cursor()
        {

        }
        public Cursor(long tsn, long at)
        {
            Tsn = tsn;
            At = at;
        }
    }
}
