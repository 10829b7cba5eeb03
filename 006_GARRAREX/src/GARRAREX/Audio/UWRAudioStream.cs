using System;
using UnityEngine;
using UnityEngine.Networking;

namespace GARRAREX.Audio
{
	/// <summary>A music stream being fetched: ready once the fetch ends, with its clip or its error.</summary>
	public interface IAudioStream : IDisposable
	{
		bool IsReady();
		bool HasErrored();
		AudioClip GetAudioClip();
	}

	/// <summary>
	/// A music stream fetched over HTTP with UnityWebRequest and decoded as it arrives
	/// (streamAudio), so playback can start before the whole file is in.
	/// </summary>
	public class UWRAudioStream : IAudioStream
	{
		private UnityWebRequest m_Request;

		public string error => m_Request != null ? m_Request.error : "no request";

		/// <summary>Starts the fetch; with no address nothing is fetched and the stream is ready and errored at once.</summary>
		public UWRAudioStream(string url, AudioType audioType)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			m_Request = UnityWebRequestMultimedia.GetAudioClip(url, audioType);
			((DownloadHandlerAudioClip)m_Request.downloadHandler).streamAudio = true;
			m_Request.SendWebRequest();
		}

		public bool IsReady()
		{
			return m_Request == null || m_Request.isDone;
		}

		/// <summary>Whether the fetch failed (a bad address fails at once).</summary>
		public bool HasErrored()
		{
			return m_Request == null || (m_Request.isDone && m_Request.result != UnityWebRequest.Result.Success);
		}

		public AudioClip GetAudioClip()
		{
			return m_Request != null && !HasErrored() ? DownloadHandlerAudioClip.GetContent(m_Request) : null;
		}

		public void Dispose()
		{
			if (m_Request != null)
			{
				m_Request.Dispose();
				m_Request = null;
			}
		}
	}
}
