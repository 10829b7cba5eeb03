using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the profile editor's stream list: the widget's icon and title, its visibility toggle
/// (it is dragged to another place through its data).
/// </summary>
public class ProfileEditStreamCell : ProfileSelectableBaseCell
{
	[SerializeField]
	private Image m_ImgIcon;
	[SerializeField]
	private GameObject m_VisibilityToggle;
	[SerializeField]
	private GameObject m_Visible;
	[SerializeField]
	private GameObject m_Hidden;

	private State_ProfileEdit2.EditableStreamData m_StreamData;

	public override void Initialise(ProfileBaseSelectableData data)
	{
		base.Initialise(data);
		m_StreamData = (data as ProfileSelectableData<State_ProfileEdit2.EditableStreamData>)?.Data;
		if (m_StreamData == null)
		{
			return;
		}
		if (m_ImgIcon != null)
		{
			m_ImgIcon.sprite = m_StreamData.Icon;
		}
		if (m_VisibilityToggle != null)
		{
			m_VisibilityToggle.SetActive(m_StreamData.ShowToggle);
		}
		ToggleVisibility(m_StreamData.Details != null && m_StreamData.Details.Visible);
	}

	public void ToggleVisibility(bool visible)
	{
		if (m_Visible != null)
		{
			m_Visible.SetActive(visible);
		}
		if (m_Hidden != null)
		{
			m_Hidden.SetActive(!visible);
		}
	}

	public void OnBtnVisibility()
	{
		if (m_StreamData != null && m_StreamData.Details != null)
		{
			m_StreamData.OnVisibilityPressed?.Invoke(m_StreamData.Details.Id, this);
		}
	}
}
