/*
 * Per-action friend limits; each defaults to 10 except search_limit, which defaults to 400.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class Friends
    {
        public int favourite_limit = 10;
        public int invite_limit = 10;
        public int message_limit = 10;
        public int unfriend_limit = 10;
        public int pending_limit = 10;
        public int search_limit = 400;
    }
}
