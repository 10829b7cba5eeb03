using UnityEngine;

namespace GARRAREX.Profiling
{
	/// <summary>
	/// Frame timing of the running game, and the per-scene budget check that configuration
	/// ("budget_profiling.enabled") turns on: while enabled, a frame slower than the budget is logged.
	/// </summary>
	public class LiveProfiler : MonoBehaviour
	{
		[SerializeField] private float m_FrameBudgetMs = 33.4f;

		public bool BudgetProfilerEnabled { get; private set; }

		/// <summary>
		/// The slowest frame seen since the budget check was enabled, in milliseconds.
		/// </summary>
		public float WorstFrameMs { get; private set; }

		public void EnableBudgetProfiler()
		{
			BudgetProfilerEnabled = true;
			WorstFrameMs = 0.0f;
		}

		private void Update()
		{
			if (!BudgetProfilerEnabled)
			{
				return;
			}
			float lFrameMs = Time.unscaledDeltaTime * 1000.0f;
			if (lFrameMs > WorstFrameMs)
			{
				WorstFrameMs = lFrameMs;
			}
			if (lFrameMs > m_FrameBudgetMs)
			{
				LogService.LogWarning("LiveProfiler: frame " + Time.frameCount + " took " + lFrameMs.ToString("F1") + " ms, over the budget of " + m_FrameBudgetMs.ToString("F1") + " ms");
			}
		}
	}
}
