using System;
using System.Reflection;
using UnityEngine;

namespace EvleNo
{
    // Takes a picture picked for the own profile and hands it to the game's upload,
    // Valmetix.AnimatedProfilePicture.Upload, which lives in the game's assembly and is found by name.
    public static class ProfilePicture
    {
        private const string UploaderName = "Valmetix.AnimatedProfilePicture";

        // Called by ProfilePictureReceiver with the Android picker's file, or an empty path when nothing was picked.
        public static void OnAndroidPicked(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    Debug.Log("EvleNo: no profile picture picked");
                    return;
                }

                MethodInfo upload = null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    upload = assembly.GetType(UploaderName)?.GetMethod("Upload", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                    if (upload != null)
                        break;
                }
                if (upload == null)
                {
                    Debug.LogWarning("EvleNo: profile picture upload not found for " + path);
                    return;
                }
                Debug.Log("EvleNo: " + upload.Invoke(null, new object[] { path }));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
