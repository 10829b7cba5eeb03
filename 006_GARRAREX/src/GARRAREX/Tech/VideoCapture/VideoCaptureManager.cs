/*
 * Records video, and optionally audio, from a game camera through an AVPro Movie Capture
 * CaptureFromCamera component on Direct3D 11 or 12 devices, then reports the finished file to a
 * callback. StartCapture marks recording as active and starts a coroutine. The coroutine waits up
 * to two seconds while SuspendCapture is set, then StartCaptureVideo builds or reuses the capture
 * camera and components and begins encoding. While recording, LateUpdate keeps this object's
 * transform on the source camera. StopCapture ends or aborts the capture, and OnFileWritten hands
 * the written path to the pending save handlers, which are cleared after each report.
 */
using System;
using System.Collections;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using GARRAREX;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;
using ActionExtension = GARRAREX.Utils.Extensions.ActionExtension;

namespace GARRAREX.Tech.VideoCapture
{
    [ServiceImplementation]
    public class VideoCaptureManager : MonoBehaviour
    {
        /// <summary>
        /// Raised by StartCapture just before a new recording is marked active; it is not raised
        /// when a recording is already running.
        /// </summary>
        public Action AboutToStartCaptureCallback;
        /// <summary>
        /// Raised at the end of every StartCapture call on a supported device, even when a
        /// recording was already running and nothing new started.
        /// </summary>
        public Action StartCaptureCallback;
        /// <summary>
        /// StopCapture raises this for a normal stop, or AbortCaptureCallback for an abort, whether
        /// or not a recording was active.
        /// </summary>
        public Action StopCaptureCallback;
        public Action AbortCaptureCallback;
        private const int MAJOR_ANDROID_VERSION_SUPPORTED = 23;
        private const int MAJOR_IOS_VERSION_SUPPORTED = 13;
        private CaptureFromCamera m_captureFromCamera;
        private UnityAudioCapture m_audioCapture;
        /// <summary>
        /// Pending result handlers taking success, file path and error. StartCaptureVideo adds to
        /// them with +=, and each report invokes them once and then sets them to null.
        /// </summary>
        private Action<bool, string, string> m_saveResultCallback;
        /// <summary>
        /// Camera handed to the capture plugin: the caller's camera when useCamera is set,
        /// otherwise a disabled Camera on this object that copies the source camera's settings.
        /// </summary>
        private Camera m_unityCamera;
        /// <summary>
        /// Camera being followed: LateUpdate copies its transform while recording, and StopCapture
        /// sets it to null to stop that.
        /// </summary>
        private Camera m_sourceUnityCamera;
        private bool m_isRecording;
        private bool m_deviceSupportsVideoCapture;
        /// <summary>
        /// Set by StopCaptureVideo so that OnVideoCaptureSuccess reports an aborted capture as a
        /// failure with the error ABORTED.
        /// </summary>
        private bool m_isAborting;
        /// <summary>
        /// Longest wait, in seconds, for SuspendCapture to clear; at 60 frames per second that is
        /// about 120 frames.
        /// </summary>
        private const double CaptureDelayMaxSeconds = 2;
        private bool m_SuspendCapture;
        /// <summary>
        /// True while a StartCaptureVideoWhenReady coroutine is in its wait loop; any coroutine
        /// started meanwhile ends at once.
        /// </summary>
        private bool m_WaitingForCaptureToStart;

        public bool SuspendCapture
        {
            get { return m_SuspendCapture; }
            set { m_SuspendCapture = value; }
        }

        void Awake()
        {
            m_deviceSupportsVideoCapture = DeviceSupportsVideoCapture();
            if (!m_deviceSupportsVideoCapture)
            {
                LogService.Log("VideoCapture DeviceSupportsVideoCapture( ) == false");
                // On unsupported devices no capture component is created here; StartCaptureVideo
                // creates one if it is missing.
                return;
            }

            m_captureFromCamera = gameObject.AddComponent<CaptureFromCamera>();
            m_captureFromCamera.CompletedFileWritingAction += OnFileWritten;
            // Output goes to a fixed subfolder under the Videos location.
            m_captureFromCamera.OutputFolder = CaptureBase.OutputPath.RelativeToVideos;
            m_captureFromCamera.OutputFolderPath = "Avakin Life";
        }

