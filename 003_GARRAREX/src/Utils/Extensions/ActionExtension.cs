/*
 * Calls delegates only when they are set, so an unassigned callback can be fired without a null
 * check at each call site. Each overload forwards its arguments unchanged, and the Func overload
 * returns a fallback value instead of calling anything.
 */
using System;

namespace GARRAREX.Utils.Extensions
{
    /// <summary>
    /// Invokes a delegate that may be unset: a null delegate does nothing.
    /// </summary>
    public static class ActionExtension
    {
        public static void AttemptInvoke(this Action lAction)
        {
            lAction?.Invoke();
        }

        public static void AttemptInvoke<T1>(this Action<T1> lAction, T1 lArg1)
        {
            // The caller evaluates the arguments before this runs, even when the delegate turns
            // out to be null.
            lAction?.Invoke(lArg1);
        }

        public static void AttemptInvoke<T1, T2>(this Action<T1, T2> lAction, T1 lArg1, T2 lArg2)
        {
            lAction?.Invoke(lArg1, lArg2);
        }

        public static void AttemptInvoke<T1, T2, T3>(this Action<T1, T2, T3> lAction, T1 lArg1, T2 lArg2, T3 lArg3)
        {
            lAction?.Invoke(lArg1, lArg2, lArg3);
        }

        public static void AttemptInvoke<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> lAction, T1 lArg1, T2 lArg2, T3 lArg3, T4 lArg4)
        {
            lAction?.Invoke(lArg1, lArg2, lArg3, lArg4);
        }

        public static void AttemptInvoke<T1, T2, T3, T4, T5>(this Action<T1, T2, T3, T4, T5> lAction, T1 lArg1, T2 lArg2, T3 lArg3, T4 lArg4, T5 lArg5)
        {
            lAction?.Invoke(lArg1, lArg2, lArg3, lArg4, lArg5);
        }

        public static void AttemptInvoke<T1, T2, T3, T4, T5, T6>(this Action<T1, T2, T3, T4, T5, T6> lAction, T1 lArg1, T2 lArg2, T3 lArg3, T4 lArg4, T5 lArg5, T6 lArg6)
        {
            lAction?.Invoke(lArg1, lArg2, lArg3, lArg4, lArg5, lArg6);
        }

        /// <summary>
        /// The function's result, or lDefault when the function is unset.
        /// </summary>
        public static TResult AttemptInvoke<TResult>(this Func<TResult> lFunc, TResult lDefault = default(TResult))
        {
            // When lDefault is omitted, an unset function gives default(TResult): null for
            // reference types and zero for numbers.
            return lFunc != null ? lFunc() : lDefault;
        }
    }
}
