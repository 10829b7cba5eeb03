using UnityEngine;

/// <summary>
/// Plays an action sequence on an avatar's Animation: each animation step's bundle clip plays
/// (looping if the step says so) for the step's length, then the next. Pause holds the
/// sequence and its clip where they are; Resume carries on.
/// </summary>
public class ActionSequencePlayer : MonoBehaviour
{
	private ActionSequence m_Sequence;
	private int m_Index = -1;
	private float m_StepTimeLeft;
	private bool m_Paused;

	public bool IsPlaying => m_Sequence != null && m_Index >= 0 && m_Index < m_Sequence.Count;

	public void Play(ActionSequence sequence)
	{
		m_Sequence = sequence;
		m_Paused = false;
		StartStep(0);
	}

	public void Pause()
	{
		m_Paused = true;
		Animation animation = GetComponentInChildren<Animation>();
		if (animation != null)
		{
			animation.Stop();
		}
	}

	public void Resume()
	{
		if (!m_Paused)
		{
			return;
		}
		m_Paused = false;
		PlayStepClip();
	}

	private void StartStep(int index)
	{
		m_Index = index;
		if (!IsPlaying)
		{
			return;
		}
		m_Sequence[m_Index].Data.TryGetValue("length", out object length);
		m_StepTimeLeft = length != null ? System.Convert.ToSingle(length) : 0f;
		PlayStepClip();
	}

	private void PlayStepClip()
	{
		ActionSequenceClip clip = m_Sequence[m_Index];
		Animation animation = GetComponentInChildren<Animation>();
		if (animation == null || clip.ActionType != ActionSequenceClip.ANIMATION || !clip.Data.TryGetValue("bundle", out object bundle))
		{
			return;
		}
		AnimationState state = animation[bundle as string];
		if (state != null)
		{
			clip.Data.TryGetValue("loop", out object loop);
			state.wrapMode = loop is bool looping && looping ? WrapMode.Loop : WrapMode.Once;
			animation.Play(state.name);
		}
	}

	private void Update()
	{
		if (!IsPlaying || m_Paused)
		{
			return;
		}
		m_StepTimeLeft -= Time.deltaTime;
		if (m_StepTimeLeft <= 0f)
		{
			StartStep(m_Index + 1);
		}
	}
}
