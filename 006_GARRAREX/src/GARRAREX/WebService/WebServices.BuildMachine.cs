using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The player's build machines ("machines": {"id", "item_id", "finish_at"}).</summary>
		public static IWebRequest GetBuildMachines()
		{
			return Submit("build/1/machine/1/list", null);
		}

		/// <summary>Starts building the item on the machine (its price is taken); answers the machines and balance.</summary>
		public static IWebRequest BuildMachineStart(string machineId, string itemId)
		{
			return Submit("build/1/machine/1/start", new Dictionary<string, object> { { "machine_id", machineId }, { "item_id", itemId } });
		}

		/// <summary>Collects the item the machine has built; answers the machines, balance and "items".</summary>
		public static IWebRequest BuildMachineCollect(string machineId)
		{
			return Submit("build/1/machine/1/collect", new Dictionary<string, object> { { "machine_id", machineId } });
		}
	}
}
