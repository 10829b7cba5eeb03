/*
 * Samples memory use in the background and reports it to telemetry gauges. Initialise creates a
 * cancellation source and starts the loop without awaiting it, and the loop runs until that
 * source's token is cancelled.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.Profiling;
using GARRAREX.Telemetry;
using UnityEngine.Profiling;

namespace States.Bootup
{
	public static class MemoryTelemetry
	{
		private const int UpdateSeconds = 30;

		/// <summary>
		/// Holds the source whose token stops the loop; each Initialise call replaces it with a new
		/// one.
		/// </summary>
		private static CancellationTokenSource _memoryCancellationTokenSource;

		public static void Initialise()
		{
			_memoryCancellationTokenSource = new CancellationTokenSource();
			RunMemoryCounter(_memoryCancellationTokenSource.Token).Forget();
		}

		private static async UniTaskVoid RunMemoryCounter(CancellationToken token)
		{
			var systemProfiler = GARRAREXProfiler.GetSystemProfiler();
			
			while (!token.IsCancellationRequested)
			{
				// The wait comes first, so the first sample is sent 30 seconds after Initialise,
				// not at once.
				await UniTask.Delay(TimeSpan.FromSeconds(UpdateSeconds), cancellationToken: token);
				// Cancellation can arrive during the delay, so it is checked again before sending.
				if (!token.IsCancellationRequested)
				{
					TelemetrySystem.Gauge("Memory.ReservedBytes").Update(Profiler.GetTotalReservedMemoryLong());
                    TelemetrySystem.Gauge("Memory.AllocatedBytes").Update(Profiler.GetTotalAllocatedMemoryLong());
                    // If no system profiler is available, the two system-based gauges report 0.
                    TelemetrySystem.Gauge("Memory.AvailableBytes").Update(systemProfiler?.MemoryAvailable ?? 0);
                    TelemetrySystem.Gauge("Memory.MemoryClassMB").Update(systemProfiler?.MemoryClass ?? 0);
				}
			}
		}
	}
}