        /// <summary>
        /// LateUpdate runs after Update each frame, so the capture camera picks up the source
        /// camera's pose for that frame.
        /// </summary>
        protected void LateUpdate()
        {
            if (m_isRecording && m_sourceUnityCamera != null)
            {
                UpdateCamera(m_sourceUnityCamera);
            }
        }

        IEnumerator StartCaptureVideoWhenReady(Camera camera, Vector2 captureResolution, uint bitrate, bool enableAudioCapture, bool useCamera = false, Action<bool, string, string> saveResultCallback = null)
        {
            // If another call is already waiting, this one ends without starting a capture, and
            // its arguments and callback are dropped.
            if (!m_WaitingForCaptureToStart)
            {
                m_WaitingForCaptureToStart = true;
                var elapsedTime = 0.0;
                // Waits frame by frame, summing Time.deltaTime; at 30 fps with SuspendCapture held
                // on, the loop ends after about 60 frames.
                while (SuspendCapture && elapsedTime < CaptureDelayMaxSeconds)
                {
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }

                m_WaitingForCaptureToStart = false;
                // SuspendCapture is cleared even when the time limit, rather than the caller,
                // ended the wait.
                SuspendCapture = false;
                // StopCapture may have run during the wait; in that case m_isRecording is false
                // and no capture starts.
                if (m_isRecording)
                    StartCaptureVideo(camera, captureResolution, bitrate, enableAudioCapture, useCamera, saveResultCallback);
            }
        }
        
        private void StartCaptureVideo(Camera newCamera, Vector2 captureResolution, uint bitrate, bool enableAudioCapture, bool useCamera = false, Action<bool, string, string> saveResultCallback = null)
        {
            if (newCamera != null)
            {
                if (useCamera)
                {
                    m_unityCamera = newCamera;
                }
                else
                {
                    // The proxy camera is added once and reused by later captures. It is disabled
                    // so it does not render on its own.
                    if (m_unityCamera == null)
                        m_unityCamera = gameObject.AddComponent<Camera>();

                    m_unityCamera.enabled = false;

                    // Only clip planes, depth, rendering path, culling mask and field of view are
                    // copied; the pose comes from LateUpdate moving this object.
                    m_unityCamera.nearClipPlane = newCamera.nearClipPlane;
                    m_unityCamera.farClipPlane = newCamera.farClipPlane;
                    m_unityCamera.depth = newCamera.depth;
                    m_unityCamera.renderingPath = newCamera.renderingPath;
                    m_unityCamera.cullingMask = newCamera.cullingMask;
                    m_unityCamera.fieldOfView = newCamera.fieldOfView;
                }

                m_sourceUnityCamera = newCamera;

                // Awake skips this component on unsupported devices, so it is created here with
                // the same settings when missing.
                if (m_captureFromCamera == null)
                {
                    m_captureFromCamera = gameObject.AddComponent<CaptureFromCamera>();
                    m_captureFromCamera.CompletedFileWritingAction += OnFileWritten;
                    m_captureFromCamera.OutputFolder = CaptureBase.OutputPath.RelativeToVideos;
                    m_captureFromCamera.OutputFolderPath = "Avakin Life";
                }

                if (m_audioCapture == null)
                {
                    // The audio component is attached once to the audio listener's object and
                    // reused; it is created even when audio capture is off.
                    m_audioCapture = Services.AudioManager.GetListenerTransform().gameObject.AddComponent<CaptureAudioFromAudioListener>();
                }

                if (enableAudioCapture)
                {
                    m_captureFromCamera.AudioCaptureSource = AudioCaptureSource.Unity;
                    m_captureFromCamera.UnityAudioCapture = m_audioCapture;
                    m_captureFromCamera.SelectAudioCodec();
                }
                else
                {
                    m_captureFromCamera.AudioCaptureSource = AudioCaptureSource.None;
                    m_captureFromCamera.UnityAudioCapture = null;
                }

                m_captureFromCamera.CameraRenderResolution = CaptureBase.Resolution.Custom;
                m_captureFromCamera.CameraRenderCustomResolution = captureResolution;

                // The bitrate is written into the hint set read for iOS, and that set is then
                // applied to the current platform.
                var encoderHints = m_captureFromCamera.GetEncoderHints(NativePlugin.Platform.iOS);
                encoderHints.videoHints.maximumBitrate = bitrate;
                m_captureFromCamera.SetEncoderHints(encoderHints, NativePlugin.Platform.Current);
                var maxBitrate = encoderHints.videoHints.maximumBitrate;
                LogService.Log("VIDEO_CAPTURE: Set camera and start capture. Maximum Bitrate: " + maxBitrate);
                m_captureFromCamera.SetCamera(m_unityCamera, true);
                m_captureFromCamera.StartCapture();

                // The callback is added after capture starts, alongside any handlers still pending
                // from earlier calls.
                m_saveResultCallback += saveResultCallback;
            }
            else
            {
                // A null camera ends the attempt: the recording flag is reset and only this call's
                // callback hears of the failure, not the pending handlers.
                m_isRecording = false;
                saveResultCallback.AttemptInvoke(false, "", "VIDEO_CAPTURE: StartCapture : camera == null");
            }
        }

