using System;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Answers the device's low-memory warnings: unused assets are unloaded and the managed heap
	/// collected, and the warnings are counted for the session.
	/// </summary>
	public sealed class LowMemoryMonitor : IOnServiceRegistered, IOnServiceUnregistered
	{
		public int Warnings { get; private set; }

		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			Application.lowMemory += OnLowMemory;
		}

		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			Application.lowMemory -= OnLowMemory;
		}

		private void OnLowMemory()
		{
			Warnings++;
			LogService.LogWarning("LowMemoryMonitor", "Low memory warning " + Warnings + ": unloading unused assets");
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}
}
