/*
 * Button presses pass straight out through the four actions, and whoever handles them keeps the
 * body choice and shows it back with the two toggle methods.
 */
using System;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Making a new avakin: pick the female or the male body, then create.
/// </summary>
public class Panel_EditAvakinCreate : Panel
{
#pragma warning disable 0649
	[SerializeField] private GameObject m_FemaleSelected;
	[SerializeField] private GameObject m_MaleSelected;
#pragma warning restore

	public Action OnBackPressed;
	public Action OnFemalePressed;
	public Action OnMalePressed;
	public Action OnCreatePressed;

	/// <summary>
	/// Sets only the female marker; nothing here clears the male one, so the caller must turn the
	/// other off itself.
	/// </summary>
	public void ToggleFemaleSelection(bool selected)
	{
		m_FemaleSelected.SetActive(selected);
	}

	public void ToggleMaleSelection(bool selected)
	{
		m_MaleSelected.SetActive(selected);
	}

	public void OnBtnBack() => OnBackPressed.AttemptInvoke();
	public void OnBtnFemale() => OnFemalePressed.AttemptInvoke();
	public void OnBtnMale() => OnMalePressed.AttemptInvoke();
	public void OnBtnCreate() => OnCreatePressed.AttemptInvoke();
}
