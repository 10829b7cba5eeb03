using System;
using UnityEngine;
using UnityEngine.Networking;

namespace GARRAREX.Audio
{
	/// <summary>
	/// Streams an audio clip from a URL with a web request: started at construction, ready once
	/// the request is done, errored when it failed (or could not be made).
	/// </summary>
	public class UWRAudioStream : IDisposable
	{
		private UnityWebRequest m_Request;
		private readonly DownloadHandlerAudioClip m_Handler;

		public string error => m_Request != null ? m_Request.error : "no request";

		public UWRAudioStream(string url, AudioType audioType)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			m_Request = UnityWebRequestMultimedia.GetAudioClip(url, audioType);
			m_Handler = m_Request.downloadHandler as DownloadHandlerAudioClip;
			if (m_Handler != null)
			{
				// Playback may start before the whole file is down.
				m_Handler.streamAudio = true;
			}

			m_Request.SendWebRequest();
		}

		public bool IsReady()
		{
			return m_Request == null || m_Request.isDone;
		}

		public bool HasErrored()
		{
			return m_Request == null || (m_Request.isDone && m_Request.result != UnityWebRequest.Result.Success);
		}

		/// <summary>
		/// The clip once the request is done without error; null before that.
		/// </summary>
		public AudioClip GetAudioClip()
		{
			if (m_Handler == null || !IsReady() || HasErrored())
			{
				return null;
			}

			return m_Handler.audioClip;
		}

		public void Dispose()
		{
			m_Request?.Dispose();
			m_Request = null;
		}
	}
}
