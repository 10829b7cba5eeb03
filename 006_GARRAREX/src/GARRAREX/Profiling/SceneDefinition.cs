/*
 * Serializable per-scene-type download and memory size limits, each with a standard and a high
 * variant.
 */
namespace GARRAREX.Profiling
{
	[System.Serializable]
	public class SceneDefinition
	{
		public string sceneType;
		public float maximumDownloadSize;
		public float maximumDownloadSizeHigh;
		public float maximumMemorySize;
		public float maximumMemorySizeHigh;
	}
}
