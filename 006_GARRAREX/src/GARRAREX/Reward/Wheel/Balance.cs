using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>Amounts of each currency a reward shows, costs or gives ("coins", "gems", "crowns", "build_machine_normal", "build_machine_super").</summary>
	public partial class Balance
	{
		public int Coins { get; }
		public int Gems { get; }
		public int Crowns { get; }
		public int BuildMachineNormal { get; }
		public int BuildMachineSuper { get; }

		/// <summary>Whether it holds any amount at all.</summary>
		public bool IsPositive => Coins > 0 || Gems > 0 || Crowns > 0 || BuildMachineNormal > 0 || BuildMachineSuper > 0;

		/// <summary>An empty balance.</summary>
		public Balance()
		{
		}

		public Balance(IDictionary<string, object> data)
		{
			data.GetValidEntry("coins", out int coins);
			data.GetValidEntry("gems", out int gems);
			data.GetValidEntry("crowns", out int crowns);
			data.GetValidEntry("build_machine_normal", out int normal);
			data.GetValidEntry("build_machine_super", out int super);
			Coins = coins;
			Gems = gems;
			Crowns = crowns;
			BuildMachineNormal = normal;
			BuildMachineSuper = super;
		}

		/// <summary>The amount of a currency by its claim key ("coins", "gems", "crowns", "bmachine_normal", "bmachine_super"); 0 for any other.</summary>
		public int GetValue(string key)
		{
			switch (key)
			{
				case "coins":
					return Coins;
				case "gems":
					return Gems;
				case "crowns":
					return Crowns;
				case "bmachine_normal":
					return BuildMachineNormal;
				case "bmachine_super":
					return BuildMachineSuper;
				default:
					return 0;
			}
		}

		/// <summary>Every currency by its claim key, in the order coins, gems, crowns, normal and super build tokens.</summary>
		public IEnumerable<KeyValuePair<string, int>> GetValues()
		{
			yield return new KeyValuePair<string, int>("coins", Coins);
			yield return new KeyValuePair<string, int>("gems", Gems);
			yield return new KeyValuePair<string, int>("crowns", Crowns);
			yield return new KeyValuePair<string, int>("bmachine_normal", BuildMachineNormal);
			yield return new KeyValuePair<string, int>("bmachine_super", BuildMachineSuper);
		}
	}
}
