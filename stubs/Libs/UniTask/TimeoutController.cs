// Stand-in for UniTask's TimeoutController (Cysharp.Threading.Tasks): a token that cancels once the given time has passed, until Reset.
using System;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public sealed class TimeoutController
    {
        private CancellationTokenSource m_Source;

        /// <summary>A token cancelled after the timeout; a new call starts a new timeout.</summary>
        public CancellationToken Timeout(TimeSpan timeout)
        {
            Reset();
            m_Source = new CancellationTokenSource(timeout);
            return m_Source.Token;
        }

        /// <summary>Stops the running timeout; its token is no longer cancelled by it.</summary>
        public void Reset()
        {
            m_Source?.Dispose();
            m_Source = null;
        }
    }
}
