/*
 * Player state machine: on Start it caches its states, then reports to the startup coordinator.
 */
using UnityEngine;
namespace MovementSystem
{
	[RequireComponent(typeof(Movement))]
	[DisallowMultipleComponent]
	public class MovementStateMachinePlayer : MovementStateMachine<Movement>
	{
		private void Start()
		{
			CacheStates();
			Debug.Log("Start MovementStateMachinePlayer");

			GetComponent<Movement>().StartupCoordinator.NotifyStarted();
		}
	}
}
