/*
 * Shows the last frame of a clip on an Animation each time the edit-apartment state raises its
 * enabled event. Initialise must supply the component and the clip name. The handler is subscribed
 * only while this behaviour is enabled.
 */
using UnityEngine;

using Cysharp.Text;
using GARRAREX;

public class EditApartmentAnimationPlayer : MonoBehaviour
{
	private Animation m_Animation = null;
	private string m_EditModeClip = null;

	public void Initialise(Animation animation, string editModeClip)
	{
		m_Animation = animation;
		m_EditModeClip = editModeClip;
	}

	private void OnEnable()
	{
		State_EditApartment.m_OnEnabledEvent += PlayClip;
	}

	private void OnDisable()
	{
		State_EditApartment.m_OnEnabledEvent -= PlayClip;
	}

	private void PlayClip()
	{
		if (m_Animation == null)
		{
			LogService.LogError(ZString.Format("Animation component was null when attempting to play the edit apartment mode animation for \"{0}\"", gameObject.name));
			return;
		}

		if (m_EditModeClip == null)
		{
			LogService.LogError(ZString.Format("Animation clip was null when attempting to play the edit apartment mode animation for \"{0}\"", gameObject.name));
			return;
		}

		AnimationState state = m_Animation.PlayQueued(m_EditModeClip, QueueMode.PlayNow, PlayMode.StopSameLayer);
		state.wrapMode = WrapMode.Once;
		// Wrap mode Once, with time set to the clip length, followed by Sample, shows the last
		// frame at once instead of playing the clip through.
		state.time = state.clip.length;

		m_Animation.Sample();
	}
}
