using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using StubServer.SmartFox;

namespace Tests
{
    /// <summary>The server stand-in of one test: web API, CDN and SmartFox on free ports of its own, its data fresh from the seed.</summary>
    public sealed class GameServer : IAsyncDisposable
    {
        public WebApplication App { get; private set; }

        /// <summary>The web API's address, "http://127.0.0.1:PORT/" (the player reaches it through WEB_API_ENDPOINT).</summary>
        public string Url { get; private set; }

        /// <summary>The SmartFox zone's port (-1 when the settings turn it off).</summary>
        public int SmartFoxPort => SmartFoxServer.For(App).Port;

        /// <summary>Starts a server; settings ("--GameWeb:X=...", "--SmartFox:X=...") come after the free ports and win over them.</summary>
        public static async Task<GameServer> StartAsync(params string[] settings)
        {
            var args = new List<string> { "--urls", "http://127.0.0.1:0", "--SmartFox:Port=0", "--SmartFox:SslPort=-1", "--hostBuilder:reloadConfigOnChange=false" };
            args.AddRange(settings);
            WebApplication app = StubServer.ServerHost.Build(args.ToArray());
            await app.StartAsync();
            return new GameServer { App = app, Url = app.Urls.First().TrimEnd('/') + "/" };
        }

        public async ValueTask DisposeAsync() => await App.StopAsync();
    }

    /// <summary>
    /// The player (its own program) in a fresh data folder, pointed at a test's server: commands go to its standard
    /// input as a person types them, and its output (the screen prints, the game's log) is kept as it comes (and
    /// written at the end to the folder PLAYER_TEST_LOGS names, if set).
    /// </summary>
    public sealed class PlayerRun : IDisposable
    {
        /// <summary>The login by e-mail of the seeded player, from the login welcome screen to the front end.</summary>
        public const string LogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\n"
            + "click SubmitButton\n";

        /// <summary>The front end, after the login.</summary>
        public const string FrontEnd = "until \"State_Bootup > State_FrontEnd\" 90s\n";

        /// <summary>
        /// After the login, the front end's main panel: the daily bonus's reward continued, the bonus left by its exit,
        /// the market feed by its continue button (and gone).
        /// </summary>
        public const string ToTheFrontEnd = "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
            + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil ContinueBtn\nclick ContinueBtn\nuntil no Panel_MarketFeed(Clone)\nuntil Panel_Frontend2(Clone)/TravelCell\n";

        /// <summary>In a room, after a link to one at launch: no state left on the game's stack, a name tag over an avatar.</summary>
        public const string InRoom = "until \"game states: none (app state Live)\" 90s\nuntil Panel_NameTags(Clone)/CachedRT/NameTag_\n";

        readonly Process m_Player;
        readonly string m_Root;

        /// <summary>The player's root folder (--root): its persistent data under "persistent".</summary>
        public string Root => m_Root;
        readonly StringBuilder m_Output = new StringBuilder();

        PlayerRun(GameServer server, string arguments, int processors = 0)
        {
            string root = m_Root = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --root \"{root}\" --quiet {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["WEB_API_ENDPOINT"] = server?.Url ?? NobodyThere();
            if (processors > 0)
            {
                // The device the game measures (SystemInfo.processorCount) has this many cores.
                start.Environment["DOTNET_PROCESSOR_COUNT"] = processors.ToString();
            }
            m_Player = Process.Start(start);
            m_Player.OutputDataReceived += (_, e) => Keep(e.Data);
            m_Player.ErrorDataReceived += (_, e) => Keep(e.Data);
            m_Player.BeginOutputReadLine();
            m_Player.BeginErrorReadLine();
        }

        /// <summary>An address on this machine that no server answers (a free port, let go).</summary>
        static string NobodyThere()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>Starts the player against the server (none: no server answers) with these arguments.</summary>
        public static PlayerRun Start(GameServer server, string arguments = "") => new PlayerRun(server, arguments);

        /// <summary>Runs the player with these commands to their end and gives back what it printed.</summary>
        public static string Run(GameServer server, string commands, string arguments = "", int processors = 0)
        {
            using (PlayerRun player = new PlayerRun(server, arguments, processors))
            {
                return player.End(commands);
            }
        }

        /// <summary>Hears each line of the output as it comes (on the reading thread).</summary>
        public event Action<string> Line;

        void Keep(string line)
        {
            if (line == null) return;
            lock (m_Output)
            {
                m_Output.AppendLine(line);
            }
            Line?.Invoke(line);
        }

        /// <summary>What the player printed so far.</summary>
        public string Output
        {
            get
            {
                lock (m_Output)
                {
                    return m_Output.ToString();
                }
            }
        }

        /// <summary>Types these commands (lines) into the player.</summary>
        public void Send(string commands)
        {
            m_Player.StandardInput.Write(commands);
            m_Player.StandardInput.Flush();
        }

        /// <summary>
        /// Waits until the output holds the text as often as count (the player's own waits bound it; 180 s at most), and
        /// a screen being printed last has come in whole (its game states line, which ends it).
        /// </summary>
        public async Task<string> SeenAsync(string text, int count = 1)
        {
            var waited = Stopwatch.StartNew();
            while (waited.Elapsed < TimeSpan.FromSeconds(180) && !m_Player.HasExited)
            {
                string output = Output;
                int seen = 0;
                for (int at = output.IndexOf(text, StringComparison.Ordinal); at >= 0; at = output.IndexOf(text, at + 1, StringComparison.Ordinal))
                {
                    seen++;
                }
                int screen = output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
                if (seen >= count && (screen < 0 || output.IndexOf("\ngame states: ", screen, StringComparison.Ordinal) >= 0)) return output;
                await Task.Delay(100);
            }
            return Output;
        }

        /// <summary>
        /// Types the last commands, ends the input and waits for the player to quit; gives back all it printed.
        /// </summary>
        public string End(string commands = "")
        {
            if (!m_Player.HasExited)
            {
                try
                {
                    m_Player.StandardInput.Write(commands);
                    m_Player.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The player ended already.
                }
            }
            if (!m_Player.WaitForExit(300000))
            {
                m_Player.Kill(true);
            }
            m_Player.WaitForExit();
            return Output;
        }

        /// <summary>The part of the output from the last screen print that starts with this header on.</summary>
        public static string LastScreen(string output, string header = "=== screen: scene 'Main'")
        {
            int at = output.LastIndexOf(header, StringComparison.Ordinal);
            return at < 0 ? "" : output.Substring(at);
        }

        public void Dispose()
        {
            if (!m_Player.HasExited)
            {
                m_Player.Kill(true);
                m_Player.WaitForExit();
            }
            string logs = Environment.GetEnvironmentVariable("PLAYER_TEST_LOGS");
            if (!string.IsNullOrEmpty(logs))
            {
                File.WriteAllText(Path.Combine(logs, Path.GetFileName(m_Root) + ".log"), Output);
            }
            m_Player.Dispose();
            // The root holds the run's downloads (tens of MB): a suite of runs would fill the disk.
            if (Directory.Exists(m_Root))
            {
                Directory.Delete(m_Root, true);
            }
        }
    }
}