        /// <summary>
        /// Does nothing until a capture camera exists. When the capture used useCamera,
        /// m_unityCamera is the caller's camera, so that camera's settings are overwritten.
        /// </summary>
        public void ChangeCaptureCamera(Camera newCamera)
        {
            if (m_unityCamera != null)
            {
                m_sourceUnityCamera = newCamera;
                m_unityCamera.nearClipPlane = newCamera.nearClipPlane;
                m_unityCamera.farClipPlane = newCamera.farClipPlane;
                m_unityCamera.depth = newCamera.depth;
                m_unityCamera.renderingPath = newCamera.renderingPath;
                m_unityCamera.cullingMask = newCamera.cullingMask;
                m_unityCamera.fieldOfView = newCamera.fieldOfView;
            }
        }

        private void OnFileWritten(FileWritingHandler handler)
        {
            string capturedFile;

            // Path is checked before FinalPath; if neither file exists, the handlers get a failure
            // that carries FinalPath.
            if (System.IO.File.Exists(handler.Path))
            {
                capturedFile = handler.Path;
            }
            else if (System.IO.File.Exists(handler.FinalPath))
            {
                capturedFile = handler.FinalPath;
            }
            else
            {
                Debug.LogError("VIDEO_CAPTURE: VideoCapture.OnFileWritten: " + handler.Status);
                Debug.LogError("VIDEO_CAPTURE: VideoCapture.OnFileWritten: File does not exist at Final path: " + handler.FinalPath);
                OnVideoCaptureFailure(handler.FinalPath, "File does not exist at path: " + handler.FinalPath);

                return;
            }

            var info = new System.IO.FileInfo(capturedFile);
            Debug.Log("VIDEO_CAPTURE: VideoCapture.OnFileWritten: File Size: " + info.Length + " bytes");

            // Success is reported only when the plugin's status is Success; the error string is
            // empty in both cases.
            m_saveResultCallback.AttemptInvoke(handler.Status == FileWritingHandler.CompletionStatus.Success, capturedFile, "");
            m_saveResultCallback = null;
        }

        private void StopCaptureVideo(bool abort)
        {
            m_isAborting = abort;
            m_isRecording = false;
            if (m_captureFromCamera != null)
            {
                if (abort)
                {
                    LogService.Log("VIDEO_CAPTURE: StopCaptureVideo: Aborting!");
                    // An abort passes true for all three StopCapture arguments, while a normal
                    // stop passes false for all three.
                    m_captureFromCamera.StopCapture(true, true, true);
                }
                else
                {
                    m_captureFromCamera.StopCapture(false, false, false);
                    LogService.Log("VIDEO_CAPTURE: StopCaptureVideo: Normal stop & save");
                }
            }
        }

