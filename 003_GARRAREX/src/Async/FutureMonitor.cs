/*
 * Every overload funnels into the first, which creates the future and starts Watch on
 * CoroutineService. Watch runs one check per frame, in the order abort, condition, timeout. It
 * ends as soon as the future is no longer pending, so cancelling the future from outside also
 * stops it.
 */
using System;
using System.Collections;
using GARRAREX.Coroutines;
using UnityEngine;

namespace GARRAREX.Async
{
    /// <summary>
    /// Waits for a condition on the player loop and settles a future when it holds: completed when
    /// it holds, rejected with a TimeoutException after lTimeoutMs (negative waits for ever), or
    /// rejected when lAbort turns true. The callback runs as the future settles.
    /// </summary>
    public class FutureMonitor : MonoBehaviour
    {
        public static Future WaitFor(Condition lCondition, Action<Future> lCallback = null, long lTimeoutMs = -1L, Func<bool> lAbort = null, string lAbortReason = null)
        {
            Future lFuture = Future.Create(lCallback);
            CoroutineService.StartCoroutine(Watch(lFuture, lCondition, lTimeoutMs, lAbort, lAbortReason));
            return lFuture;
        }

        public static Future WaitFor(Condition lCondition, Action lCallback, long lTimeoutMs = -1L, Func<bool> lAbort = null, string lAbortReason = null)
        {
            // A null callback stays null rather than becoming a wrapper, so the future has no
            // callback.
            return WaitFor(lCondition, lCallback == null ? (Action<Future>)null : _ => lCallback(), lTimeoutMs, lAbort, lAbortReason);
        }

        public static Future WaitFor(Func<bool> lCondition)
        {
            return WaitFor(new Condition(lCondition), (Action<Future>)null);
        }

        public static Future WaitFor(Func<bool> lCondition, Func<bool> lAbort, string lAbortReason)
        {
            return WaitFor(new Condition(lCondition), (Action<Future>)null, -1L, lAbort, lAbortReason);
        }

        private static IEnumerator Watch(Future lFuture, Condition lCondition, long lTimeoutMs, Func<bool> lAbort, string lAbortReason)
        {
            float lStart = Time.realtimeSinceStartup;
            while (lFuture.IsPending)
            {
                bool lMet;
                try
                {
                    // Abort comes before the condition, so when both hold the future is rejected.
                    if (lAbort != null && lAbort())
                    {
                        lFuture.Reject(new OperationCanceledException(lAbortReason ?? "aborted"));
                        yield break;
                    }
                    // A null condition completes on the first check; a condition that throws
                    // rejects the future with its exception.
                    lMet = lCondition == null || lCondition.IsMet();
                }
                catch (Exception lException)
                {
                    lFuture.Reject(lException);
                    yield break;
                }

                if (lMet)
                {
                    lFuture.Complete();
                    yield break;
                }
                // The timeout is tested after the condition, so a condition met at the deadline
                // still completes; with 500 ms, a check 0.5 s after the start rejects, and 0
                // allows a single check.
                if (lTimeoutMs >= 0 && (Time.realtimeSinceStartup - lStart) * 1000.0f >= lTimeoutMs)
                {
                    lFuture.Reject(new TimeoutException("FutureMonitor: condition not met in " + lTimeoutMs + " ms"));
                    yield break;
                }
                yield return null;
            }
        }
    }
}
