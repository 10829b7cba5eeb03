namespace GARRAREX.Profiling
{
	/// <summary>
	/// The frame-rate budget of one scene type, normal and high (beside SceneDefinition's download
	/// and memory ceilings).
	/// </summary>
	[System.Serializable]
	public class RuntimePerformance
	{
		public string sceneType;
		public float targetFrameRate;
		public float targetFrameRateHigh;
	}
}
