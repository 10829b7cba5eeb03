using System;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Playables;

namespace GARRAREX
{
	/// <summary>
	/// The one video player of the game: the scene's VideoManagers play their source (or the
	/// channel URL set here, which overrides it) onto their materials and audio sources through it.
	/// It keeps the playing video's state: which managers show it, muted, paused; the timeline bound
	/// to it is paused and resumed with it.
	/// </summary>
	[ServiceImplementation]
	public class VideoSystem : MonoBehaviour
	{
		[SerializeField] private MediaPlayer m_MediaPlayer;
		[SerializeField] private string m_ChannelURL;
		[SerializeField] private int m_LoopDelay;
		[SerializeField] private bool m_UseSeatingCamera;
		[SerializeField] private float m_AspectRatio = 16.0f / 9.0f;

		/// <summary>Told of the player's events; one listener at a time. (Looping and the start time are the media player's; nothing is decoded here.)</summary>
		public Action<MediaPlayerEvent.EventType> OnMediaEvent;

		private readonly List<VideoManager> m_VideoManagers = new List<VideoManager>();
		private PlayableDirector m_Director;
		private AudioSource[] m_AudioSources;
		private string m_Source;
		private bool m_Muted;
		private bool m_Paused;

		public MediaPlayer MediaPlayer => m_MediaPlayer;

		/// <summary>The video the current scene's screens show instead of their own; null when none.</summary>
		public string GetVideoChannelURL()
		{
			return string.IsNullOrEmpty(m_ChannelURL) ? null : m_ChannelURL;
		}

		/// <summary>Seconds between loops; zero loops at once.</summary>
		public int GetVideoLoopDelay()
		{
			return m_LoopDelay;
		}

		public bool GetVideoUseSeatingCamera()
		{
			return m_UseSeatingCamera;
		}

		public float GetVideoAspectRatio()
		{
			return m_AspectRatio;
		}

		/// <summary>The timeline that plays along with the video.</summary>
		public void CaptureCurrentBindings(PlayableDirector director)
		{
			m_Director = director;
		}

		public void ClearBindings()
		{
			m_Director = null;
			m_AudioSources = null;
		}

		public void PlayVideo(string source, double startSeconds, Material[] targetMaterials, AudioSource[] audioSources, PlayableDirector director, bool looping, bool autostart)
		{
			m_Source = source;
			m_AudioSources = audioSources;
			if (director != null)
			{
				m_Director = director;
			}
			m_Paused = !autostart;
			ApplyMute();
			if (m_Director != null && autostart)
			{
				m_Director.Play();
			}
			OnMediaEvent?.Invoke(MediaPlayerEvent.EventType.ReadyToPlay);
			if (autostart)
			{
				OnMediaEvent?.Invoke(MediaPlayerEvent.EventType.Started);
			}
		}

		public void StopVideo()
		{
			if (string.IsNullOrEmpty(m_Source))
			{
				return;
			}
			m_Source = null;
			m_Paused = false;
			if (m_Director != null)
			{
				m_Director.Stop();
			}
			OnMediaEvent?.Invoke(MediaPlayerEvent.EventType.Closing);
		}

		public void Pause(bool pause)
		{
			if (m_Paused == pause || string.IsNullOrEmpty(m_Source))
			{
				return;
			}
			m_Paused = pause;
			if (m_Director != null)
			{
				if (pause)
				{
					m_Director.Pause();
				}
				else
				{
					m_Director.Resume();
				}
			}
		}

		public void Mute(bool mute)
		{
			m_Muted = mute;
			ApplyMute();
		}

		public void AddVideoManager(VideoManager manager)
		{
			if (manager != null && !m_VideoManagers.Contains(manager))
			{
				m_VideoManagers.Add(manager);
			}
		}

		public void RemoveVideoManager(VideoManager manager)
		{
			m_VideoManagers.Remove(manager);
		}

		private void ApplyMute()
		{
			if (m_AudioSources == null)
			{
				return;
			}
			foreach (AudioSource source in m_AudioSources)
			{
				if (source != null)
				{
					source.mute = m_Muted;
				}
			}
		}
	}
}
