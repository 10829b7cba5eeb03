using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// A19: the private server the build is configured for (Valmetix.PrivateServer: override.editor.ini in the
    /// streaming assets) names the server's host, ports and version; the game reaches its API there and the settings
    /// show the server's build. The app update check (AppUpdate) runs on Android only, through its native updater.
    /// </summary>
    public class PrivateServerTests
    {
        [Fact]
        public async Task TheConfiguredServersVersionShowsInTheSettings()
        {
            await using GameServer server = await GameServer.StartAsync();
            var api = new Uri(server.Url);
            string root = Path.Combine(Path.GetTempPath(), "ta-private-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "streaming"));
            File.WriteAllText(Path.Combine(root, "streaming", "override.editor.ini"),
                "Container.Core.Connection.Server = " + api.Host + "\nContainer.Core.Connection.SockPort = " + server.SmartFoxPort
                + "\nAPI.Lorlaren.Port = " + api.Port + "\nAPI.Version = \"2.0-private\"\n");
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnSettings/Btn\nuntil Panel_Settings\nscreen\nquit\n",
                "--root " + root);
            Directory.Delete(root, true);
            Assert.Contains("text \"Jailbroken 2.0-private\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ObjWhatsNewHolder/BuildText", PlayerRun.LastScreen(output));
        }
    }
}
