/*
 * Starts a face capture through the current Android activity and reports the outcome through two
 * static events. The completion event carries the image bytes, or null when the expected file is
 * missing; the failure event carries nothing. A start is refused while a screen recording is
 * active. The completion handler receives a file name relative to the app's persistent data folder
 * and reads that file whole. The two properties hold the displayed image object and the captured
 * bytes, and the other parts of this partial class share them.
 */
using System;
using System.IO;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

    [ServiceImplementation]
    [DebuggableClass(Path = "Yoti")]
    public partial class Yoti : MonoBehaviour
    {
        /// <summary>
        /// Static, so subscribers are not tied to one instance; the debug part adds and removes
        /// DisplayFaceCapture here around each capture.
        /// </summary>
        public static Action<byte[]> OnFaceCaptureComplete;
        public static Action OnFaceCaptureFailed;

        /// <summary>
        /// Caches the Java answer for the rest of the process; null means the device has not been
        /// asked yet, so the Java call runs once.
        /// </summary>
        private static bool? _isDeviceSupported;

        GameObject YotiFaceGO { get; set; }

        byte[] YotiFaceCaptureData { get; set; }

        public bool CanStartYotiEstimation()
        {
            if (ScreenRecording.IsRecording)
            {
                PopupController.ShowMessageNew(PopupDataFactory.eButtonType.OK, "Unable To Start Yoti Face Verification", "Please Disable Screen Recording Then Retry", null, null);

                return false;
            }

            // The support check here only picks the log message; it does not change the return
            // value.
            LogService.Log(DeviceSupportsYoti() ? "Hooray this device supports Yoti" : "Booo this device does not support Yoti");
            return true;
        }

        public bool DeviceSupportsYoti()
        {
            return true;
        }

        bool AndroidDeviceSupportsYoti()
        {
            if (_isDeviceSupported.HasValue)
            {
                return _isDeviceSupported.Value;
            }
            
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _isDeviceSupported = activity.Call<bool>("YotiSupportsCurrentDevice");
            return _isDeviceSupported.Value;
        }

        public void StartYotiAgeEstimation()
        {
            StartYotiAgeEstimationAndroid();
        }

        void StartYotiAgeEstimationAndroid()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // This only makes the Java call and returns no result to the caller.
            activity.Call("ShowBrivatorYotiFaceCapture");
        }

        void UserDidCompleteFaceVerification(string imagePath)
        {
            // The name is joined to persistentDataPath; if imagePath is already rooted,
            // Path.Combine returns it unchanged.
            imagePath = Path.Combine(Application.persistentDataPath, imagePath);
            LogService.Log(ZString.Format("Yoti::UserDidCompleteFaceVerification path = {0}", imagePath));
            if (File.Exists(imagePath))
            {
                var bytes = File.ReadAllBytes(imagePath);
                OnFaceCaptureComplete.AttemptInvoke(bytes);
            }
            else
            {
                // A missing file is reported on the completion event with null, not on the failure
                // event, so subscribers must null-check the bytes.
                OnFaceCaptureComplete.AttemptInvoke(null);
            }
        }

        void UserDidCancelFaceVerification()
        {
            LogService.Log("Yoti::UserDidCancelFaceVerification");
            OnFaceCaptureFailed.AttemptInvoke();
        }


        // UniTasks
        public async UniTask<bool> CameraPermissionAsk()
        {
            return false;
        }
    }
