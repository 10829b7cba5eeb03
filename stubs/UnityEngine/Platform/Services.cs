// Stand-in for Unity Gaming Services core (Unity.Services.Core), Social (UnityEngine.SocialPlatforms),
// CrashReportHandler, Sprites.DataUtility and UDP's MiniJson: services initialize locally (no cloud here), no social
// platform signs in, crash metadata is kept, sprite UVs are worked out from the sprite's rect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState
    {
        Uninitialized = 0,
        Initializing = 1,
        Initialized = 2
    }

    public partial class InitializationOptions
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public InitializationOptions SetOption(string key, object value)
        {
            m_Values[key] = value;
            return this;
        }
        public bool TryGetOption<T>(string key, out T option)
        {
            option = default;
            if (!m_Values.TryGetValue(key, out object v) || !(v is T t)) return false;
            option = t;
            return true;
        }
    }

    public interface IUnityServices
    {
        ServicesInitializationState State { get; }
        Task InitializeAsync(InitializationOptions options = null);
    }

    sealed class LocalServices : IUnityServices
    {
        public ServicesInitializationState State { get; private set; }

        /// <summary>
        /// The options are ignored and the state becomes Initialized at once with no network call,
        /// so this never fails; Unity Services contacts its cloud backend while initializing and
        /// can fault the task.
        /// </summary>
        public Task InitializeAsync(InitializationOptions options = null)
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }

    public static partial class UnityServices
    {
        static readonly LocalServices s_Default = new LocalServices();
        static readonly Dictionary<string, IUnityServices> s_Services = new Dictionary<string, IUnityServices>();

        public static ServicesInitializationState State => s_Default.State;
        public static IUnityServices Instance => s_Default;
        public static Task InitializeAsync() => s_Default.InitializeAsync();
        public static Task InitializeAsync(InitializationOptions options) => s_Default.InitializeAsync(options);
        public static IUnityServices CreateServices(string servicesId)
        {
            if (!s_Services.TryGetValue(servicesId ?? "", out IUnityServices s)) s_Services[servicesId ?? ""] = s = new LocalServices();
            return s;
        }
        public static IUnityServices GetServices(string servicesId) => s_Services.TryGetValue(servicesId ?? "", out IUnityServices s) ? s : null;
    }
}

namespace Unity.Services.Core.Environments
{
    public static partial class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
            => self.SetOption("com.unity.services.core.environment-name", environmentName);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    /// <summary>No social platform here: the local user never signs in.</summary>
    sealed class NoLocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "0";
        public bool isFriend => false;
        public UserState state => UserState.Offline;
        public Texture2D image => null;
        public IUserProfile[] friends => new IUserProfile[0];
        public bool authenticated => false;
        public bool underage => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform");
        public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine
{
    public static partial class Social
    {
        static readonly SocialPlatforms.ILocalUser s_LocalUser = new SocialPlatforms.NoLocalUser();

        public static SocialPlatforms.ILocalUser localUser => s_LocalUser;
        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.CrashReportHandler
{
    public static partial class CrashReportHandler
    {
        /// <summary>
        /// Metadata is only held in this dictionary and no crash report is ever captured or sent
        /// here, while Unity's handler attaches these pairs to the reports it uploads.
        /// </summary>
        static readonly Dictionary<string, string> s_Metadata = new Dictionary<string, string>();

        public static bool enableCaptureExceptions { get; set; } = true;
        public static uint logBufferSize { get; set; } = 10;
        public static void SetUserMetadata(string key, string value)
        {
            lock (s_Metadata)
            {
                if (value == null) s_Metadata.Remove(key);
                else s_Metadata[key] = value;
            }
        }
        public static string GetUserMetadata(string key)
        {
            lock (s_Metadata) return s_Metadata.TryGetValue(key, out string v) ? v : null;
        }
    }
}

namespace UnityEngine.Sprites
{
    public sealed partial class DataUtility
    {
        static Vector4 Uv(Sprite sprite, Rect r)
        {
            if (sprite == null || sprite.texture == null || sprite.texture.width == 0 || sprite.texture.height == 0) return new Vector4(0f, 0f, 1f, 1f);
            float w = sprite.texture.width, h = sprite.texture.height;
            return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
        }

        public static Vector4 GetOuterUV(Sprite sprite) => sprite == null ? new Vector4(0f, 0f, 1f, 1f) : Uv(sprite, sprite.textureRect);
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite == null) return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.textureRect;
            Vector4 b = sprite.border;
            return Uv(sprite, Rect.MinMaxRect(r.xMin + b.x, r.yMin + b.y, r.xMax - b.z, r.yMax - b.w));
        }
        /// <summary>
        /// Always zero here; Unity gives the transparent margin trimmed from a tightly packed
        /// sprite, so sizes built on padding may differ.
        /// </summary>
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
        public static Vector2 GetMinSize(Sprite sprite) => sprite == null ? Vector2.zero : new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w);
    }
}

namespace UnityEngine.UDP.Common
{
    /// <summary>JSON text of plain values: dictionaries, lists, strings, numbers, booleans and null.</summary>
    public static partial class MiniJson
    {
        public static string JsonEncode(object json)
        {
            var sb = new StringBuilder();
            Write(sb, json);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null:
                    sb.Append("null");
                    break;
                case string s:
                    sb.Append('"');
                    foreach (char c in s)
                    {
                        switch (c)
                        {
                            case '"': sb.Append("\\\""); break;
                            case '\\': sb.Append("\\\\"); break;
                            case '\n': sb.Append("\\n"); break;
                            case '\r': sb.Append("\\r"); break;
                            case '\t': sb.Append("\\t"); break;
                            default:
                                if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                                else sb.Append(c);
                                break;
                        }
                    }
                    sb.Append('"');
                    break;
                case bool b:
                    sb.Append(b ? "true" : "false");
                    break;
                case IDictionary d:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry e in d)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, e.Key.ToString());
                        sb.Append(':');
                        Write(sb, e.Value);
                    }
                    sb.Append('}');
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (object item in list)
                    {
                        if (!firstItem) sb.Append(',');
                        firstItem = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                case char ch:
                    Write(sb, ch.ToString());
                    break;
                case IFormattable f when v.GetType().IsPrimitive || v is decimal:
                    sb.Append(f.ToString(null, CultureInfo.InvariantCulture));
                    break;
                default:
                    Write(sb, v.ToString());
                    break;
            }
        }
    }
}