        /// <summary>
        /// Fails all pending handlers, clears them and marks recording as off.
        /// </summary>
        private void OnVideoCaptureFailure(string filename, string error)
        {
            m_saveResultCallback.AttemptInvoke(false, filename, error);
            m_saveResultCallback = null;
            m_isRecording = false;
        }

        /// <summary>
        /// Reports the file as a failure with error ABORTED after an abort, otherwise as a success
        /// with a null error, then resets the recording and abort flags.
        /// </summary>
        private void OnVideoCaptureSuccess(string filename)
        {
            if (m_isAborting)
            {
                m_saveResultCallback.AttemptInvoke(false, filename, "ABORTED");
            }
            else
            {
                m_saveResultCallback.AttemptInvoke(true, filename, null);
            }
            m_saveResultCallback = null;
            m_isRecording = false;
            m_isAborting = false;
            LogService.Log(ZString.Format("VIDEO_CAPTURE: VideoCapture.OnVideoCaptureSuccess: Video Saved succesfully - {0}", filename));
        }

        public void StartCapture(Camera camera, Vector2 captureResolution, uint bitrate, bool enableAudioCapture, bool useCamera = false, Action<bool, string, string> saveResultCallback = null)
        {
            // On unsupported devices the callback is added to the pending handlers and failed at
            // once, together with any handlers already pending.
            if (!DeviceSupportsVideoCapture())
            {
                m_saveResultCallback += saveResultCallback;
                OnVideoCaptureFailure("", "VIDEO_CAPTURE: StartCapture : DeviceSupportsVideoCapture( ) == false");
                return;
            }

            // A call made while already recording starts nothing and does not register its
            // callback.
            if (!m_isRecording)
            {
                ActionExtension.AttemptInvoke(AboutToStartCaptureCallback);
                m_isRecording = true;
                StartCoroutine(StartCaptureVideoWhenReady(camera, captureResolution, bitrate, enableAudioCapture,
                    useCamera, saveResultCallback));
            }

            ActionExtension.AttemptInvoke(StartCaptureCallback);
        }

        public void StopCapture(bool abort)
        {
            if (!DeviceSupportsVideoCapture())
            {
                // On unsupported devices this fails any pending handlers and raises neither the
                // stop nor the abort callbacks.
                OnVideoCaptureFailure("", "VIDEO_CAPTURE: StopCapture : DeviceSupportsVideoCapture( ) == false");
                return;
            }

            // Clearing the source stops LateUpdate from moving this object, even when no recording
            // is active.
            m_sourceUnityCamera = null;

            // Stopping while the start coroutine is still waiting clears m_isRecording, so the
            // coroutine then skips starting the capture.
            if (m_isRecording)
            {
                StopCaptureVideo(abort);
                m_isRecording = false;
            }

            if (abort)
            {
                LogService.Log("VIDEO_CAPTURE: VideoCapture.StopCapture: Calling Abort style callbacks");
                ActionExtension.AttemptInvoke(AbortCaptureCallback);
            }
            else
            {
                LogService.Log("VIDEO_CAPTURE: VideoCapture.StopCapture: Calling Stop style callbacks");
                ActionExtension.AttemptInvoke(StopCaptureCallback);
            }
        }

        void UpdateCamera(Camera newCamera)
        {
            // World position and rotation are copied, but the scale copied is the source's local
            // scale.
            transform.position = newCamera.transform.position;
            transform.rotation = newCamera.transform.rotation;
            transform.localScale = newCamera.transform.localScale;
        }

        /// <summary>
        /// Returns true only for Direct3D 11 and Direct3D 12 graphics devices; every other graphics
        /// API returns false, and each call writes a log line.
        /// </summary>
        public bool DeviceSupportsVideoCapture()
        {
            if (SystemInfo.graphicsDeviceType == GraphicsDeviceType.Direct3D11 ||
                SystemInfo.graphicsDeviceType == GraphicsDeviceType.Direct3D12)
            {
                LogService.Log("VIDEO_CAPTURE: DeviceSupportsVideoCapture : Supported on PC using D3D API");
                return true;
            }
            else
            {
                LogService.Log("VIDEO_CAPTURE: DeviceSupportsVideoCapture : Unsupported on PC using OpenGL");
                return false;
            }
        }
    }
}
