using System;
using UnityEngine;

namespace GARRAREX.Core
{
	/// <summary>
	/// Frees what the last scene left behind: as each scene transition starts, unused assets are
	/// unloaded and the managed heap collected. Held by the systems bootstrap for its lifetime.
	/// </summary>
	public sealed class ResourcesCleanUpManager
	{
		public ResourcesCleanUpManager()
		{
			SceneLoader.SceneLoading += OnSceneLoading;
		}

		~ResourcesCleanUpManager()
		{
			SceneLoader.SceneLoading -= OnSceneLoading;
		}

		private static void OnSceneLoading()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}
}
