using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The background music stream: where it comes from (a remote stream URL, or a local file when
	/// that is empty), its volume ceiling, and its notice popup. StopStreaming stops the source and
	/// lets the clip go.
	/// </summary>
	[ServiceImplementation]
	public class StreamingMusic : MonoBehaviour
	{
		[SerializeField] private AudioSource m_AudioSource;
		[SerializeField] private StreamingMusicPopup m_StreamingMusicPopup;

		public bool IsPlaying { get; set; }
		public float MaxVolume { get; set; } = 1.0f;
		public string MusicRemoteStreamURL { get; set; }
		public string MusicLocalStreamURL { get; set; }

		public StreamingMusicPopup StreamingMusicPopup => m_StreamingMusicPopup;

		public void StopStreaming()
		{
			if (m_AudioSource != null)
			{
				m_AudioSource.Stop();
				m_AudioSource.clip = null;
			}
			IsPlaying = false;
		}
	}
}
