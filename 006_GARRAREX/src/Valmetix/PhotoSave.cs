/*
 * Encodes the texture to a PNG in the temporary cache and hands its path to a native call. On
 * Android the bridge returns the saved item's identifier at once, and the file is deleted in every
 * case. On iOS the callback waits in s_Pending until the native side calls
 * PhotoSaveReceiver.OnSaved, which forwards to OnIOSSaved. Android and other platforms call done
 * before Save returns, while iOS calls it when the reply arrives; failure is always reported as
 * false with an empty identifier.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

namespace Valmetix
{
    // Writes a home shot into the system photo library through a few native
    // calls: a Java bridge on Android, a native receiver reply on iOS.
    public static class PhotoSave
    {
        public const string Album = "photos.example";
        /// <summary>
        /// The GameObject that receives the iOS reply is looked up by this name and created only
        /// when it is absent.
        /// </summary>
        public const string ReceiverName = "ValmetixPhotoSave";

        /// <summary>
        /// Only one iOS save is tracked, so a second save before the reply replaces the callback
        /// and the first one is never called.
        /// </summary>
        static Action<bool, string> s_Pending;

        public static bool Handles => StreamingFiles.OnMobile;

        public static void Save(Texture2D texture, string fileName, Action<bool, string> done)
        {
            if (StreamingFiles.OnIOS) { SaveIOS(texture, fileName, done); return; }
            string id = StreamingFiles.OnAndroid ? SaveAndroid(texture, fileName) : string.Empty;
            done(!string.IsNullOrEmpty(id), id);
        }

        // Receives the identifier of the saved item; empty on failure.
        public static void OnIOSSaved(string result)
        {
            // The callback is cleared before it is invoked, so a save started from inside it can
            // register its own callback.
            Action<bool, string> done = s_Pending;
            s_Pending = null;
            Debug.Log("[PhotoSave] " + (string.IsNullOrEmpty(result) ? "failed" : result));
            // A null result counts as failure and is passed on as an empty string.
            done?.Invoke(!string.IsNullOrEmpty(result), result ?? string.Empty);
        }

        static string NextPath() =>
            System.IO.Path.Combine(Application.temporaryCachePath,
                "valmetix_" + DateTime.UtcNow.Ticks + ".png");

        static void Delete(string path)
        {
            // Any deletion error is swallowed.
            try { System.IO.File.Delete(path); } catch (Exception) { }
        }

        // The photo library answers asynchronously through the receiver, so the
        // transient file is kept past the call; it is removed here only on failure.
        static void SaveIOS(Texture2D texture, string fileName, Action<bool, string> done)
        {
            string path = NextPath();
            try
            {
                System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
                if (GameObject.Find(ReceiverName) == null)
                {
                    var receiver = new GameObject(ReceiverName);
                    UnityEngine.Object.DontDestroyOnLoad(receiver);
                    receiver.AddComponent<PhotoSaveReceiver>();
                }
                s_Pending = done;
                ValmetixPhotoSaveIOS(path, fileName, ReceiverName, nameof(PhotoSaveReceiver.OnSaved));
            }
            catch (Exception e)
            {
                Debug.LogWarning("[PhotoSave] " + e.Message);
                s_Pending = null;
                Delete(path);
                done(false, string.Empty);
            }
        }

        static void ValmetixPhotoSaveIOS(string path, string fileName, string receiver, string method)
        {
            // Every call throws, and SaveIOS turns that into a reported failure after deleting the
            // file.
            throw new PlatformNotSupportedException("Saving to the photo library is not available on this platform.");
        }

        static string SaveAndroid(Texture2D texture, string fileName)
        {
            string path = NextPath();
            try
            {
                System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
                using (var unity = new AndroidJavaClass(C.UnityPlayerClass))
                using (var activity = unity.GetStatic<AndroidJavaObject>(C.CurrentActivity))
                using (var bridge = new AndroidJavaClass("com.valmetix.homesave.HomeSaveBridge"))
                {
                    // A null identifier from the bridge is treated as failure.
                    string id = bridge.CallStatic<string>("save", activity, path, fileName, "image/png") ?? string.Empty;
                    Debug.Log("[PhotoSave] " + (id.Length > 0 ? id : "failed"));
                    return id;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[PhotoSave] " + e.Message);
                return string.Empty;
            }
            finally { Delete(path); }
        }
    }

    // Receives the native reply; it is kept across scene loads.
    public class PhotoSaveReceiver : MonoBehaviour
    {
        /// <summary>
        /// Keeps the method from being stripped, since it is reached only by the name passed to the
        /// native call.
        /// </summary>
        [Preserve]
        public void OnSaved(string result)
        {
            PhotoSave.OnIOSSaved(result);
        }
    }
}
