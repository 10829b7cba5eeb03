/*
 * Attaches video playback to a scene object and hands the playback work to the shared VideoSystem
 * service. Start checks device support, captures the director's bindings, uses the video system's
 * channel URL in place of m_Source when one is set, and plays the result. BuildFromJsonObjects
 * adds and configures the component from JSON paths under a root transform and an asset bundle. A
 * PlayVideo call with blockOthers sets the static m_BlockOthers flag, which makes every later
 * PlayVideo return early until RestartOthers clears it.
 */
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Playables;

public class VideoManager : MonoBehaviour
{
	public string m_Source;
	public AudioSource[] m_AudioSources;
	public Material[] m_TargetMaterials;
	public PlayableDirector m_Director;
	
	private bool m_Ready;
 
	/// <summary>
	/// Static, so the flag is shared by every VideoManager instance.
	/// </summary>
	private static bool m_BlockOthers;
	
	void Start()
	{
		if (!VideoSupport.DeviceSupportsVideoPlayback())
		{
			LogService.Log("VideoPlayback not supported. Ignoring placed video");
			return;
		}
		
		LogService.Log("VideoManager VideoSystem exists");
		VideoSystem videos = Services.VideoSystem;
		videos.CaptureCurrentBindings(m_Director);
							
		//Add this so that missions can override the video on the fly.
		string channelURL = videos.GetVideoChannelURL();
		if (!string.IsNullOrEmpty(channelURL))
		{
			m_Source = channelURL;
		}
		
		if (!string.IsNullOrEmpty(m_Source))
		{
			PlayVideo(m_Source);
		}
		
		m_Ready = true;
	}

	

	/// <summary>
	/// Restarts one frame later through RestartVideo, which reruns Start so the bindings and the
	/// source are resolved again.
	/// </summary>
	public void Restart()
	{
		StartCoroutine(RestartVideo());
	}
	
	public void SetMovieSource(string url)
	{
		m_Source = url;
	}

	void OnDestroy()
	{
		if (!VideoSupport.DeviceSupportsVideoPlayback())
		{
			LogService.Log("VideoPlayback not supported. Ignoring placed video");
			return;
		}
		
		// Teardown touches the video system only when the service exists: bindings are cleared,
		// playback is stopped and then this manager is unregistered.
		if (Services.Ref.VideoSystem.Exists)
		{
			Services.VideoSystem.ClearBindings();
		
			Services.VideoSystem.StopVideo();
			Services.VideoSystem.RemoveVideoManager(this);
		}
	}
	
	public static void BuildFromJsonObjects(Dictionary<string, object> json, Transform root, AssetBundle assetBundle)
	{
		// The flag stays true only while each GetValidEntry call returns true. A missing
		// VideoManager entry or any failed read below causes the warning at the end.
		bool error = json.GetValidEntry("VideoManager", out Dictionary<string, object> videoManagerData);

		if (error)
		{
			error &= videoManagerData.GetValidEntry("path", out string gameObjectPath);
			Transform gameObject = root.Find(gameObjectPath);
			if (gameObject != null)
			{
				VideoManager videoManager = gameObject.gameObject.AddComponent<VideoManager>();

				error &= videoManagerData.GetValidEntry("m_Source", out videoManager.m_Source);

				error &= videoManagerData.GetValidEntry("m_AudioSources", out string[] audioSources);
				// Missing lists become empty arrays, so the LINQ chains below produce empty
				// results rather than working on null.
				audioSources = audioSources ?? new string[0];
				
				// Each path is resolved under root and kept only if both the transform and its
				// AudioSource exist; unresolved paths are dropped silently.
				videoManager.m_AudioSources = audioSources
					.Where(p => p != null).Select(p => root.Find(p))
					.Where(t => t != null).Select(t => t.GetComponent<AudioSource>())
					.Where(a => a != null).ToArray();

				foreach (AudioSource audioSource in videoManager.m_AudioSources)
				{
					audioSource.clip = null;
				}

				error &= videoManagerData.GetValidEntry("m_TargetMaterials", out string[] materials);
				materials = materials ?? new string[0];
				videoManager.m_TargetMaterials = materials.Where(n => n != null)
					.Select(n => (Material) assetBundle.LoadAsset(n)).ToArray();
			
				// The director entry's result does not feed the flag; the director is set only
				// when its path resolves under root.
				videoManagerData.GetValidEntry("m_Director", out string directorPath);
				Transform directorTransform = directorPath != null ? root.Find(directorPath) : null;
				if (directorTransform != null)
				{
					videoManager.m_Director = directorTransform.GetComponent<PlayableDirector>();	
				}
			}
		}

		if (!error)
		{
			LogService.LogWarning("VideoManager: error deserializing json data");
		}
	}
	
	public void PlayVideo(string videoSource, bool autostart = false, bool blockOthers = false)
	{
		Valmetix.FurnitureScreens.OnSceneScreen();

		// This runs before the support and source checks, so once a blocking video has started,
		// every later PlayVideo call stops here until RestartOthers resets the flag.
		if (m_BlockOthers)
		{
			return;
		}
		m_BlockOthers = blockOthers;
		
		if (!VideoSupport.DeviceSupportsVideoPlayback())
		{
			LogService.Log("VideoPlayback not supported. Ignoring video");
			return;	
		}
		if (string.IsNullOrEmpty(videoSource))
		{
			LogService.LogError("VideoManager: Invalid Video Source");
			return;
		}

		if (m_TargetMaterials == null)
		{
			LogService.LogError("VideoManager: Invalid Video Source");
			return;
		}
		
		m_Source = videoSource;
		
		VideoSystem videoSystem = Services.VideoSystem;
		
		// A loop delay of zero means the video loops; any other value plays it without looping.
		bool looping = videoSystem.GetVideoLoopDelay() == 0;
		videoSystem.PlayVideo(
			m_Source,
			0,
			m_TargetMaterials,
			m_AudioSources,
			m_Director,
			looping,
			autostart);
		
		Services.VideoSystem.AddVideoManager(this);
	}

	public void RestartOthers()
	{
		m_BlockOthers = false;
		VideoManager[] existingVideoManagers = FindObjectsByType<VideoManager>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
		foreach(var videoManager in existingVideoManagers)
		{
			if (videoManager != this)
			{
				videoManager.Restart();
			}
		}
	}
	
	private System.Collections.IEnumerator RestartVideo()
	{
		yield return null;
		Start();
	}
}
