using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARRAREX.LocalNotification;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// O05: notifications in a room: the server's toast through the player's client proxy (Panel_Notification), a
    /// local notification it asks the game to schedule (desktop has no scheduler: the game logs it), a link it hands
    /// the game; no push registration is tried here (desktop grants no notification permission).
    /// </summary>
    public class NotificationTests
    {
        [Fact]
        public async Task TheServersToastShowsAndItsLocalNotificationAndLinkAreTaken()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            // The toast is up only until the action's own pop has hidden it, so the player is watching before it is sent.
            player.Send("until \"The party starts in the plaza!\"\n");
            await Task.Delay(500);
            Assert.True(zone.SendClientAction("1001", "client_toast_notification", new JsonObject { ["message"] = "The party starts in the plaza!" }));
            Assert.Contains("until: saw \"The party starts in the plaza!\"", await player.SeenAsync("until: saw \"The party starts in the plaza!\""));

            Assert.True(zone.SendClientAction("1001", "client_local_notification", new JsonObject
            {
                ["title"] = "Come back", ["description"] = "Your daily bonus is waiting", ["seconds_until"] = 3600, ["deep_link"] = "avakinlife://dailytask",
            }));
            await player.SeenAsync("LocalNotificationPC - Dummy ScheduleNotification");
            Assert.True(zone.SendClientAction("1001", "client_deeplink", new JsonObject { ["deeplink"] = "avakinlife://travel" }));
            player.Send("until State_TravelFront\nscreen\n");
            string output = await player.SeenAsync("until: saw \"State_TravelFront\"");
            string travel = PlayerRun.LastScreen(player.End("quit\n"));

            Assert.Contains("LocalNotificationPC - Dummy HasPermission" + System.Environment.NewLine + "No Permission Granted", output);
            Assert.Contains("State_Travel > State_TravelFront", travel);

            // A backend SCHEDULE without an id returns the id the service gave it (desktop's -1), so a REVOKE can name it.
            GARRAREX.ServiceLocator.Instance.RegisterInstance<ILocalNotification>(new LocalNotificationPC());
            try
            {
                Assert.Equal(-1, new BackendNotificationData(new Dictionary<string, object> { ["action"] = "SCHEDULE", ["scheduled_at"] = DateTime.UtcNow.AddHours(1).ToString("o"),
                    ["data"] = new Dictionary<string, object> { ["message"] = "Come back" } }).Process());
            }
            finally
            {
                GARRAREX.ServiceLocator.Instance.UnregisterInstance<ILocalNotification>();
            }
        }
    }
}
