using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X05: the debug panel's AssetValidator/Furniture runs the furniture checks over the item database's furniture (the
	/// seeded petkins too, the Pup and the Kitten, each from its own bundle in the Petkin folder) and writes its CSV report under Tests/Furniture in the player's folder.
	/// </summary>
	public class AssetValidatorTests
	{
		[Fact]
		public async Task TheFurnitureRunWritesItsReport_ThePetkinLoadsLikeTheFurniture()
		{
			// The run adds its rows to a report it finds there, so an earlier run's rows go first.
			string folder = Path.Combine(AppContext.BaseDirectory, "Tests", "Furniture");
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
			await using GameServer server = await GameServer.StartAsync();
			string output;
			using (PlayerRun player = PlayerRun.Start(server))
			{
				player.Send(DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
					+ "until \"Close debug panel\" 60s\nclick Developer/Benchmark\nclick AssetValidator/Furniture\n");
				await player.SeenAsync("AssetValidator: Furniture run finished");
				await player.SeenAsync("Benchmark: ");
				output = player.End("quit\n");
			}
			// X01's Developer/Benchmark, pressed before the run, measures the frame rate for 5 s and logs it.
			Assert.Matches("Benchmark: [0-9]+ frames in 5\\.[0-9] s, [0-9.]+ fps", output);
			Assert.Contains("AssetValidator: Furniture run started", output);
			Assert.Contains("TestRun - Asset: petkin_pup_01", output);
			Assert.Contains("TestRun - Asset: petkin_kitten_01", output);
			Assert.Contains("AssetValidator: Furniture run finished", output);
			string[] reports = Directory.GetFiles(folder, "Report.csv", SearchOption.AllDirectories);
			Assert.NotEmpty(reports);
			string report = File.ReadAllText(reports[0]);
			Assert.StartsWith("AssetID,AssetBundleName,Loading,", report);
			Assert.Contains("petkin_pup_01,petkin_pup_01,PASS,PASS,PASS,PASS,LOD transform is missing;CENTER transform is missing;", report);
			Assert.Contains("petkin_kitten_01,petkin_kitten_01,PASS,PASS,PASS,PASS,LOD transform is missing;CENTER transform is missing;", report);
			Assert.Contains("sofa_basic_01,sofa_basic_01,PASS,PASS,PASS,PASS,LOD transform is missing;CENTER transform is missing;", report);
		}
	}
}
