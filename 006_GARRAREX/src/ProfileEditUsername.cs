/*
 * Wraps the profile editor's username input. Typing and finishing an edit are forwarded through
 * OnTextChanged and OnDoneEditing, and the owner answers with SetAvailabilityState, which shows
 * one marker and enables Change only on Success. Reset clears the text, the error and the state,
 * which leaves Change disabled.
 */
using System;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The profile editor's username area: an input, the availability of the typed name, an error line
/// and the change button.
/// </summary>
public class ProfileEditUsername : MonoBehaviour
{
	[SerializeField]
	private LKWDTMPInputField m_Input;
	[SerializeField]
	private GARRAREXTextMeshProUGUI m_TxtError;
	[SerializeField]
	private GARRAREXButton m_BtnChange;
	[SerializeField]
	private GameObject m_Loading;
	[SerializeField]
	private GameObject m_Success;
	[SerializeField]
	private GameObject m_Fail;

	public Action<string> OnTextChanged;
	public Action OnChangePressed;
	public Action<string> OnDoneEditing;

	private void Awake()
	{
		if (m_Input != null)
		{
			// Listeners are added once here. The forwarding methods read the public actions when
			// called, so owners may assign them after Awake.
			m_Input.onValueChanged.AddListener(OnInputChanged);
			m_Input.onEndEdit.AddListener(OnInputEnded);
		}
	}

	public void Reset()
	{
		SetInputText(string.Empty);
		SetErrorMessage(string.Empty);
		SetAvailabilityState(State_ProfileEdit2.ChangeAvailability.None);
		ToggleChangeButtonInteractability(false);
	}

	public void SetInputText(string text)
	{
		if (m_Input != null)
		{
			// Setting text without notification keeps code-driven changes, such as Reset, from
			// reaching OnTextChanged.
			m_Input.SetTextWithoutNotify(text);
		}
	}

	public void SetErrorMessage(string message)
	{
		if (m_TxtError != null)
		{
			m_TxtError.text = message;
			// A null or empty message hides the line rather than leaving a blank one.
			m_TxtError.gameObject.SetActive(!string.IsNullOrEmpty(message));
		}
	}

	public void SetAvailabilityState(State_ProfileEdit2.ChangeAvailability state)
	{
		if (m_Loading != null)
		{
			// Each marker is active only for its own state, so None hides all three.
			m_Loading.SetActive(state == State_ProfileEdit2.ChangeAvailability.Loading);
		}
		if (m_Success != null)
		{
			m_Success.SetActive(state == State_ProfileEdit2.ChangeAvailability.Success);
		}
		if (m_Fail != null)
		{
			m_Fail.SetActive(state == State_ProfileEdit2.ChangeAvailability.Fail);
		}
		// Only a name found free may be taken: Change follows the check, and a free name clears the last error.
		ToggleChangeButtonInteractability(state == State_ProfileEdit2.ChangeAvailability.Success);
		if (state == State_ProfileEdit2.ChangeAvailability.Success)
		{
			SetErrorMessage(string.Empty);
		}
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
		OnChangePressed?.Invoke();
	}

	private void OnInputChanged(string text)
	{
		OnTextChanged?.Invoke(text);
	}

	private void OnInputEnded(string text)
	{
		OnDoneEditing?.Invoke(text);
	}
}
