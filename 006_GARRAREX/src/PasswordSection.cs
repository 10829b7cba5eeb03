using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The password field of a form with its error hint. PasswordChanged gets the text on every
/// edit; the state checks it and answers with PasswordEmpty, PasswordValid or
/// PasswordInvalidFormat.
/// </summary>
public class PasswordSection : MonoBehaviour
{
	[SerializeField] private LKWDTMPInputField m_InputField = null;
	[SerializeField] private HintError m_HintError = null;

	public Action<string> PasswordChanged;

	public HintError HintError => m_HintError;

	public string Password => m_InputField.text;

	private void Awake()
	{
		m_InputField.onValueChanged.AddListener(OnValueChanged);
	}

	private void OnValueChanged(string text)
	{
		PasswordChanged.AttemptInvoke(text);
	}

	public void PasswordEmpty()
	{
		m_HintError.Hide();
	}

	public void PasswordValid()
	{
		m_HintError.Hide();
	}

	public void PasswordInvalidFormat()
	{
		m_HintError.Show(LocalisationKeys.PasswordPopupInvalidFormatErrorBody.Localise());
	}
}
