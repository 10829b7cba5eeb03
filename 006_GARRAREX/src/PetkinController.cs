using System;
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using UnityEngine;

/// <summary>
/// A petkin model: loads its bundle's "mainAsset" under its own object, then plays the clips of
/// its animation states (a clip plays a state when its name holds the state's name) and, while
/// twitches are on, a "twitch" clip now and then.
/// </summary>
public class PetkinController : MonoBehaviour
{
	public enum eStateProgress
	{
		Loading,
		Finshed,
		Failed
	}

	private Animation m_Animation;
	private Petkin.AnimState.eAnimState m_State = Petkin.AnimState.eAnimState.none;
	private bool m_TwitchPlaying = true;

	public string BundleName { get; private set; }
	public string Skin { get; private set; }
	public string AnimationSet { get; private set; }
	public eStateProgress Progress { get; private set; } = eStateProgress.Loading;

	internal async void Load(string bundleName, string skin, string animationSet, string url, Action<GameObject, eStateProgress, object> callback)
	{
		BundleName = bundleName;
		Skin = skin;
		AnimationSet = animationSet;
		// A frame later at the earliest, also for a bundle already loaded: the callers read the controller
		// that CreateFromBundleName hands back in the callback.
		await UniTask.Yield();
		if (this == null)
		{
			return;
		}
		Services.ResourceManager.Get<AssetBundle>(url, ResourceOptions.Default().SetVersion(Petkin.FileVersion).SetAllChannelMask(), (Future<AssetBundle> result) =>
		{
			if (this == null)
			{
				return;
			}
			AssetBundle bundle = result.IsSuccess ? result.Get() : null;
			GameObject asset = bundle != null ? bundle.LoadAsset("mainAsset") as GameObject : null;
			if (asset == null)
			{
				Progress = eStateProgress.Failed;
				callback?.Invoke(gameObject, Progress, null);
				return;
			}
			GameObject model = Instantiate(asset, transform, false);
			model.name = bundleName;
			m_Animation = model.GetComponentInChildren<Animation>(true);
			Progress = eStateProgress.Finshed;
			callback?.Invoke(gameObject, Progress, bundle);
		});
	}

	public void KillMe()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	private string ClipFor(string part)
	{
		if (m_Animation == null)
		{
			return null;
		}
		foreach (AnimationState state in m_Animation)
		{
			if (state.name.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return state.name;
			}
		}
		return null;
	}

	public void ChangeAnimationState(Petkin.AnimState.eAnimState state)
	{
		m_State = state;
		string clip = ClipFor(state.ToString());
		if (clip != null)
		{
			m_Animation.CrossFade(clip);
		}
	}

	/// <summary>Plays (the current state's clip) or stops the animation; returns whether it plays.</summary>
	public bool ToggleAnimationPlaying(bool play)
	{
		if (m_Animation == null)
		{
			return false;
		}
		if (play)
		{
			ChangeAnimationState(m_State == Petkin.AnimState.eAnimState.none ? Petkin.AnimState.eAnimState.idle : m_State);
		}
		else
		{
			m_Animation.Stop();
		}
		return m_Animation.isPlaying;
	}

	public bool FlipAnimationPlaying()
	{
		return ToggleAnimationPlaying(m_Animation != null && !m_Animation.isPlaying);
	}

	public void ToggleTwitchPlaying(bool play)
	{
		m_TwitchPlaying = play;
	}

	/// <summary>Plays a twitch clip once when twitches are on and the pet is idle.</summary>
	public bool PlayTwitch()
	{
		string clip = m_TwitchPlaying && m_State == Petkin.AnimState.eAnimState.idle ? ClipFor("twitch") : null;
		if (clip == null)
		{
			return false;
		}
		m_Animation.Play(clip);
		m_Animation.CrossFadeQueued(ClipFor(m_State.ToString()) ?? clip);
		return true;
	}
}
