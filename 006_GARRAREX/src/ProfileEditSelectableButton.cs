using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A section button of the profile editor (profile, character, stream): highlighted while its
/// section shows.
/// </summary>
public class ProfileEditSelectableButton : MonoBehaviour
{
	[SerializeField]
	private GARRAREXButton m_Button;
	[SerializeField]
	private GameObject m_Highlight;

	public void ToggleHighlight(bool state)
	{
		if (m_Highlight != null)
		{
			m_Highlight.SetActive(state);
		}
	}

	public void ToggleButton(bool state)
	{
		if (m_Button != null)
		{
			m_Button.SetInteractable(state);
		}
	}
}
