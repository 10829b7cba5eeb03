// Stand-in for UnityEngine.Diagnostics (Utils.ForceCrash): ends the player process at once, as the engine's forced crash does.
using System;

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory
    {
        AccessViolation = 0,
        FatalError = 1,
        Abort = 2,
        PureVirtualFunction = 3,
        MonoAbort = 4,
    }

    public static partial class Utils
    {
        public static void ForceCrash(ForcedCrashCategory crashCategory)
        {
            Environment.FailFast("UnityEngine.Diagnostics.Utils.ForceCrash: " + crashCategory);
        }
    }
}
