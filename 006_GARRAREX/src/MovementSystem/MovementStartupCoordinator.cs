/*
 * Counts startup notifications from movement components and, once totalComponents have reported,
 * raises AllComponentsInitialised and destroys itself.
 */
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace MovementSystem
{
	[DisallowMultipleComponent]
	public class MovementStartupCoordinator : MonoBehaviour
	{
		public int totalComponents = 7; // Adjust this count based on what Start() methods you have!
		public Action AllComponentsInitialised;
		private int startedCount = 0;

		public void NotifyStarted()
		{
			startedCount++;
			if (startedCount >= totalComponents)
			{
				Debug.Log("All Start() methods completed!");
				AllComponentsInitialised.AttemptInvoke();

				// Removes only this component, not its GameObject.
				Destroy(this);
			}
		}
	}
}
