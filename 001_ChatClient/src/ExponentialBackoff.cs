/*
 * Produces retry delays that double on each Delay call, from the minimum up to the cap, until
 * Reset restarts the sequence.
 */
using System;

namespace ChatClient
{
    public class ExponentialBackoff : IBackoff
    {
        private readonly int _MinDelayMs;

        private readonly int _MaxDelayMs;

        private int _Retries;

        private int _Pow;

        public ExponentialBackoff(int minDelayMs, int maxDelayMs)
        {
            _MinDelayMs = minDelayMs;
            _MaxDelayMs = maxDelayMs;
            _Retries = 0;
            _Pow = 1;
        }

        public TimeSpan Delay()
        {
            _Retries++;

            // Doubling stops at 2^30 so the int cannot overflow; for example, min 10000 and max
            // 120000 give 10s, 20s, 40s, 80s, then 120s.
            if (_Retries < 31)
            {
                _Pow = _Pow << 1; 
            }

            return TimeSpan.FromMilliseconds(Math.Min((double)_MinDelayMs * _Pow / 2.0, _MaxDelayMs));
        }

        public void Reset()
        {
            _Pow = 1;
            _Retries = 0;
        }
    }
}
