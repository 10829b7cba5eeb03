/*
 * Holds the controls for saving a look and lets a state drive them: the state sets the name field,
 * the three texts and whether Save is usable, and shows, hides and marks the three options.
 * Options are identified by State_EditAvakinWardrobeSave.ButtonState, which maps each value to its
 * button in GetButton and to its selector in ToggleSelectors. Button presses and the name field's
 * availability changes go back out through the public actions, so a listener must be assigned to
 * hear them.
 */
using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Saving a look: its name, what it keeps (everything, only the clothes, or the clothes and the
/// face), and the save button with its cool-down text.
/// </summary>
public class Panel_EditAvakinWardrobeSave : Panel
{
#pragma warning disable 0649
	[SerializeField] private LKWDTMPInputField m_InputField;
	[SerializeField] private GARRAREXFilteredInputField m_FilteredInputField;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMakeup;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtInfo;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSave;
	[SerializeField] private GARRAREXButton m_BtnSave;
	[SerializeField] private GARRAREXButton m_BtnEverything;
	[SerializeField] private GARRAREXButton m_BtnClothes;
	[SerializeField] private GARRAREXButton m_BtnMakeup;
	[SerializeField] private GameObject m_SelectorEverything;
	[SerializeField] private GameObject m_SelectorClothes;
	[SerializeField] private GameObject m_SelectorMakeup;
#pragma warning restore

	public Action OnBackPressed;
	public Action OnSavePressed;
	public Action<State_EditAvakinWardrobeSave.ButtonState> OnOptionPressed;
	public Action<GARRAREXFilteredInputField.eChangeAvailability> OnInputStateChange;

	/// <summary>
	/// The name is read from the filtered field; m_InputField is not read anywhere in this class.
	/// </summary>
	public string InputText => m_FilteredInputField.InputText;

	private void Start()
	{
		// The lambda reads OnInputStateChange each time it runs, so a listener assigned after
		// Start still gets the changes; changes made before Start wires this up reach no one.
		m_FilteredInputField.OnStateChanged = state => OnInputStateChange.AttemptInvoke(state);
	}

	/// <summary>Shows the look's name (empty for a new look).</summary>
	public void Initialise(string name)
	{
		m_FilteredInputField.Initialise(name);
	}

	public void SetMakeupText(string text)
	{
		m_TxtMakeup.text = text;
	}

	public void SetInfoText(string text)
	{
		m_TxtInfo.text = text;
	}

	public void SetSaveText(string text)
	{
		m_TxtSave.text = text;
	}

	public void ToggleSave(bool interactable)
	{
		m_BtnSave.interactable = interactable;
	}

	/// <summary>Shows or hides an option's button.</summary>
	public void ToggleButtons(State_EditAvakinWardrobeSave.ButtonState option, bool show)
	{
		// Any value other than the three options gives null, and the null-conditional then makes
		// the call do nothing.
		GetButton(option)?.gameObject.SetActive(show);
	}

	/// <summary>Marks an option as chosen or not.</summary>
	public void ToggleSelectors(State_EditAvakinWardrobeSave.ButtonState option, bool selected)
	{
		// Marking one option does not unmark the others, so the caller has to clear the old
		// selector itself; values outside the three cases change nothing.
		switch (option)
		{
			case State_EditAvakinWardrobeSave.ButtonState.Everything:
				m_SelectorEverything.SetActive(selected);
				break;
			case State_EditAvakinWardrobeSave.ButtonState.Clothes:
				m_SelectorClothes.SetActive(selected);
				break;
			case State_EditAvakinWardrobeSave.ButtonState.Makeup:
				m_SelectorMakeup.SetActive(selected);
				break;
		}
	}

	private GARRAREXButton GetButton(State_EditAvakinWardrobeSave.ButtonState option)
	{
		switch (option)
		{
			case State_EditAvakinWardrobeSave.ButtonState.Everything:
				return m_BtnEverything;
			case State_EditAvakinWardrobeSave.ButtonState.Clothes:
				return m_BtnClothes;
			case State_EditAvakinWardrobeSave.ButtonState.Makeup:
				return m_BtnMakeup;
			default:
				return null;
		}
	}

	public void OnBtnBack() => OnBackPressed.AttemptInvoke();
	public void OnBtnSave() => OnSavePressed.AttemptInvoke();
	/// <summary>
	/// Each option button passes its own ButtonState, so a single OnOptionPressed listener can
	/// handle all three.
	/// </summary>
	public void OnBtnEverything() => OnOptionPressed.AttemptInvoke(State_EditAvakinWardrobeSave.ButtonState.Everything);
	public void OnBtnClothes() => OnOptionPressed.AttemptInvoke(State_EditAvakinWardrobeSave.ButtonState.Clothes);
	public void OnBtnMakeup() => OnOptionPressed.AttemptInvoke(State_EditAvakinWardrobeSave.ButtonState.Makeup);
}
