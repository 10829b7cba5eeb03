// Stand-in for UnityEngine.StackTraceUtility: the managed call stack of the caller, as text.
using System.Diagnostics;

namespace UnityEngine
{
    public static partial class StackTraceUtility
    {
        /// <summary>The caller's stack, one frame a line, this method left out.</summary>
        public static string ExtractStackTrace()
        {
            return new StackTrace(1, true).ToString();
        }
    }
}
