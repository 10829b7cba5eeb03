/*
 * Plays video for each owner object through one of two backends: on Android a Java player object
 * reached through the Unity player class, elsewhere a native decoder library called by P/Invoke.
 * Each owner gets a lazily created Player record holding its handle, frame buffer, texture and
 * stored settings, so every public method takes the owner and looks that record up. State queries
 * go through Get and controls through Command, which pick the backend each call. Render copies the
 * latest decoded frame into a reused Texture2D, and Update reports a decoder error once per opened
 * media. OpenMedia must come before playback calls, and Dispose drops the owner's record.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace EvleNo
{
    public static class MacVideo
    {
        private const string Library = "AvakinVideo";

        /// <summary>
        /// Field indices passed to the native getter, and also used as positions in the Android
        /// status array.
        /// </summary>
        private const int FieldState = 0;
        private const int FieldPosition = 1;
        private const int FieldDuration = 2;
        private const int FieldSeeking = 3;
        private const int FieldPlaying = 4;
        private const int FieldPaused = 5;
        private const int FieldFinished = 6;
        private const int FieldBuffering = 7;
        private const int FieldHasAudio = 8;
        private const int FieldWidth = 9;
        private const int FieldHeight = 10;

        /// <summary>
        /// Command codes sent with one double argument to either backend.
        /// </summary>
        private const int CommandPlay = 0;
        private const int CommandPause = 1;
        private const int CommandStop = 2;
        private const int CommandSeek = 3;
        private const int CommandVolume = 4;
        private const int CommandMute = 5;
        private const int CommandLoop = 6;
        private const int CommandRate = 7;

        /// <summary>
        /// Values of the state field compared by CanPlay and Update.
        /// </summary>
        private const double StateReady = 2;
        private const double StateError = 3;

        /// <summary>
        /// Tri-state cache for the native probe: 0 means not yet tested, 1 means the library
        /// loaded, -1 means it is missing.
        /// </summary>
        private static int native;
        /// <summary>
        /// Holds Player records weakly keyed by owner, so the table itself does not keep an owner
        /// alive; Dispose removes the entry explicitly.
        /// </summary>
        private static readonly ConditionalWeakTable<object, Player> Players = new ConditionalWeakTable<object, Player>();

        [DllImport(Library)]
        private static extern IntPtr VALMETIXVideoOpen([MarshalAs(UnmanagedType.LPUTF8Str)] string path);
        [DllImport(Library)]
        private static extern void VALMETIXVideoClose(IntPtr handle);
        [DllImport(Library)]
        private static extern double VALMETIXVideoGet(IntPtr handle, int field);
        [DllImport(Library)]
        private static extern IntPtr VALMETIXVideoError(IntPtr handle);
        [DllImport(Library)]
        private static extern void VALMETIXVideoCommand(IntPtr handle, int command, double value);
        [DllImport(Library)]
        private static extern int VALMETIXVideoFrame(IntPtr handle, IntPtr destination, int capacity, out int width, out int height);

        /// <summary>
        /// GetValue builds a new Player the first time an owner is seen, so settings can be stored
        /// before any media is opened.
        /// </summary>
        private static Player State(object owner)
        {
            return Players.GetValue(owner, static _ => new Player());
        }

        private static bool OnAndroid => Application.platform == RuntimePlatform.Android;

        /// <summary>
        /// Without a native library off Android every field reads as 0, so the boolean queries
        /// report false and sizes report zero.
        /// </summary>
        private static double Get(object owner, int field)
        {
            if (OnAndroid) return AndroidGet(State(owner), field);
            if (!Native()) return 0;
            return VALMETIXVideoGet(State(owner).handle, field);
        }

        private static void Command(object owner, int command, double value = 0)
        {
            if (OnAndroid) AndroidCommand(State(owner), command, value);
            else if (Native()) VALMETIXVideoCommand(State(owner).handle, command, value);
        }

        /// <summary>
        /// With no Java player, the duration field reads as positive infinity and all other fields
        /// as 0. The Java status array is fetched at most once per Unity frame and cached with that
        /// frame number; a failed fetch caches null for the frame, so fields read 0 until the next
        /// frame. An index past the array's end also yields 0.
        /// </summary>
        private static double AndroidGet(Player player, int field)
        {
            if (player.java == null) return field == 2 ? double.PositiveInfinity : 0;
            if (player.status == null || player.statusFrame != Time.frameCount)
            {
                try { player.status = player.java.Call<double[]>("status"); }
                catch (Exception exception)
                {
                    player.status = null;
                    Warning(player, exception);
                }
                player.statusFrame = Time.frameCount;
            }
            return player.status != null && field < player.status.Length ? player.status[field] : 0;
        }

        /// <summary>
        /// Setting statusFrame to -1 marks the cached status stale, so a Get in the same frame sees
        /// the command's effect.
        /// </summary>
        private static void AndroidCommand(Player player, int command, double value)
        {
            if (player.java == null) return;
            try { player.java.Call("command", command, value); }
            catch (Exception exception) { Warning(player, exception); }
            player.statusFrame = -1;
        }

        /// <summary>
        /// Logs only the first exception per player; CloseMedia clears the flag so new media can
        /// warn again.
        /// </summary>
        private static void Warning(Player player, Exception exception)
        {
            if (player.warned) return;
            player.warned = true;
            Debug.LogWarning("AvakinVideo Android provider: " + exception.Message);
        }

        /// <summary>
        /// Any failure while creating the Java player is logged and leaves java null, and the
        /// return value reports whether a player exists.
        /// </summary>
        private static bool OpenAndroid(Player player, string path)
        {
            try
            {
                using AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                player.java = unity.CallStatic<AndroidJavaObject>("valmetixOpenVideoPlayer", path);
            }
            catch (Exception exception)
            {
                Debug.LogWarning("AvakinVideo Android provider unavailable for " + path + ": " + exception.Message);
                player.java = null;
            }
            return player.java != null;
        }

        /// <summary>
        /// An exception from the Java close call is only logged, and the object is still disposed
        /// so its reference is released.
        /// </summary>
        private static void CloseAndroid(Player player)
        {
            if (player.java != null)
            {
                try { player.java.Call("close"); } catch (Exception exception) { Debug.LogWarning("AvakinVideo Android provider close: " + exception.Message); }
                player.java.Dispose();
            }
            if (player.delivery != null) player.delivery.Dispose();
            player.java = null;
            player.delivery = null;
            player.status = null;
            player.statusFrame = -1;
        }

        /// <summary>
        /// Returns a message string in every case: the Java version, a fixed text when no player
        /// exists, or the exception message.
        /// </summary>
        private static string AndroidVersion(Player player)
        {
            try { return player.java != null ? player.java.Call<string>("version") : "unavailable"; }
            catch (Exception exception) { return exception.Message; }
        }

        /// <summary>
        /// The Java frame call returns a byte count; a negative value asks for a direct buffer of
        /// that many bytes. For example, -8294400 binds an 8294400-byte buffer, records it as
        /// capacity, and asks again. A result of zero or less, or no bound buffer, means there is
        /// no frame to upload. The pixel data is then copied from the buffer's address into an
        /// RGBA32 texture sized from the Java size call.
        /// </summary>
        private static void RenderAndroid(Player player)
        {
            if (player.java == null) return;
            try
            {
                int capacity = player.java.Call<int>("frame");
                if (capacity < 0)
                {
                    if (player.delivery != null) player.delivery.Dispose();
                    player.delivery = player.java.Call<AndroidJavaObject>("bind", -capacity);
                    player.capacity = -capacity;
                    capacity = player.java.Call<int>("frame");
                }
                if (capacity <= 0 || player.delivery == null) return;
                int[] size = player.java.Call<int[]>("size");
                Texture2D target = Texture(player, size[0], size[1], TextureFormat.RGBA32);
                target.LoadRawTextureData(Address(player.delivery), capacity);
                target.Apply(false, false);
                player.frames++;
            }
            catch (Exception exception) { Warning(player, exception); }
        }

        /// <summary>
        /// Gets the native address of a Java direct buffer through JNI, so the texture can read the
        /// pixels without copying them into managed memory.
        /// </summary>
        private unsafe static IntPtr Address(AndroidJavaObject buffer)
        {
            return (IntPtr)AndroidJNI.GetDirectBufferAddress(buffer.GetRawObject());
        }

        /// <summary>
        /// Probes the library once by reading field 0 on a null handle. Only a missing library or
        /// entry point is caught and cached as unavailable; any other exception passes to the
        /// caller, leaving the probe untested.
        /// </summary>
        private static bool Native()
        {
            if (native == 0)
            {
                try { VALMETIXVideoGet(IntPtr.Zero, 0); native = 1; }
                catch (Exception exception) when (exception is DllNotFoundException || exception is EntryPointNotFoundException)
                {
                    native = -1;
                    Debug.LogWarning("AvakinVideo native decoder is unavailable for " + Application.platform + ". Rebuild and place its .bundle, .so, .dll, or .dylib in the build Plugins folder.");
                }
            }
            return native > 0;
        }

        public static string GetVersion(object owner) { return OnAndroid ? "android-video-decoder-1.0.0" : "video-decoder-1.0.0"; }
        public static string GetExpectedVersion(object owner) { return GetVersion(owner); }
        /// <summary>
        /// Any earlier media is closed first, so a failed open leaves the owner with no media.
        /// After a successful open, the stored volume, mute, loop and rate are sent again, because
        /// setters called earlier only changed the Player record.
        /// </summary>
        public static bool OpenMedia(object owner, string path)
        {
            CloseMedia(owner);
            Player player = State(owner);
            if (OnAndroid)
            {
                if (!OpenAndroid(player, path)) return false;
            }
            else
            {
                if (!Native()) return false;
                player.handle = VALMETIXVideoOpen(path);
                if (player.handle == IntPtr.Zero) return false;
            }
            Command(owner, CommandVolume, player.volume);
            Command(owner, CommandMute, player.muted ? 1 : 0);
            Command(owner, CommandLoop, player.loop ? 1 : 0);
            Command(owner, CommandRate, player.rate);
            Debug.Log("AvakinVideo: opened " + path);
            return true;
        }
        /// <summary>
        /// Releases the Android player, the native handle, the unmanaged pixel buffer and the
        /// texture, then resets frame and error state. Volume, rate, loop and mute are kept for the
        /// next OpenMedia.
        /// </summary>
        public static void CloseMedia(object owner)
        {
            Player player = State(owner);
            if (OnAndroid) CloseAndroid(player);
            if (player.handle != IntPtr.Zero) VALMETIXVideoClose(player.handle);
            if (player.pixels != IntPtr.Zero) Marshal.FreeHGlobal(player.pixels);
            if (player.texture != null) UnityEngine.Object.Destroy(player.texture);
            // Zeroing the pointers keeps a second CloseMedia from closing or freeing them again.
            player.handle = player.pixels = IntPtr.Zero;
            player.capacity = 0;
            player.texture = null;
            player.frames = 0;
            player.reportedError = false;
            player.warned = false;
        }
        public static void Dispose(object owner) { CloseMedia(owner); Players.Remove(owner); }
        public static bool HasMetaData(object owner) { return CanPlay(owner); }
        public static bool CanPlay(object owner) { return Get(owner, FieldState) == StateReady; }
        public static bool HasAudio(object owner) { return Get(owner, FieldHasAudio) != 0; }
        /// <summary>
        /// Both dimensions must be positive; before metadata arrives they read 0 and this is false.
        /// </summary>
        public static bool HasVideo(object owner) { return GetVideoWidth(owner) > 0 && GetVideoHeight(owner) > 0; }
        public static void Play(object owner) { Command(owner, CommandPlay); }
        public static void Pause(object owner) { Command(owner, CommandPause); }
        public static void Stop(object owner) { Command(owner, CommandStop); }
        public static bool IsSeeking(object owner) { return Get(owner, FieldSeeking) != 0; }
        public static bool IsPlaying(object owner) { return Get(owner, FieldPlaying) != 0; }
        public static bool IsPaused(object owner) { return Get(owner, FieldPaused) != 0; }
        public static bool IsFinished(object owner) { return Get(owner, FieldFinished) != 0; }
        public static bool IsBuffering(object owner) { return Get(owner, FieldBuffering) != 0; }
        public static double GetDuration(object owner) { return Get(owner, FieldDuration); }
        public static double GetCurrentTime(object owner) { return Get(owner, FieldPosition); }
        public static int GetVideoWidth(object owner) { return (int)Get(owner, FieldWidth); }
        public static int GetVideoHeight(object owner) { return (int)Get(owner, FieldHeight); }
        public static float GetVideoFrameRate(object owner) { return 30; }
        public static float GetVideoDisplayRate(object owner) { return 30; }
        /// <summary>
        /// Only texture index 0 exists; it stays null until Render uploads a first frame.
        /// </summary>
        public static Texture GetTexture(object owner, int index) { return index == 0 ? State(owner).texture : null; }
        public static int GetTextureFrameCount(object owner) { return State(owner).frames; }
        public static bool RequiresVerticalFlip(object owner) { return true; }
        public static void Seek(object owner, double seconds) { Command(owner, CommandSeek, seconds); }
        public static void SeekFast(object owner, double seconds) { Seek(owner, seconds); }
        public static float GetPlaybackRate(object owner) { return State(owner).rate; }
        public static float GetVolume(object owner) { return State(owner).volume; }
        public static bool IsMuted(object owner) { return State(owner).muted; }
        public static bool IsLooping(object owner) { return State(owner).loop; }
        public static void SetLooping(object owner, bool loop) { State(owner).loop = loop; Command(owner, CommandLoop, loop ? 1 : 0); }
        public static void MuteAudio(object owner, bool muted) { State(owner).muted = muted; Command(owner, CommandMute, muted ? 1 : 0); }
        /// <summary>
        /// Clamps to 0..1 before storing, so SetVolume(1.5f) stores and sends 1.
        /// </summary>
        public static void SetVolume(object owner, float volume) { State(owner).volume = Mathf.Clamp01(volume); Command(owner, CommandVolume, State(owner).volume); }
        /// <summary>
        /// Clamps to 0..4, so a requested rate of 6 is stored and sent as 4, and a negative rate
        /// becomes 0.
        /// </summary>
        public static void SetPlaybackRate(object owner, float rate) { State(owner).rate = Mathf.Clamp(rate, 0, 4); Command(owner, CommandRate, State(owner).rate); }

        /// <summary>
        /// Returns 0 unless the state field reads the error value, and returns 100 only the first
        /// time after each open, since reportedError latches until CloseMedia. The logged text
        /// comes from the Java version call on Android and from the native error string elsewhere.
        /// </summary>
        public static int Update(object owner)
        {
            Player player = State(owner);
            if (Get(owner, FieldState) != StateError || player.reportedError) return 0;
            player.reportedError = true;
            Debug.LogError("AvakinVideo: " + (OnAndroid ? AndroidVersion(player) : Marshal.PtrToStringUTF8(VALMETIXVideoError(player.handle))));
            return 100;
        }

        /// <summary>
        /// Native frames follow the same size protocol as Android: a negative return is the buffer
        /// size needed, for which the old unmanaged buffer is freed, a new one of that size is
        /// allocated, and the frame is requested again. The buffer is kept between calls, so
        /// reallocation happens only when the needed size exceeds what the decoder accepts. Frames
        /// arrive as BGRA32.
        /// </summary>
        public static void Render(object owner)
        {
            Player player = State(owner);
            if (OnAndroid) { RenderAndroid(player); return; }
            if (!Native()) return;
            int bytes, width, height;
            bytes = VALMETIXVideoFrame(player.handle, player.pixels, player.capacity, out width, out height);
            if (bytes < 0)
            {
                if (player.pixels != IntPtr.Zero) Marshal.FreeHGlobal(player.pixels);
                player.capacity = -bytes;
                player.pixels = Marshal.AllocHGlobal(player.capacity);
                bytes = VALMETIXVideoFrame(player.handle, player.pixels, player.capacity, out width, out height);
            }
            // Zero or a second negative result means no new frame, so the texture and frame count
            // stay unchanged.
            if (bytes <= 0) return;
            Texture2D target = Texture(player, width, height, TextureFormat.BGRA32);
            target.LoadRawTextureData(player.pixels, bytes);
            target.Apply(false, false);
            player.frames++;
        }

        /// <summary>
        /// Reuses the owner's texture while width and height match, and otherwise destroys it and
        /// creates a new one without mipmaps. HideAndDontSave keeps it out of the hierarchy and
        /// scene saving, which is why CloseMedia destroys it explicitly.
        /// </summary>
        private static Texture2D Texture(Player player, int width, int height, TextureFormat format)
        {
            if (player.texture == null || player.texture.width != width || player.texture.height != height)
            {
                if (player.texture != null) UnityEngine.Object.Destroy(player.texture);
                player.texture = new Texture2D(width, height, format, false) { name = "avakin-video-y", filterMode = FilterMode.Bilinear, wrapMode = TextureWrapMode.Clamp, hideFlags = HideFlags.HideAndDontSave };
                Debug.Log("AvakinVideo: decoder texture " + width + "x" + height + " created");
            }
            return player.texture;
        }

        private sealed class Player
        {
            /// <summary>
            /// Native decoder handle; IntPtr.Zero when no native media is open.
            /// </summary>
            internal IntPtr handle;
            /// <summary>
            /// Unmanaged frame buffer of capacity bytes, owned here and freed by CloseMedia or by
            /// Render when it grows.
            /// </summary>
            internal IntPtr pixels;
            internal int capacity;
            internal Texture2D texture;
            /// <summary>
            /// Counts frames uploaded to the texture since the last open, read by
            /// GetTextureFrameCount.
            /// </summary>
            internal int frames;
            internal float volume = 1;
            internal float rate = 1;
            internal bool loop;
            internal bool muted;
            internal bool reportedError;
            internal bool warned;
            internal AndroidJavaObject java;
            internal AndroidJavaObject delivery;
            /// <summary>
            /// Cached Android status array, valid for the Unity frame in statusFrame; -1 forces a
            /// refetch.
            /// </summary>
            internal double[] status;
            internal int statusFrame = -1;
        }
    }
}
