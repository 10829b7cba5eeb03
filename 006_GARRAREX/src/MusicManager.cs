using System.Collections.Generic;
using GARRAREX;
using UnityEngine;
using AudioType = AudioManager.AudioType;

/// <summary>
/// The game's music beyond the mixers: menus that open over a scene silence its music while any
/// of them is registered (the lock list), the apartment's music (its radio stream) stops when
/// the player travels, and the background stream plays the front end's music.
/// </summary>
public static class MusicManager
{
	/// <summary>The mute owner the mixers hold while a menu locks the scene's music.</summary>
	private static readonly object s_SceneMusicLock = new object();
	private static readonly HashSet<object> s_SceneMenuMusicObjects = new HashSet<object>();

	public static void RegisterSceneMenuMusicObject(object owner)
	{
		if (!s_SceneMenuMusicObjects.Add(owner) || s_SceneMenuMusicObjects.Count > 1 || !Services.Ref.AudioManager.Exists)
		{
			return;
		}
		Services.AudioManager.Mute(s_SceneMusicLock, AudioType.Music_Scene);
		Services.AudioManager.Mute(s_SceneMusicLock, AudioType.Music_AvaBeats);
	}

	public static void DeregisterSceneMenuMusicObject(object owner)
	{
		if (!s_SceneMenuMusicObjects.Remove(owner) || s_SceneMenuMusicObjects.Count > 0 || !Services.Ref.AudioManager.Exists)
		{
			return;
		}
		Services.AudioManager.UnMute(s_SceneMusicLock, AudioType.Music_Scene);
		Services.AudioManager.UnMute(s_SceneMusicLock, AudioType.Music_AvaBeats);
	}

	/// <summary>Logs the menus holding the scene's music silent.</summary>
	public static void PrintSceneMusicLockList()
	{
		LogService.Log("MusicManager: " + s_SceneMenuMusicObjects.Count + " scene music lock(s)");
		foreach (object owner in s_SceneMenuMusicObjects)
		{
			LogService.Log("MusicManager: locked by " + owner);
		}
	}

	/// <summary>Stops the apartment's radio stream.</summary>
	public static void StopApartmentMusic()
	{
		if (Services.Ref.StreamingMusicAvaBeats.Exists && Services.StreamingMusicAvaBeats.IsPlaying)
		{
			Services.StreamingMusicAvaBeats.StopStreaming(false);
		}
	}

	/// <summary>Plays the background stream without showing its notice.</summary>
	public static void PlayStreamingMusicWithOutInfo()
	{
		if (Services.Ref.StreamingMusic.Exists)
		{
			Services.StreamingMusic.Play(false);
		}
	}

	public static void StopStreamingMusic()
	{
		if (Services.Ref.StreamingMusic.Exists)
		{
			Services.StreamingMusic.StopStreaming();
		}
	}
}
