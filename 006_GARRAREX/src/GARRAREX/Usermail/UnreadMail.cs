/*
 * Holds an unread mail count and a refresh flag that starts true.
 */
using Brivator;

namespace GARRAREX.Usermail
{
    internal class UnreadMail
    {
        public int Count { get; set; } = 0;
        public bool Refresh { get; set; } = true;
    }
}
