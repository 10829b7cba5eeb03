/*
 * Lets the server drive device video capture through named actions on this component.
 * ActionStartCapture turns action parameters into VideoCaptureSettings, starts capture through
 * VideoCaptureController, and reports an error string, null on success, to an optional result_ref.
 * _isCapturing blocks a second start and gates StopCapture. The gallery-save callback passed in
 * those settings clears _isCapturing and, when a ref was registered by the subscribe action,
 * reports the result to it. The other actions query device support or stored media and trigger
 * uploads or native sharing, and OnDestroy aborts a running capture while the capture manager
 * still exists.
 */
namespace Smartfox.Networking.Components
{
	using GARRAREX;
    using System.Collections;
    using System.Collections.Generic;
    using Norravik.Smartfox;
    using Norravik.Smartfox.Networking;
    using Norravik.Smartfox.Networking.Components;
    using GARRAREX.Utils.Extensions;
    using UnityEngine;

    [NetActorComponent("video_capture", 1)]
    public class VideoCaptureComponent : NetActorComponent
    {
        /// <summary>
        /// Reads no JSON data; every setting arrives with the individual actions.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> jsonData, ExecutionContext context)
        {
            yield break;
        }

        private void OnDestroy()
        {
            // Aborts rather than finishes a running capture, and only while the capture manager
            // still exists.
            if (_isCapturing && Services.Ref.VideoCaptureManager.Exists)
                StopCapture(true);
        }

        /// <summary>
        /// Action names routed by the NetActionProcessor attributes below.
        /// </summary>
        private const string ACTION_START_CAPTURE           = "video_start_capture";
        private const string ACTION_STOP_CAPTURE            = "video_stop_capture";
        private const string ACTION_DEVICE_SUPPORT          = "video_capture_support";
        private const string ACTION_SHARE_TIKTOK            = "video_share_tiktok";
        private const string ACTION_SHARE_NATIVE            = "video_share_native";
        private const string ACTION_SHARE_EXISTING_TIKTOK   = "video_share_existing_tiktok";
        private const string ACTION_CHECK_USER_HAS_CAPTURE  = "video_check_user_has_capture";
        private const string ACTION_SUBSCRIBE_ON_GALLERY_SAVE = "video_subscribe_on_gallery_save";

        [NetActionProcessor(ACTION_START_CAPTURE)]
        IEnumerator ActionStartCapture(ExecutionContext context, LifeAction action)
        {
            // result_ref is optional; replies are only sent when it is non-empty.
            action.m_Params.GetValidEntry("result_ref", out string resultRef);

            string error = null;

            // A second start is rejected while one is running, and the rejection is reported to
            // result_ref if one was given.
            if (_isCapturing)
            {
                LogService.LogError("Video Capture Component: Already capturing video");
                if (!string.IsNullOrEmpty(resultRef))
                {
                    Services.LifeClient.NotifyRemoteNoPos(resultRef, new Dictionary<string, object>()
                    {
                        { "error", "Already capturing video" }
                    });
                }
                yield break;
            }

            // Each third argument is the fallback when the key is missing: audio, native
            // resolution and landscape off, auto resolution on.
            action.m_Params.GetValidEntry("record_audio", out bool recordAudio, false);
            action.m_Params.GetValidEntry("native_resolution", out bool useNativeResolution, false);
            action.m_Params.GetValidEntry("is_landscape", out bool isLandscape, false);
            action.m_Params.GetValidEntry("auto_resolution", out bool useAutoResolution, true);
            action.m_Params.GetValidVector2("capture_resolution", out Vector2 captureResolution);

            action.m_Params.GetValidEntry("visible_avakins", out string[] visibleAvakins, new string[0]);
            // Duplicate ids in visible_avakins collapse into a single entry in the set.
            HashSet<string>visibleAvakinIds = new HashSet<string>(visibleAvakins);

            action.m_Params.GetValidEntry("temp_layer", out string tempLayerName, "TempGroup");
            // The fallback layer list includes "TempGroup", which is also the fallback temp layer
            // name.
            action.m_Params.GetValidEntry("visible_layers", out string[] visibleLayerNames, new string[] { "Default", "Water", "TempGroup" });
            action.m_Params.GetValidEntry("all_avakins_visible", out bool allAvakinsVisible, false);

            VideoCapture.ResolutionMode resolution = VideoCapture.ResolutionMode.AutoPortrait;

            // Auto mode picks Native when native_resolution is set, even if is_landscape is also
            // set, then AutoLandscape, and otherwise stays AutoPortrait.
            if (useAutoResolution)
            {
                if (useNativeResolution)
                {
                    resolution = VideoCapture.ResolutionMode.Native;
                }
                else if (isLandscape)
                {
                    resolution = VideoCapture.ResolutionMode.AutoLandscape;
                }
            }
            else
            {
                // Non-auto mode uses capture_resolution as given, and a zero vector records an
                // error so capture is never started.
                resolution = VideoCapture.ResolutionMode.Specified;
                if (captureResolution == Vector2.zero)
                {
                    LogService.LogError("Video Capture: If using specified resolution 'captureResolution' must not be Vector2.zero");
                    error = "'capture_resolution' must not be zero in specified resolution mode";
                }
            }

            VideoCapture.VideoCaptureSettings captureSettings =
                new VideoCapture.VideoCaptureSettings(
                    ParentActor.ID,
                    visibleAvakinIds,
                    tempLayerName,
                    visibleLayerNames,
                    allAvakinsVisible,
                    resolution, captureResolution,
                    VideoCapture.BitrateMode.Mbps4,
                    recordAudio, null, OnGallerySaveCallback);

            if (error == null)
            {
                // _isCapturing is set only when the controller reports a successful start.
                if (Services.VideoCaptureController.StartCapture(captureSettings))
                {
                    _isCapturing = true;
                }
                else
                {
                    LogService.LogError("Video Capture Component: Failed to start video capture");
                    error = "Failed to start video capture";
                }
            }

            if (!string.IsNullOrEmpty(resultRef))
            {
                // The reply always carries an "error" key, which is null on success.
                Services.LifeClient.NotifyRemoteNoPos(resultRef, new Dictionary<string, object>()
                {
                    { "error", error }
                });
            }
        }

