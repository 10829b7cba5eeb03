/*
 * Serializable container pairing scene definitions with runtime performance entries.
 */
using System.Collections.Generic;

namespace GARRAREX.Profiling
{
	[System.Serializable]
	public class SceneBudgets
	{
		public List<SceneDefinition> sceneDefinitions;
		public List<RuntimePerformance> runtimePerformance;
	}
}
