using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X10: the telemetry the configuration sets up ("Telemetry" with the warehouse reporter) is sent to the server's
	/// metrics channel, which keeps it; the budget profiler ("budget_profiling.enabled") logs the frames over budget.
	/// </summary>
	public class TelemetryTests
	{
		[Fact]
		public async Task TheBootsTimingsReachTheServersMetricsChannel_AndTheBudgetProfilerLogsSlowFrames()
		{
			await using GameServer server = await GameServer.StartAsync();
			string root = Path.Combine(Path.GetTempPath(), "xd-telemetry-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "streaming"));
			File.WriteAllText(Path.Combine(root, "streaming", "config.json"), "{\"budget_profiling.enabled\": true, \"Telemetry\": {\"enabled\": true, "
				+ "\"filters\": [\"*\"], \"filter_types\": [\"gauge\", \"counter\", \"meter\", \"timeline\"], \"reporter\": {\"type\": \"warehouse\", \"interval\": 0.2}}}");
			string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nwait 1s\nquit\n", "--root " + root);
			Directory.Delete(root, true);
			Assert.Contains("LiveProfiler: frame ", output);
			string kept = string.Join("\n", StubServer.Game.GameWebModule.Of(server.App).Telemetry.Select(batch => batch.ToJsonString()));
			Assert.Contains("{\"type\":\"timer\",\"measure\":\"State_InitialiseGame\",\"unit\":\"milliseconds\"", kept);
			Assert.Contains("{\"category\":\"LoadMainScene.CheckMaintenance\",\"value\":", kept);
			Assert.Contains("{\"type\":\"counter\",\"measure\":\"BestHTTPDownloader.Attempt\"", kept);
		}
	}
}
