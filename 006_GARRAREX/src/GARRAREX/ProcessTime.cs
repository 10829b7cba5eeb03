using System.Diagnostics;
using Cysharp.Text;

namespace GARRAREX
{
	/// <summary>
	/// Times one process (the boot, a login, a travel; keyed by its state's id) from its creation
	/// to Stop, leaving out the spans between Pause and Resume (e.g. while a maintenance panel waits
	/// on the player). Stop logs the time once.
	/// </summary>
	public class ProcessTime
	{
		readonly Stopwatch m_Stopwatch = new Stopwatch();

		public string Key { get; private set; }

		public bool IsStopped { get; private set; }

		public long ElapsedMilliseconds => m_Stopwatch.ElapsedMilliseconds;

		public ProcessTime() : this(nameof(ProcessTime))
		{
		}

		public ProcessTime(string key)
		{
			Key = key;
			m_Stopwatch.Start();
		}

		public void Pause()
		{
			m_Stopwatch.Stop();
		}

		public void Resume()
		{
			if (!IsStopped)
			{
				m_Stopwatch.Start();
			}
		}

		/// <summary>Names the measure once what it measures is known (the log line of Stop carries it).</summary>
		public void SetKey(string key)
		{
			Key = key;
		}

		public void Stop()
		{
			if (IsStopped)
			{
				return;
			}
			IsStopped = true;
			m_Stopwatch.Stop();
			LogService.Log(ZString.Format("ProcessTime {0}: {1} ms", Key, m_Stopwatch.ElapsedMilliseconds));
		}
	}
}