        [NetActionProcessor(ACTION_STOP_CAPTURE)]
        IEnumerator StopTikTokCapture(ExecutionContext context, LifeAction action)
        {
            // abort_capture defaults to false; StopCapture does nothing when no capture is
            // running.
            action.m_Params.GetValidEntry("abort_capture", out bool abortCaptureAsWell, false);
            StopCapture(abortCaptureAsWell);
            yield break;
        }

        [NetActionProcessor(ACTION_DEVICE_SUPPORT)]
        IEnumerator CheckForDeviceSupport(ExecutionContext context, LifeAction action)
        {
            // This action reads its reply ref from "ref", not "result_ref", and sends nothing when
            // that ref is blank.
            action.m_Params.GetValidEntry("ref", out string resultRef);
            if (!resultRef.IsNullOrWhiteSpace())
            {
                bool hasSupport = Services.VideoCaptureController.DeviceSupportsVideoCapture();
                Services.LifeClient.NotifyRemoteNoPos(resultRef, new Dictionary<string, object>()
                {
                    { "has_support", hasSupport }
                });
            }
            yield break;
        }

        [NetActionProcessor(ACTION_SHARE_TIKTOK)]
        private IEnumerator ShareLastTikTokCapture(ExecutionContext context, LifeAction action)
        {
            Services.VideoCaptureController.UploadLastRecording();
            yield break;
        }
        [NetActionProcessor(ACTION_SHARE_NATIVE)]
        private IEnumerator NativeShareVideoCapture(ExecutionContext context, LifeAction action)
        {
            Services.VideoCaptureController.NativeShareRecording();
            yield break;
        }

        [NetActionProcessor(ACTION_SHARE_EXISTING_TIKTOK)]
        IEnumerator UploadExistingTikTokCapture(ExecutionContext context, LifeAction action)
        {
            Services.VideoCaptureController.UploadExistingRecording();
            yield break;
        }

        [NetActionProcessor(ACTION_CHECK_USER_HAS_CAPTURE)]
        IEnumerator CheckUserHasCapture(ExecutionContext context, LifeAction action)
        {
            if (action.m_Params.GetValidEntry("result_ref", out string resultRef))
            {
                // Reports whether recorded video media is available on the device, under the
                // "result" key.
                bool resultCapture = Services.VideoCaptureController.VideoMediaIsAvailableOnDevice();
                Services.LifeClient.NotifyRemoteNoPos(resultRef, new Dictionary<string, object>()
                {
                    { "result", resultCapture },
                });
           
            }
            yield break;
        }

        [NetActionProcessor(ACTION_SUBSCRIBE_ON_GALLERY_SAVE)]
        IEnumerator SubscribeToOnGallerySaveCallback(ExecutionContext context, LifeAction action)
        {
            if (action.m_Params.GetValidEntry("result_ref", out string resultRef))
            {
                // Keeps only the most recent ref; a later subscribe replaces it.
                _onGallerySaveCallbackRef = resultRef;
                LogService.Log("Video Capture: SubscribeToOnGallerySaveCallback Success: " + (resultRef == null ? "Unset" : "Set"));
            }
            yield break;
        }

        void OnGallerySaveCallback(bool success, string filepath)
        {
            LogService.Log("Video Capture: OnGallerySaveCallback");

            // Clears the capture flag whether or not the save succeeded, which allows a new start.
            _isCapturing = false;

            // Nothing is sent unless a ref was registered by the subscribe action.
            if (!_onGallerySaveCallbackRef.IsNullOrWhiteSpace())
            {
                Services.LifeClient.NotifyRemoteNoPos(_onGallerySaveCallbackRef, new Dictionary<string, object>()
                    {
                        { "result", success }
                    });
                LogService.Log("Video Capture: OnGallerySaveCallback Success PostNopAction(onGallerySaveCallbackRefSuccess)");
            }
        }


        private bool _isCapturing;
        private string _onGallerySaveCallbackRef;

        private void StopCapture(bool abort = false)
        {
            if (_isCapturing)
            {
                // The flag is cleared after the controller call, and only when a capture was
                // running, so repeated stops are harmless.
                Services.VideoCaptureController.StopCapture(abort, ParentActor.ID);
                _isCapturing = false;
            }
        }
    }
}
