using System.IO;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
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

		/// <summary>
		/// Plays the remote stream, or the local file (a Resources path) when no remote URL is set,
		/// looping at MaxVolume; showInfo shows the notice popup with the track's name.
		/// </summary>
		public void Play(bool showInfo)
		{
			if (m_AudioSource == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(MusicRemoteStreamURL))
			{
				string path = MusicLocalStreamURL ?? string.Empty;
				Start(Resources.Load<AudioClip>(Path.ChangeExtension(path, null)), path, showInfo);
				return;
			}
			string url = MusicRemoteStreamURL;
			Services.ResourceManager.Get<AudioClip>(url, null, (Future<AudioClip> future) =>
			{
				if (url == MusicRemoteStreamURL)
				{
					Start(future.IsSuccess ? future.Get() : null, url, showInfo);
				}
			});
		}

		private void Start(AudioClip clip, string source, bool showInfo)
		{
			if (clip == null)
			{
				LogService.LogWarning("StreamingMusic: nothing to play at " + source);
				return;
			}
			m_AudioSource.clip = clip;
			m_AudioSource.loop = true;
			m_AudioSource.volume = MaxVolume;
			m_AudioSource.Play();
			IsPlaying = true;
			if (showInfo && m_StreamingMusicPopup != null)
			{
				m_StreamingMusicPopup.EnableView(Path.GetFileNameWithoutExtension(source), false, true);
			}
		}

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
