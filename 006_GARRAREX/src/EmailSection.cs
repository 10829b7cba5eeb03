using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The email address field of a form with its label and error hint. EmailChanged gets the text on
/// every edit; the state checks it and answers with EmailEmpty, EmailValid or EmailInvalid.
/// </summary>
public class EmailSection : MonoBehaviour
{
	[SerializeField] private LKWDTMPInputField m_InputField = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_Label = null;
	[SerializeField] private HintError m_HintError = null;

	public Action<string> EmailChanged;

	public HintError HintError => m_HintError;

	public string Email
	{
		get => m_InputField.text;
		set => m_InputField.text = value;
	}

	public string Label
	{
		set => m_Label.text = value;
	}

	public bool Interactable
	{
		set => m_InputField.interactable = value;
	}

	private void Awake()
	{
		m_InputField.onValueChanged.AddListener(OnValueChanged);
	}

	private void OnValueChanged(string text)
	{
		EmailChanged.AttemptInvoke(text);
	}

	public void EmailEmpty()
	{
		m_HintError.Hide();
	}

	public void EmailValid()
	{
		m_HintError.Hide();
	}

	/// <summary>
	/// Shows the message under the field; with none, only marks the field invalid by hiding an
	/// older message.
	/// </summary>
	public void EmailInvalid(string message = null)
	{
		if (string.IsNullOrEmpty(message))
		{
			m_HintError.Hide();
			return;
		}

		m_HintError.Show(message);
	}
}
