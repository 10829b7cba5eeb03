// Stand-in for RenderHeads AVPro Movie Capture and AVPro Video (RenderHeads.Media.*): there is no video encoder or
// decoder here. A capture keeps its settings and runs from StartCapture to StopCapture, then reports that its file
// could not be written; a media display keeps the player it shows.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProMovieCapture
{
    public enum AudioCaptureSource { None = 0, Unity = 1, Microphone = 2, Manual = 3, Wwise = 4, UnityAudioMixer = 5 }

    public static class NativePlugin
    {
        public enum Platform { Unknown = -2, Current = -1, Windows = 0, macOS = 1, iOS = 2, Android = 3 }
    }

    public struct VideoEncoderHints
    {
        public uint averageBitrate;
        public uint maximumBitrate;
        public float quality;
        public uint keyframeInterval;
    }

    public struct EncoderHints
    {
        public VideoEncoderHints videoHints;
    }

    /// <summary>The outcome of writing one capture's file.</summary>
    public class FileWritingHandler
    {
        public enum CompletionStatus { Pending, Success, Failed }

        public string Path { get; internal set; }
        public string FinalPath { get; internal set; }
        public CompletionStatus Status { get; internal set; } = CompletionStatus.Pending;
    }

    public class UnityAudioCapture : MonoBehaviour
    {
    }

    public class CaptureAudioFromAudioListener : UnityAudioCapture
    {
    }

    public abstract class CaptureBase : MonoBehaviour
    {
        public enum OutputPath { RelativeToProject, RelativeToPeristentData, Absolute, RelativeToDesktop, RelativeToPictures, RelativeToVideos, PhotoLibrary }

        public enum Resolution { POW2_8192x8192, Original, Custom }

        readonly EncoderHints[] m_Hints = new EncoderHints[4];

        public Action<FileWritingHandler> CompletedFileWritingAction;
        public OutputPath OutputFolder { get; set; } = OutputPath.RelativeToProject;
        public string OutputFolderPath { get; set; } = "Captures";
        public AudioCaptureSource AudioCaptureSource { get; set; }
        public UnityAudioCapture UnityAudioCapture { get; set; }
        public Resolution CameraRenderResolution { get; set; } = Resolution.Original;
        public Vector2 CameraRenderCustomResolution { get; set; }
        public bool IsCapturing { get; private set; }
        public string LastFilePath { get; private set; }

        static int Slot(NativePlugin.Platform platform) => platform == NativePlugin.Platform.Current ? Slot(Application.platform == RuntimePlatform.IPhonePlayer ? NativePlugin.Platform.iOS : Application.platform == RuntimePlatform.Android ? NativePlugin.Platform.Android : NativePlugin.Platform.Windows) : Mathf.Clamp((int)platform, 0, 3);

        public EncoderHints GetEncoderHints(NativePlugin.Platform platform) => m_Hints[Slot(platform)];
        public void SetEncoderHints(EncoderHints hints, NativePlugin.Platform platform) => m_Hints[Slot(platform)] = hints;

        /// <summary>Picks the audio codec for the audio source (there is one: the stand-in encodes nothing).</summary>
        public void SelectAudioCodec() { }

        public bool StartCapture()
        {
            if (IsCapturing) return false;
            LastFilePath = Path.Combine(Folder(), "capture_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".mp4");
            IsCapturing = true;
            return true;
        }

        /// <summary>Ends the capture; no encoder wrote the file, so the handler reports Failed.</summary>
        public void StopCapture(bool skipPendingFrames = false, bool ignorePendingFileWrites = false, bool invokeCompletion = true)
        {
            if (!IsCapturing) return;
            IsCapturing = false;
            if (!invokeCompletion) return;
            CompletedFileWritingAction?.Invoke(new FileWritingHandler { Path = LastFilePath, FinalPath = LastFilePath, Status = FileWritingHandler.CompletionStatus.Failed });
        }

        string Folder()
        {
            string root;
            switch (OutputFolder)
            {
                case OutputPath.Absolute: return OutputFolderPath;
                // Videos, Pictures and Desktop become folders of those names under
                // Application.persistentDataPath in this stub, where AVPro uses the user's own
                // videos, pictures and desktop folders.
                case OutputPath.RelativeToVideos: root = Path.Combine(Application.persistentDataPath, "Videos"); break;
                case OutputPath.RelativeToPictures: root = Path.Combine(Application.persistentDataPath, "Pictures"); break;
                case OutputPath.RelativeToDesktop: root = Path.Combine(Application.persistentDataPath, "Desktop"); break;
                case OutputPath.RelativeToProject: root = Application.dataPath; break;
                // PhotoLibrary falls through to Application.persistentDataPath here, where AVPro
                // saves into the device's photo library.
                default: root = Application.persistentDataPath; break;
            }
            return Path.Combine(root, OutputFolderPath ?? string.Empty);
        }
    }

    public class CaptureFromCamera : CaptureBase
    {
        public Camera Camera { get; private set; }
        public bool UseContributingCameras { get; private set; }

        public void SetCamera(Camera mainCamera, bool useContributingCameras = true)
        {
            Camera = mainCamera;
            UseContributingCameras = useContributingCameras;
        }
    }
}

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayerEvent
    {
        public enum EventType
        {
            MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, SubtitleChange, Stalled, Unstalled,
            ResolutionChanged, StartedSeeking, FinishedSeeking, StartedBuffering, FinishedBuffering, PropertiesChanged, PlaylistItemChanged,
            PlaylistFinished, TextTracksChanged
        }
    }

    /// <summary>A media player (nothing is decoded here).</summary>
    public class MediaPlayer : MonoBehaviour
    {
    }

    /// <summary>Shows a media player's frames on a canvas (here: keeps the player it is given).</summary>
    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer Player { get; set; }
    }
}
