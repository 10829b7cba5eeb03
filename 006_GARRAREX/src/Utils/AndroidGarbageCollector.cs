/*
 * Calls the Java method TriggerGarbageCollection on the current Unity Android activity; both
 * `using` blocks dispose their Java references once the call returns.
 */
using UnityEngine;

namespace GARRAREX.Utils
{
    public class AndroidGarbageCollector
    {
        public static void TriggerGC()
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("TriggerGarbageCollection");
            }
        }
    }
}
