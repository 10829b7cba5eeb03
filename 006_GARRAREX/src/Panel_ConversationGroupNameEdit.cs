using System;
using GARRAREX.LibChat;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Renames a group conversation and changes its icon's colours: the name input with a warning
/// line and a spinner while the name is checked, the icon, and the save and cancel buttons.
/// </summary>
public class Panel_ConversationGroupNameEdit : Panel
{
	[SerializeField] private LKWDTMPInputField m_InputName;
	[SerializeField] private ChatThreadIcon m_ThreadIcon;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtWarning;
	[SerializeField] private GameObject m_Validating;
	[SerializeField] private GARRAREXButton m_BtnSave;

	public Action OnSavedAction;
	public Action OnCancelAction;
	public Action<string> OnInputValueChangeAction;
	public Action<string> OnInputEndedAction;

	public ChatThreadIcon ThreadIcon => m_ThreadIcon;

	public override ePanelLocation PanelLocation => ePanelLocation.All;

	public void Initialise(ChatThread thread)
	{
		SetInputText(thread.Name);
		m_ThreadIcon.SetupGroup(thread.ThreadData?.icon_colors);
		m_ThreadIcon.EnableEditing(true);
		HideWarning();
		SetInputInteractive(true);
		if (m_InputName != null)
		{
			m_InputName.onValueChanged.AddListener(OnInputValueChanged);
			m_InputName.onEndEdit.AddListener(OnInputEnded);
		}
	}

	public void SetInputText(string text)
	{
		if (m_InputName != null)
		{
			m_InputName.SetTextWithoutNotify(text ?? string.Empty);
		}
	}

	/// <summary>The input is locked while the name is checked; the spinner shows meanwhile.</summary>
	public void SetInputInteractive(bool interactive, bool validating = false)
	{
		if (m_InputName != null)
		{
			m_InputName.interactable = interactive;
		}
		if (m_Validating != null)
		{
			m_Validating.SetActive(validating);
		}
	}

	public void SaveButtonInteractable(bool interactable)
	{
		if (m_BtnSave != null)
		{
			m_BtnSave.SetInteractable(interactable);
		}
	}

	public void ShowWarning(string text)
	{
		if (m_TxtWarning != null)
		{
			m_TxtWarning.text = text;
			m_TxtWarning.gameObject.SetActive(true);
		}
	}

	public void HideWarning()
	{
		if (m_TxtWarning != null)
		{
			m_TxtWarning.gameObject.SetActive(false);
		}
	}

	public void OnBtnSave()
	{
		OnSavedAction.AttemptInvoke();
	}

	public void OnBtnCancel()
	{
		OnCancelAction.AttemptInvoke();
	}

	private void OnInputValueChanged(string text)
	{
		OnInputValueChangeAction.AttemptInvoke(text);
	}

	private void OnInputEnded(string text)
	{
		OnInputEndedAction.AttemptInvoke(text);
	}
}
