using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Photo mode's scrubber for an avatar's animation: the slider follows the playing clip's
/// position, and dragging it moves the clip to that point (the clip is held still while
/// photo mode has it paused, so the pose can be chosen).
/// </summary>
public class AnimationSlider : MonoBehaviour
{
	[SerializeField] private Slider m_Slider = null;

	private Animation m_Animation;
	private AnimationState m_State;
	private bool m_Syncing;

	private void Awake()
	{
		m_Slider.minValue = 0f;
		m_Slider.maxValue = 1f;
		m_Slider.onValueChanged.AddListener(OnSliderChanged);
	}

	/// <summary>Follows animName on animation, or the clip it is playing when no name is given.</summary>
	public void SetAnimationState(Animation animation, string animName = null)
	{
		m_Animation = animation;
		m_State = null;
		if (animation == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(animName))
		{
			m_State = animation[animName];
			return;
		}
		foreach (AnimationState state in animation)
		{
			if (animation.IsPlaying(state.name))
			{
				m_State = state;
				break;
			}
		}
	}

	public void ClearAnimation()
	{
		m_Animation = null;
		m_State = null;
		Sync(0f);
	}

	private void OnSliderChanged(float value)
	{
		if (m_Syncing || m_State == null)
		{
			return;
		}
		m_State.normalizedTime = value;
		if (m_Animation != null)
		{
			m_Animation.Sample();
		}
	}

	private void Sync(float value)
	{
		m_Syncing = true;
		m_Slider.value = value;
		m_Syncing = false;
	}

	private void Update()
	{
		if (m_State != null)
		{
			Sync(Mathf.Repeat(m_State.normalizedTime, 1f));
		}
	}
}
