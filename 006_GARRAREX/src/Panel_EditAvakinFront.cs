using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The avakin editor's front page: switch between the player's avakins (arrows, count), rename,
/// add or delete one, and open the editor, animations, wardrobe or profile picture.
/// </summary>
public class Panel_EditAvakinFront : Panel
{
#pragma warning disable 0649
	[SerializeField] private LKWDTMPInputField m_InputFieldRename;
	[SerializeField] private GARRAREXFilteredInputField m_FilteredInputField;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtAvakinCount;
	[SerializeField] private GARRAREXButton m_BtnLeft;
	[SerializeField] private GARRAREXButton m_BtnRight;
	[SerializeField] private GARRAREXButton m_BtnDelete;
	[SerializeField] private GARRAREXButton m_BtnAdd;
	[SerializeField] private GARRAREXButton m_BtnProfilePicture;
#pragma warning restore

	public Action OnBackPressed;
	public Action OnEditPressed;
	public Action OnAnimationPressed;
	public Action OnDeletePressed;
	public Action OnLeftPressed;
	public Action OnRightPressed;
	public Action OnAddPressed;
	public Action OnRenamePressed;
	public Action OnWardrobePressed;
	public Action OnProfilePicturePressed;
	public Action<GARRAREXFilteredInputField.eChangeAvailability, string> OnRenameEditFinishedEvent;

	private void Start()
	{
		// The rename result comes with the text as it stands when the field reports.
		m_FilteredInputField.OnStateChanged = state => OnRenameEditFinishedEvent.AttemptInvoke(state, m_FilteredInputField.InputText);
	}

	public void UpdateName(string name)
	{
		m_FilteredInputField.Initialise(name);
	}

	/// <summary>"current/total".</summary>
	public void UpdateAvakinCount(string count)
	{
		m_TxtAvakinCount.text = count;
	}

	public void ToggleArrows(bool left, bool right)
	{
		m_BtnLeft.gameObject.SetActive(left);
		m_BtnRight.gameObject.SetActive(right);
	}

	public void ToggleDelete(bool show)
	{
		m_BtnDelete.gameObject.SetActive(show);
	}

	public void ToggleAdd(bool show)
	{
		m_BtnAdd.gameObject.SetActive(show);
	}

	public void ToggleProfilePic(bool interactable)
	{
		m_BtnProfilePicture.interactable = interactable;
	}

	/// <summary>Selects the rename field; forceRecheck checks its text again at once. False does nothing.</summary>
	public void SelectInputField(bool select, bool forceRecheck = false)
	{
		if (select)
		{
			m_InputFieldRename.Select();
			if (forceRecheck)
			{
				m_FilteredInputField.OnInputChanged();
			}
		}
	}

	/// <summary>The arrow keys switch avakins as the arrow buttons do, when they are shown.</summary>
	public void HandleUINavigation(UINavigationAction action)
	{
		switch (action)
		{
			case UINavigationAction.Left:
				if (m_BtnLeft.gameObject.activeInHierarchy)
				{
					OnLeftPressed.AttemptInvoke();
				}
				break;
			case UINavigationAction.Right:
				if (m_BtnRight.gameObject.activeInHierarchy)
				{
					OnRightPressed.AttemptInvoke();
				}
				break;
		}
	}

	public void OnBtnBack() => OnBackPressed.AttemptInvoke();
	public void OnBtnEdit() => OnEditPressed.AttemptInvoke();
	public void OnBtnAnimation() => OnAnimationPressed.AttemptInvoke();
	public void OnBtnDelete() => OnDeletePressed.AttemptInvoke();
	public void OnBtnLeft() => OnLeftPressed.AttemptInvoke();
	public void OnBtnRight() => OnRightPressed.AttemptInvoke();
	public void OnBtnAdd() => OnAddPressed.AttemptInvoke();
	public void OnBtnRename() => OnRenamePressed.AttemptInvoke();
	public void OnBtnWardrobe() => OnWardrobePressed.AttemptInvoke();
	public void OnBtnProfilePicture() => OnProfilePicturePressed.AttemptInvoke();
}
