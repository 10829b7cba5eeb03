using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;

/// <summary>
/// The dance routine being put together beside the dance picker: each dance picked is added to
/// the routine as a step (its animation, for the step length), the strip shows how many steps
/// and what plays, and save hands the routine on. It shrinks while the drawer is not expanded.
/// </summary>
public class Panel_DanceRoutineSequence : Panel
{
	private const float STEP_LENGTH = 8f;

	[SerializeField] private RectTransform m_Content = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtStepCount = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPlaying = null;
	[SerializeField] private GameObject m_PausedIcon = null;

	private DanceItemPickerDataHolder m_DataHolder;

	public Action<ActionSequence> OnSaveEvent;
	public Action OnItemAdded;

	public override ePanelLocation PanelLocation => ePanelLocation.Live;

	public void Setup(DanceItemPickerDataHolder dataHolder)
	{
		m_DataHolder = dataHolder;
		m_PausedIcon.SetActive(false);
		m_TxtPlaying.text = string.Empty;
		RefreshCount();
	}

	/// <summary>Adds the picked dance to the routine as a step.</summary>
	public void OnElementSelected(DanceItemPickerCellView_Item cell)
	{
		if (m_DataHolder?.Sequence == null || cell?.AnimationItem == null)
		{
			return;
		}
		m_DataHolder.Sequence.Add(ActionSequenceClip.Animation(cell.AnimationItem.Name, STEP_LENGTH, true));
		RefreshCount();
		OnItemAdded?.Invoke();
	}

	/// <summary>Shows the dance of the routine that is playing.</summary>
	public void OnSequenceSelected(DanceItemPickerCellView_Item cell)
	{
		m_TxtPlaying.text = cell?.AnimationItem?.Name ?? string.Empty;
	}

	public void OnSequencePaused()
	{
		m_PausedIcon.SetActive(true);
	}

	public void OnSequenceResumed()
	{
		m_PausedIcon.SetActive(false);
	}

	public void OnMinimise(bool minimised)
	{
		m_Content.gameObject.SetActive(!minimised);
	}

	/// <summary>The save button's handler.</summary>
	public void OnBtnSave()
	{
		if (m_DataHolder?.Sequence != null && m_DataHolder.Sequence.Count > 0)
		{
			OnSaveEvent?.Invoke(m_DataHolder.Sequence);
		}
	}

	private void RefreshCount()
	{
		m_TxtStepCount.text = (m_DataHolder?.Sequence?.Count ?? 0).ToString();
	}
}
