using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Reward.Wheel
{
	/// <summary>Amounts of each currency a wheel shows, costs or gives ("coins", "gems", "crowns", "build_machine_normal", "build_machine_super").</summary>
	public class Balance
	{
		public int Coins { get; }
		public int Gems { get; }
		public int Crowns { get; }
		public int BuildMachineNormal { get; }
		public int BuildMachineSuper { get; }

		/// <summary>Whether it holds any amount at all.</summary>
		public bool IsPositive => Coins > 0 || Gems > 0 || Crowns > 0 || BuildMachineNormal > 0 || BuildMachineSuper > 0;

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
	}
}
