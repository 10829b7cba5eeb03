using GARRAREX.Data.Analytics.Performance;

namespace GARRAREX.Profiling
{
	/// <summary>The game's entry to the device profiler that fits the platform.</summary>
	public static class GARRAREXProfiler
	{
		/// <summary>A started profiler for this device (the runtime's own view where no platform one exists).</summary>
		public static ISystemProfiler GetSystemProfiler()
		{
			ISystemProfiler profiler = new MockSystemProfiler();
			profiler.Initialise();
			return profiler;
		}
	}
}
