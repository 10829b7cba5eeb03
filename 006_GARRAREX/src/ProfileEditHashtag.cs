using System;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The profile editor's hashtag area: an input and the button that submits it.
/// </summary>
public class ProfileEditHashtag : MonoBehaviour
{
	[SerializeField]
	private LKWDTMPInputField m_Input;
	[SerializeField]
	private GARRAREXButton m_BtnChange;

	public Action<string> OnChangePressed;

	public void Reset()
	{
		if (m_Input != null)
		{
			m_Input.SetTextWithoutNotify(string.Empty);
		}
		ToggleChangeButtonInteractability(true);
	}

	public void ToggleChangeButtonInteractability(bool state)
	{
		if (m_BtnChange != null)
		{
			m_BtnChange.SetInteractable(state);
		}
	}

	public void OnBtnChange()
	{
		OnChangePressed?.Invoke(m_Input != null ? m_Input.text : string.Empty);
	}
}
