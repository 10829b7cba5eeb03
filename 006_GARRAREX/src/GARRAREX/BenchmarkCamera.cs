using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The camera of a benchmark run, found in scenes set up for benchmarking. It stays off while
	/// the scene loads; Activate switches it on once the scene is ready.
	/// </summary>
	public class BenchmarkCamera : MonoBehaviour
	{
		[SerializeField] private Camera m_Camera;

		public static BenchmarkCamera Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void Activate()
		{
			gameObject.SetActive(true);
			if (m_Camera != null)
			{
				m_Camera.enabled = true;
			}
		}
	}
}
