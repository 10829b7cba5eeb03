/*
 * Hands out process-wide, increasing long IDs through an atomic increment.
 */
using System.Threading;

namespace ChatClient
{
    public class AtomicIncReqIdGen
    {
        public static long Gen()
        {
            return Interlocked.Increment(ref _Counter);
        }

        /// <summary>
        /// Incremented before being returned, so the first ID is 2.
        /// </summary>
        private static long _Counter = 1;
    }
}
