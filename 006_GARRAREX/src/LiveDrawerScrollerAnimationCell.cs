/*
 * Drives one animation row in the live drawer scroller, showing play, pause and a circular
 * progress fill for the animation behind its data. Initialise binds the cell to a
 * LiveDrawerScrollerAnimationData by storing its own UpdateToggle and UpdateProgressCircle in the
 * data's delegates. The data's owner can then push selection and playback state to whichever cell
 * is showing it. ToggleSelected resets the ring, and each UpdateProgressCircle call turns the
 * AnimationState's time into a fill amount.
 */
using UnityEngine;
using static GARRAREX.Services;
using TMPro;
using GARRAREX.UI.Components;
using UnityEngine.Serialization;

public class LiveDrawerScrollerAnimationCell : LiveDrawerScrollerBaseCell
{
	[SerializeField] private GameObject m_ImgPlay;
	[SerializeField] private GameObject m_ImgPause;
	[SerializeField] private GameObject m_ImgProgressBG;
	[SerializeField] private GARRAREXImage m_ImgProgress;
	[SerializeField] private GARRAREXImage m_ImgIcon;
	private LiveDrawerScrollerAnimationData m_ItemData;
	private bool m_IsSelected;
	private float m_LastAnimValue;

	public override void Initialise(LiveDrawerScrollerBaseData data)
	{
		base.Initialise(data);

		// Cell views get reused for other data, so the previous data's delegates are cleared
		// first; otherwise that data could still drive this cell.
		if(m_ItemData != null)
		{
			m_ItemData.ToggleSelected -= UpdateToggle;
			m_ItemData.UpdateProgressCircle -= UpdateProgressCircle;
		}
		
		// The cast throws if the data is not LiveDrawerScrollerAnimationData.
		m_ItemData = (LiveDrawerScrollerAnimationData)data;
		m_ItemData.ToggleSelected = UpdateToggle;
		m_ItemData.UpdateProgressCircle = UpdateProgressCircle;
		
		// LeftIcon
		bool lShowLeftIcon = !string.IsNullOrEmpty(m_ItemData.LeftIconName);
		m_ImgIcon.gameObject.SetActive(lShowLeftIcon);
	}

	public override void ToggleSelected(bool state)
	{
		base.ToggleSelected(state);
		m_IsSelected = state;
		m_ImgPlay.SetActive(state);
		m_ImgProgressBG.SetActive(state);
		m_ImgPause.SetActive(false);
		
		// A zero here means the first progress update after selection is never read as a loop
		// wrap.
		m_LastAnimValue = 0.0f;
		m_ImgProgress.fillAmount = 0;
		m_ImgProgress.fillClockwise = true;
	}
	
	void UpdateToggle(bool state)
	{
		// Skipping an unchanged state avoids resetting the progress ring mid-play.
		if (m_IsSelected != state)
		{
			ToggleSelected(state);
		}
	}

	void UpdateProgressCircle(AnimationState state)
	{
		if(state == null || !gameObject.activeInHierarchy)
		{
			return;
		}

		// Clips of 0.05 or shorter hide the whole play, pause and progress group.
		if (state.length <= 0.05f)
		{
			m_ImgProgressBG.SetActive(false);
			m_ImgPause.SetActive(false);
			m_ImgPlay.SetActive(false);
			m_ImgProgress.gameObject.SetActive(false);
			return;
		}

		// A speed of exactly zero counts as paused: the pause icon shows, and play and progress
		// hide.
		bool lIsPaused = state.speed == 0;

		// Swap Play/Pause Sprites
		m_ImgProgressBG.SetActive(true);

		// Each icon is only switched when its active state actually differs.
		if(m_ImgPause.activeSelf != lIsPaused)
		{
			m_ImgPause.SetActive(lIsPaused);
		}

		if(m_ImgPlay.activeSelf == lIsPaused)
		{
			m_ImgPlay.SetActive(!lIsPaused);
		}

		if(m_ImgProgress.gameObject.activeSelf == lIsPaused)
		{
			m_ImgProgress.gameObject.SetActive(!lIsPaused);
		}

		// No need to update playhead?
		if(lIsPaused)
		{
			return;
		}

		// Show playhead position
		float lPlayheadPostion = 1.0f;

		// Only clips over 0.5 track the playhead; between 0.05 and 0.5 the ring stays full. A drop
		// in the fraction means the clip wrapped and the direction flips: length 2, time 5.9 gives
		// 0.95, then time 6.1 gives 0.05, so the ring now empties.
		if (state.length > 0.5f)
		{
			lPlayheadPostion = (state.time % state.length) / state.length;
			if (lPlayheadPostion < m_LastAnimValue)
			{
				m_ImgProgress.fillClockwise = !m_ImgProgress.fillClockwise;
			}
		}

		// The raw fraction is stored before inversion so the next wrap test compares like with
		// like.
		m_LastAnimValue = lPlayheadPostion;
		if (!m_ImgProgress.fillClockwise)
		{
			lPlayheadPostion = 1.0f - lPlayheadPostion;
		}

		m_ImgProgress.fillAmount = lPlayheadPostion;
	}
}
