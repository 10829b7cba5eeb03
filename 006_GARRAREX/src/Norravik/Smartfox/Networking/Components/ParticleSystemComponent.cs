using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>Plays and stops every particle system of an actor's model together.</summary>
	public class ParticleSystemComponent : MonoBehaviour
	{
		public void Play()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system.Play(false);
			}
		}

		/// <summary>StopEmitting lets the live particles fade out; StopEmittingAndClear removes them at once.</summary>
		public void Stop(ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmittingAndClear)
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system.Stop(false, stopBehavior);
			}
		}
	}
}
