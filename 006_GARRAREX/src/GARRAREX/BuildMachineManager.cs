using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// The player's build machines, fetched from the server when the main scene loads. MachineChanged
	/// tells the front end whether a machine has finished building (its alert shows then).
	/// </summary>
	[ServiceImplementation]
	public class BuildMachineManager
	{
		private readonly List<BuildMachine> m_Machines = new List<BuildMachine>();

		/// <summary>The player's machines, in the order the server lists them.</summary>
		public IReadOnlyList<BuildMachine> Machines => m_Machines;

		/// <summary>True while a machine has finished building and waits to be collected.</summary>
		public event Action<bool> MachineChanged;

		/// <summary>"1d 2h", "2h 5m", "5m 3s" or "3s"; negative times read as zero.</summary>
		public static string GetTimeRemainingText(int seconds)
		{
			TimeSpan time = TimeSpan.FromSeconds(Math.Max(seconds, 0));
			if (time.Days > 0)
			{
				return ZString.Format("{0}d {1}h", time.Days, time.Hours);
			}
			if (time.Hours > 0)
			{
				return ZString.Format("{0}h {1}m", time.Hours, time.Minutes);
			}
			if (time.Minutes > 0)
			{
				return ZString.Format("{0}m {1}s", time.Minutes, time.Seconds);
			}
			return ZString.Format("{0}s", time.Seconds);
		}

		public void RetrieveBuildMachines()
		{
			RetrieveBuildMachinesAsync().Forget();
		}

		private async UniTaskVoid RetrieveBuildMachinesAsync()
		{
			IWebRequest request = await WebServices.GetBuildMachines().ToUniTask();
			if (request.ResponseStatus != eResponseStatus.Successful)
			{
				LogService.LogError("BuildMachineManager: the build machines could not be fetched: " + request.ResponseStatus);
				return;
			}

			ReadMachines(request.ResponseData);
		}

		/// <summary>Takes the machines an answer lists and tells MachineChanged.</summary>
		private void ReadMachines(Dictionary<string, object> response)
		{
			m_Machines.Clear();
			if (response.GetValidEntry("machines", out Dictionary<string, object>[] machines))
			{
				foreach (Dictionary<string, object> data in machines)
				{
					m_Machines.Add(BuildMachine.FromData(data));
				}
			}
			CheckForMachineChange();
		}

		/// <summary>
		/// Starts building the item on the machine; the server takes its price. onDone hears whether it
		/// worked and the status code.
		/// </summary>
		public void StartBuilding(BuildMachine machine, ShopItem item, Action<bool, int> onDone)
		{
			StartBuildingAsync(machine, item, onDone).Forget();
		}

		private async UniTaskVoid StartBuildingAsync(BuildMachine machine, ShopItem item, Action<bool, int> onDone)
		{
			IWebRequest request = await WebServices.BuildMachineStart(machine.ID, item.ID).ToUniTask();
			bool success = request.ResponseStatus == eResponseStatus.Successful;
			if (success)
			{
				Services.User.UpdateBalance(request.ResponseData);
				ReadMachines(request.ResponseData);
			}
			onDone?.Invoke(success, request.StatusCode);
		}

		/// <summary>Collects the machine's finished item, which the player then owns. onDone hears whether it worked.</summary>
		public void Collect(BuildMachine machine, Action<bool> onDone)
		{
			CollectAsync(machine, onDone).Forget();
		}

		private async UniTaskVoid CollectAsync(BuildMachine machine, Action<bool> onDone)
		{
			IWebRequest request = await WebServices.BuildMachineCollect(machine.ID).ToUniTask();
			bool success = request.ResponseStatus == eResponseStatus.Successful;
			if (success)
			{
				Services.User.UpdateInventoryItems(request.ResponseData);
				ReadMachines(request.ResponseData);
			}
			onDone?.Invoke(success);
		}

		/// <summary>The machine building that shop item; null when none is.</summary>
		public BuildMachine FindMachine(string itemId)
		{
			return m_Machines.Find(m => m.ItemId == itemId);
		}

		/// <summary>
		/// The machine a build from the shop goes to: the one already building the item, else the
		/// first; null when the player has none.
		/// </summary>
		public BuildMachine GetBuildMachineForShop(ShopItem item)
		{
			if (m_Machines.Count == 0)
			{
				return null;
			}
			BuildMachine machine = item != null ? FindMachine(item.ID) : null;
			return machine ?? m_Machines[0];
		}

		/// <summary>Tells MachineChanged whether a machine has finished building.</summary>
		public void CheckForMachineChange()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			bool finished = m_Machines.Exists(m => !string.IsNullOrEmpty(m.ItemId) && m.IsFinished(now));
			MachineChanged?.Invoke(finished);
		}
	}
}
