using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;

namespace GARRAREX.AssetValidator
{
	/// <summary>
	/// The asset validator's runs as the debug panel starts them: the furniture run loads each
	/// furniture item, runs the furniture tests and captures a picture; the apartment run loads
	/// each apartment and captures it. Reports go under Tests/ in the working folder (see
	/// TestRunner), whose config.csv gets a first batch of all items when it is missing. The diffs
	/// compare the set of items of a kind with the set kept by the last diff and log what came and
	/// went.
	/// </summary>
	public static class TestSuite
	{
		private const string k_ConfigPath = "Tests/config.csv";
		/// <summary>config.csv: no subfolder, batch size, batch index.</summary>
		private const string k_DefaultConfig = "/\n100000\n0\n";

		public static void FurnitureTestRun()
		{
			Run(new TestRun("Furniture", IsFurniture, new FurnitureLoader(),
				new IAssetTest[]
				{
					new FurnitureMissingMeshesTest(),
					new FurnitureMissingMonobehaviourTest(),
					new FurnitureMissingShaderTest(),
					new FurnitureMissingTransformsTest(),
					new FurnitureBlackPixelCoverageTest(),
					new FurnitureMagentaPixelCoverageTest(),
				},
				new IAssetCapture[] { new FurnitureImageCapture() },
				new FileSystemReporter()));
		}

		public static void ApartmentTestRun()
		{
			Run(new TestRun("Apartments", IsApartment, new ApartmentLoader(),
				new IAssetTest[0],
				new IAssetCapture[] { new ApartmentImageCapture() },
				new FileSystemReporter()));
		}

		public static void DiffFurnitureAssetSet()
		{
			Diff("Furniture", IsFurniture);
		}

		public static void DiffApartmentAssetSet()
		{
			Diff("Apartments", IsApartment);
		}

		private static bool IsFurniture(ShopItem item)
		{
			return item != null && item.TypeAsString == ShopItem.eType.Furniture.ToString();
		}

		private static bool IsApartment(ShopItem item)
		{
			return item != null && item.IsAreaItem();
		}

		private static void Run(TestRun testRun)
		{
			if (!File.Exists(k_ConfigPath))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(k_ConfigPath));
				File.WriteAllText(k_ConfigPath, k_DefaultConfig);
			}
			LogService.Log("AssetValidator: " + testRun.Name + " run started");
			TestRunner.Run(testRun, result => LogService.Log("AssetValidator: " + testRun.Name + " run finished"));
		}

		private static void Diff(string name, Predicate<ShopItem> predicate)
		{
			var op = new UnityCoroutineTaskRetVal<bool, string>(context => DiffCoroutine(context, predicate), name);
			op.Begin();
		}

		/// <summary>
		/// Each line of the kept set is "id,bundle name"; an item whose bundle changed shows as gone
		/// and come.
		/// </summary>
		private static IEnumerator DiffCoroutine(UnityCoroutineTaskRetVal<bool, string>.Context context, Predicate<ShopItem> predicate)
		{
			string name = context.Arg;
			Future<List<ShopItem>> itemsFuture = Services.Shop.FindAllAsync(predicate);
			yield return itemsFuture;
			if (!itemsFuture.IsSuccess)
			{
				LogService.LogError("AssetValidator: " + name + " items could not be read");
				context.Resolve(false);
				yield break;
			}

			var current = new HashSet<string>(itemsFuture.Get().Select(item => item.ID + "," + item.BundleName));
			string path = "Tests/" + name + "/AssetSet.txt";
			var previous = File.Exists(path) ? new HashSet<string>(File.ReadAllLines(path)) : new HashSet<string>();

			foreach (string line in current.Where(line => !previous.Contains(line)))
			{
				LogService.Log("AssetValidator: " + name + " added " + line);
			}
			foreach (string line in previous.Where(line => !current.Contains(line)))
			{
				LogService.Log("AssetValidator: " + name + " removed " + line);
			}
			LogService.Log("AssetValidator: " + name + " " + current.Count + " items, " + previous.Count + " before");

			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, current.OrderBy(line => line));
			context.Resolve(true);
		}
	}
}
