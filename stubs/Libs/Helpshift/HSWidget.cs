// Stand-in for the Helpshift web-widget SDK (HSWidgetLibrary): there is no support widget here; it keeps its
// configuration and whether it is shown, so the game's help buttons work against it.
namespace HSWidgetLibrary
{
    public class HelpshiftConfig
    {
        public string Domain;
        public string PlatformId;
        public string AppId;
        public string WidgetType;
        public System.Collections.Generic.Dictionary<string, object> Cifs;
        public string UserId;
        public string UserName;
        public string UserAuthToken;
        public string FaqId;
        public string SectionId;
        public string Language;
    }

    public static class Helpshift
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsShown { get; private set; }
        public static string ConfigPath { get; private set; }
        public static HelpshiftConfig Config { get; private set; }

        public static void Initialize(string configPath, HelpshiftConfig config)
        {
            ConfigPath = configPath;
            Config = config;
            IsInitialized = true;
        }

        public static void Show() => IsShown = IsInitialized;
        public static void Hide() => IsShown = false;

        /// <summary>The widget's per-frame work; nothing to do without a widget.</summary>
        public static void Update() { }

        public static void CleanUp()
        {
            IsShown = false;
            IsInitialized = false;
            Config = null;
        }
    }
}
