/*
 * On Android, once per run, passes the update manifest address, built from PrivateServer.ApiBase
 * and Path, together with the current Unity activity to a static method of a native updater class.
 * A failure to reach the Java classes is logged as a warning rather than thrown.
 */
using UnityEngine;

namespace Valmetix
{
    // Once per run on Android: hands the update manifest address to the native updater plugin.
    public static class AppUpdate
    {
        public const string Path = "/android/update.json";

        private static bool s_Checked;

        public static string Url { get { return PrivateServer.ApiBase + Path; } }

        public static void Check()
        {
            if (s_Checked || !StreamingFiles.OnAndroid) return;
            // The flag is set before the call, so a failed plugin lookup is not retried in the
            // same run.
            s_Checked = true;

            try
            {
                using (var plugin = new AndroidJavaClass("com.obtevel.updater.UpdaterPlugin"))
                using (var unity = plugin.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var updater = new AndroidJavaClass("com.obtevel.updater.Updater"))
                {
                    updater.CallStatic("checkForUpdate", unity, Url);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Avakin update check - plugin not reachable: " + e.Message);
            }
        }
    }
}
