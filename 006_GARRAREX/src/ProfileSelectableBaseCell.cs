using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A cell of the profile screens' grids. It shows its data's title and selection, and hands
/// presses and drags back to the data.
/// </summary>
public class ProfileSelectableBaseCell : EnhancedScrollerCellView
{
	[SerializeField]
	protected GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField]
	protected GameObject m_Selected;

	protected ProfileBaseSelectableData m_Data;

	public ProfileBaseSelectableData Data
	{
		get { return m_Data; }
	}

	public RectTransform Rect
	{
		get { return transform as RectTransform; }
	}

	/// <summary>
	/// The cell is named after its data's id so that the panel can find it by id.
	/// </summary>
	public virtual void Initialise(ProfileBaseSelectableData data)
	{
		m_Data = data;
		name = data.Id;
		if (m_TxtTitle != null)
		{
			m_TxtTitle.text = data.Title;
		}
		ToggleSelected(data.Selected);
	}

	public virtual void ToggleSelected(bool state)
	{
		if (m_Selected != null)
		{
			m_Selected.SetActive(state);
		}
	}

	public void OnBtnPressed()
	{
		m_Data?.Press();
	}

	public void OnStartDrag()
	{
		m_Data?.OnStartDrag?.Invoke(this);
	}
}
