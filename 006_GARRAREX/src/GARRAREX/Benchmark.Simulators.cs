using System.Collections;
using System.Collections.Generic;
using Brivator;
using Pathfinding;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Simulators: avakins made around the player in the live game from the sample configs
	/// (m_AvakinConfigs), optionally with an animation set or accessories of their gender, that
	/// walk where they are sent. The generation stress test keeps making them (and dropping the
	/// oldest) until it is stopped.
	/// </summary>
	public partial class Benchmark
	{
		/// <summary>How far from the player a simulator appears, and a random destination lies.</summary>
		const float k_SimulatorRadius = 6f;

		/// <summary>How close to its destination a simulator stops.</summary>
		const float k_SimulatorStopDistance = 1f;

		/// <summary>The stress test makes one simulator per interval and keeps at most this many.</summary>
		const int k_StressTestMaxSimulators = 10;
		const float k_StressTestInterval = 1f;

		readonly List<GameObject> m_Simulators = new List<GameObject>();
		int m_SimulatorCount;
		Coroutine m_StressTestCoroutine;

		private void CreateRandomSimulator()
		{
			CreateSimulator(RandomSimulatorConfig());
		}

		private void CreateRandomSimulatorWithAnimSet()
		{
			AvakinConfig config = RandomSimulatorConfig();
			SetSlot(config, m_AnimationSets[Random.Range(0, m_AnimationSets.Length)]);
			CreateSimulator(config);
		}

		private void CreateRandomSimulatorWithAccessories()
		{
			AvakinConfig config = RandomSimulatorConfig();
			bool female = config.IsFemale;
			SetSlot(config, RandomEntry(female ? m_FemaleBackAccessoryConfigs : m_MaleBackAccessoryConfigs));
			SetSlot(config, RandomEntry(female ? m_FemaleNeckAccessoryConfigs : m_MaleNeckAccessoryConfigs));
			SetSlot(config, RandomEntry(female ? m_FemaleHeadwearAccessoryConfigs : m_MaleHeadwearAccessoryConfigs));
			CreateSimulator(config);
		}

		private void DeleteRandomSimulator()
		{
			RemoveDestroyedSimulators();
			if (m_Simulators.Count > 0)
			{
				DeleteSimulator(Random.Range(0, m_Simulators.Count));
			}
		}

		private void DeleteLastSimulator()
		{
			RemoveDestroyedSimulators();
			if (m_Simulators.Count > 0)
			{
				DeleteSimulator(m_Simulators.Count - 1);
			}
		}

		/// <summary>Every simulator walks to the player.</summary>
		private void PathSimulatorToMainPlayer()
		{
			LiveAvatarContainer player = Services.LifeClient.LiveAvatar;
			if (player == null)
			{
				LogService.LogError("Simulators: no live avatar to walk to");
				return;
			}
			PathSimulators(simulator => player.transform.position);
		}

		/// <summary>Every simulator walks to its own random place near the player.</summary>
		private void PathSimulatorToRandom()
		{
			LiveAvatarContainer player = Services.LifeClient.LiveAvatar;
			Vector3 centre = player != null ? player.transform.position : Vector3.zero;
			PathSimulators(simulator => centre + RandomOffset());
		}

		/// <summary>Starts making simulators one after another (restarts a running test).</summary>
		private void GenerationStressTest()
		{
			StopGenerationStressTest();
			m_StressTestCoroutine = StartCoroutine(GenerationStressTestCoroutine());
		}

		/// <summary>Stops the stress test and removes every simulator.</summary>
		private void StopGenerationStressTest()
		{
			if (m_StressTestCoroutine == null)
			{
				return;
			}
			StopCoroutine(m_StressTestCoroutine);
			m_StressTestCoroutine = null;
			while (m_Simulators.Count > 0)
			{
				DeleteSimulator(m_Simulators.Count - 1);
			}
			LogService.Log("Simulators: stress test stopped after " + m_SimulatorCount + " generated");
		}

		private IEnumerator GenerationStressTestCoroutine()
		{
			var wait = new WaitForSeconds(k_StressTestInterval);
			while (true)
			{
				RemoveDestroyedSimulators();
				if (m_Simulators.Count >= k_StressTestMaxSimulators)
				{
					DeleteSimulator(0);
				}
				CreateRandomSimulatorWithAccessories();
				yield return wait;
			}
		}

		private AvakinConfig RandomSimulatorConfig()
		{
			return new AvakinConfig(new AvakinConfigJson(m_AvakinConfigs[Random.Range(0, m_AvakinConfigs.Length)]));
		}

		private static ItemDetails RandomEntry(ItemDetails[] entries)
		{
			return entries[Random.Range(0, entries.Length)];
		}

		private static void SetSlot(AvakinConfig config, ItemDetails item)
		{
			ItemDetails slot = config.Json.TryGetDetails(item.SlotName);
			slot.ItemId = item.ItemId;
			slot.BundleName = item.BundleName;
		}

		private static Vector3 RandomOffset()
		{
			Vector2 offset = Random.insideUnitCircle * k_SimulatorRadius;
			return new Vector3(offset.x, 0f, offset.y);
		}

		/// <summary>Builds the avakin as another player's, beside the player (or at the origin outside the live game).</summary>
		private void CreateSimulator(AvakinConfig config)
		{
			string souqaId = "simulator_" + ++m_SimulatorCount;
			GameObject simulator = Avakin.CreateFromConfig(AvakinController.eAvatarType.RemoteNonPlayer, config, souqaId,
				QualityOptions.LiveAvakinOthers, "Default", 0, null, false, souqaId);
			LiveAvatarContainer player = Services.LifeClient.LiveAvatar;
			Vector3 centre = player != null ? player.transform.position : Vector3.zero;
			simulator.transform.position = centre + RandomOffset();
			simulator.AddComponent<PathfindingController>();
			m_Simulators.Add(simulator);
			LogService.Log("Simulators: " + souqaId + " (" + config.Name + ") made, " + m_Simulators.Count + " up");
		}

		private void DeleteSimulator(int index)
		{
			GameObject simulator = m_Simulators[index];
			m_Simulators.RemoveAt(index);
			if (simulator != null)
			{
				LogService.Log("Simulators: " + simulator.name + " removed");
				Destroy(simulator);
			}
		}

		private void RemoveDestroyedSimulators()
		{
			m_Simulators.RemoveAll(simulator => simulator == null);
		}

		private void PathSimulators(System.Func<GameObject, Vector3> destination)
		{
			RemoveDestroyedSimulators();
			foreach (GameObject simulator in m_Simulators)
			{
				PathfindingController pathfinder = simulator.GetComponent<PathfindingController>();
				pathfinder.PathTo(destination(simulator), StartEndModifier.Exactness.ClosestOnNode, k_SimulatorStopDistance,
					(controller, complete, error) => LogService.Log("Simulators: " + controller.name + (complete ? " arrived" : " stopped: " + error)));
			}
		}
	}
}
