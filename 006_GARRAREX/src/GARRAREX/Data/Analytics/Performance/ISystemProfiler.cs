using System;

namespace GARRAREX.Data.Analytics.Performance
{
	/// <summary>What the device tells about itself beyond the engine: battery heat and memory.</summary>
	public interface ISystemProfiler : IDisposable
	{
		/// <summary>Battery temperature in degrees Celsius; 0 when the device does not tell.</summary>
		float BatteryTemperature { get; }

		/// <summary>The heap the system recommends to the app, in MB.</summary>
		int MemoryClass { get; }

		/// <summary>Memory the app can still get, in bytes.</summary>
		long MemoryAvailable { get; }

		void Initialise();
	}

	/// <summary>
	/// The profiler where no platform one exists: no battery sensor, and memory as the runtime
	/// sees it.
	/// </summary>
	public class MockSystemProfiler : ISystemProfiler
	{
		public float BatteryTemperature => 0f;

		public int MemoryClass => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

		public long MemoryAvailable
		{
			get
			{
				GCMemoryInfo info = GC.GetGCMemoryInfo();
				return Math.Max(0L, info.TotalAvailableMemoryBytes - info.HeapSizeBytes);
			}
		}

		public void Initialise()
		{
		}

		public void Dispose()
		{
		}
	}
}
