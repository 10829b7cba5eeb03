// Stand-in for the Unity engine (UnityEngine.CoreModule): Application (paths are folders under a settable root,
// platform, version, quit and log events).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32,
        Lumin = 33,
        Stadia = 34,
        CloudRendering = 35,
        PS5 = 44,
        LinuxServer = 21,
        WindowsServer = 22,
        OSXServer = 23
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Hindi = 42, Unknown = 43, Hungarian = 18
    }

    public enum ApplicationInstallMode
    {
        Unknown = 0,
        Store = 1,
        DeveloperBuild = 2,
        Adhoc = 3,
        Enterprise = 4,
        Editor = 5
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public partial class Application
    {
        static string s_Root = Path.Combine(Path.GetTempPath(), "Program-player");
        static bool s_Focused = true;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Action unloading;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        public static event Action<string> deepLinkActivated;
        public static event UnityEngine.Events.UnityAction onBeforeRender;

        /// <summary>The loop calls this each frame before the GUI pass, where the engine would render.</summary>
        internal static void RaiseBeforeRender() => onBeforeRender?.Invoke();

        /// <summary>The folder under which persistentDataPath, streamingAssetsPath, dataPath and temporaryCachePath live (the player may set it).</summary>
        public static string root
        {
            get { return s_Root; }
            set { s_Root = value; }
        }

        static string Folder(string name)
        {
            string p = Path.Combine(s_Root, name);
            Directory.CreateDirectory(p);
            return p;
        }

        public static string persistentDataPath => Folder("persistent");
        public static string streamingAssetsPath => Folder("streaming");
        public static string dataPath => Folder("data");
        public static string temporaryCachePath => Folder("cache");
        public static string consoleLogPath => Path.Combine(Folder("logs"), "Player.log");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isConsolePlatform => false;
        /// <summary>
        /// Fixed at true in this stub, whereas Unity reports true only when the player was started
        /// in batch mode; isEditor, isPlaying and genuine are fixed values here too.
        /// </summary>
        public static bool isBatchMode => true;
        public static bool isPlaying => true;
        public static bool isFocused => s_Focused;
        public static bool runInBackground { get; set; } = true;
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion => "2022.3.0f1";
        public static string productName { get; set; } = "Program";
        public static string companyName { get; set; } = "Program";
        public static string identifier { get; set; } = "com.program.player";
        public static string buildGUID => "00000000000000000000000000000000";
        public static string cloudProjectId => "";
        /// <summary>The link the player was launched with (the player's --deeplink), then the last link activated; empty when none.</summary>
        public static string absoluteURL { get; set; } = "";
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.DeveloperBuild;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Always gives ScriptOnly, and SetStackTraceLogType below ignores its arguments, so a
        /// value set there is never read back, unlike Unity, which returns what was set for that
        /// log type.
        /// </summary>
        public static StackTraceLogType GetStackTraceLogType(LogType logType) => StackTraceLogType.ScriptOnly;
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

        /// <summary>Opening a URL leaves the program; here it is only logged.</summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit() => Quit(0);

        /// <summary>
        /// The exit code is ignored here: once no wantsToQuit handler returns false, this only sets
        /// EngineLoop.QuitRequested. Unity ends the process and hands it this code.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null)
            {
                foreach (Func<bool> f in wantsToQuit.GetInvocationList())
                {
                    if (!f()) return;
                }
            }
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// This only raises the unloading event; Unity also unloads the runtime.
        /// </summary>
        public static void Unload() => unloading?.Invoke();

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void SetFocused(bool focused)
        {
            if (s_Focused == focused) return;
            s_Focused = focused;
            focusChanged?.Invoke(focused);
        }

        /// <summary>Raises the low-memory event (the player's "lowmemory" command).</summary>
        public static void RaiseLowMemory() => lowMemory?.Invoke();

        /// <summary>Raises the deep-link event (the player's "deeplink URL" command).</summary>
        public static void RaiseDeepLink(string url)
        {
            absoluteURL = url;
            deepLinkActivated?.Invoke(url);
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.IsRegistered(levelName);
        /// <summary>
        /// Authorization is never granted here. RequestUserAuthorization gives an operation that is
        /// already complete and never asks the user, unlike Unity, which prompts on the platforms
        /// that support it.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) => false;
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public static partial class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static System.Collections.Generic.Dictionary<string, object> s_Values;

        static string FilePath => Path.Combine(Application.root, "PlayerPrefs.json");

        static System.Collections.Generic.Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new System.Collections.Generic.Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    using (var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(FilePath)))
                    {
                        foreach (System.Text.Json.JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            string type = p.Value.GetProperty("t").GetString();
                            System.Text.Json.JsonElement v = p.Value.GetProperty("v");
                            s_Values[p.Name] = type == "i" ? v.GetInt32() : type == "f" ? (object)v.GetSingle() : v.GetString();
                        }
                    }
                }
                return s_Values;
            }
        }

        /// <summary>Forgets what was read so that the next call reads the file under the current root again.</summary>
        public static void Reload()
        {
            lock (s_Lock) s_Values = null;
        }

        /// <summary>
        /// Each Set, DeleteKey and DeleteAll rewrites the whole PlayerPrefs.json under
        /// Application.root at once, so Save adds nothing. Unity keeps such changes in memory until
        /// Save is called or the application quits, and stores them in platform storage rather than
        /// a JSON file.
        /// </summary>
        static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
                Write();
            }
        }

        static void Write()
        {
            var o = new System.Collections.Generic.Dictionary<string, object>();
            foreach (var kv in Values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                o[kv.Key] = new System.Collections.Generic.Dictionary<string, object> { { "t", t }, { "v", kv.Value } };
            }
            Directory.CreateDirectory(Application.root);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(o));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (Values.Remove(key)) Write();
            }
        }
        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Values.Clear();
                Write();
            }
        }
        public static void Save()
        {
            lock (s_Lock) Write();
        }
    }
}
