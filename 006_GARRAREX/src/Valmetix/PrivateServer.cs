using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmetix
{
    // Where the game finds the private server: the keys of override.editor.ini,
    // read through StreamingFiles, with defaults behind every key: localhost,
    // socket port 9600 and API port 9601. A reading failure keeps the defaults.
    public static class PrivateServer
    {
        const string DefaultHost = "127.0.0.1";
        const int DefaultSfsPort = 9600, DefaultApiPort = 9601;

        public const string OverrideIni = "override.editor.ini";
        public static string Host => Setting("Container.Core.Connection.Server", DefaultHost);
        public static int SfsPort => Port("Container.Core.Connection.SockPort", DefaultSfsPort);
        public static int ApiPort => Port("API.Lorlaren.Port", DefaultApiPort);
        public static string ApiBase => "http://" + Host + ":" + ApiPort;
        // The server's build string from the settings; empty when unset.
        public static string Version => Setting("API.Version", string.Empty);

        static int Port(string key, int fallback) =>
            int.TryParse(Setting(key, string.Empty), out int port) && port > 0 && port <= 65535 ? port : fallback;

        static Dictionary<string, string> s_Settings;

        static string Setting(string key, string fallback) =>
            (s_Settings ?? (s_Settings = Load())).TryGetValue(key, out string value) && !string.IsNullOrEmpty(value) ? value : fallback;

        static Dictionary<string, string> Load()
        {
            var settings = new Dictionary<string, string>();
            try
            {
                string text = StreamingFiles.ReadText(OverrideIni);
                if (text != null) foreach (string line in text.Split('\n'))
                {
                    int at = line.IndexOf('=');
                    if (at > 0 && (line.StartsWith("Container", StringComparison.Ordinal) || line.StartsWith("API", StringComparison.Ordinal)))
                        settings[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim().Trim('"');
                }
            }
            catch (Exception) { }
            return settings;
        }
    }
}
