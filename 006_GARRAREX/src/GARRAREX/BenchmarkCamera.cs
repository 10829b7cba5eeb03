using System.Collections;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The frame benchmark ("Developer/Benchmark"): once made, it stays for the rest of the run and
	/// measures each scene the player arrives in (State_BeginTraveling activates it when the scene
	/// and its camera are up): the frames of the next few seconds, logged as the frame rate and the
	/// fastest and slowest frame.
	/// </summary>
	public class BenchmarkCamera : MonoBehaviour
	{
		/// <summary>How long a measurement lasts.</summary>
		private const float k_BenchmarkSeconds = 5f;

		private Coroutine m_Measurement;

		/// <summary>The benchmark, while one has been made.</summary>
		public static BenchmarkCamera Instance { get; private set; }

		/// <summary>The benchmark, made on first call.</summary>
		public static BenchmarkCamera GetOrCreate()
		{
			if (Instance == null)
			{
				var go = new GameObject(nameof(BenchmarkCamera));
				DontDestroyOnLoad(go);
				Instance = go.AddComponent<BenchmarkCamera>();
			}
			return Instance;
		}

		/// <summary>Starts a measurement, over one that is running.</summary>
		public void Activate()
		{
			if (m_Measurement != null)
			{
				StopCoroutine(m_Measurement);
			}
			m_Measurement = StartCoroutine(Measure());
		}

		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		private IEnumerator Measure()
		{
			int frames = 0;
			float elapsed = 0f;
			float slowest = 0f;
			float fastest = float.MaxValue;
			while (elapsed < k_BenchmarkSeconds)
			{
				yield return null;
				float delta = Time.unscaledDeltaTime;
				elapsed += delta;
				++frames;
				slowest = Mathf.Max(slowest, delta);
				fastest = Mathf.Min(fastest, delta);
			}
			m_Measurement = null;
			LogService.Log(string.Format("Benchmark {0}: {1} frames in {2:F1} s, {3:F1} fps, frame {4:F1} - {5:F1} ms",
				UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, frames, elapsed,
				frames / Mathf.Max(elapsed, 0.0001f), fastest * 1000f, slowest * 1000f));
		}
	}
}
