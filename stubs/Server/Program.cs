// Stand-in for the game's servers: one small program on 127.0.0.1 that keeps its data in memory.
using Microsoft.AspNetCore.Builder;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = ServerHost.Build(args);
            app.Run();
        }
    }

    public static class ServerHost
    {
        /// <summary>Builds the server; each stand-in module maps its routes here.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            app.UseWebSockets();
            app.MapGet("/", () => "stub server");

            // group chat (001_ChatClient's server): maps its WebSocket here
            GroupChat.GroupChatServer.Map(app);

            // LibChat backend (008_LibChat's server): maps its WebSocket here
            LibChat.LibChatModule.Map(app);
            // the game's message socket (LibChat over pipeline envelopes): needs the web API's sessions
            LibChat.PipelineModule.Map(app);

            // game web API, CDN files and SmartFox (006): map here
            Game.GameWebModule.Map(app);
            SmartFox.SmartFoxServer.Map(app);
            return app;
        }
    }
}
