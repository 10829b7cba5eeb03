using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The error hint under a form section: a message shown by Show and hidden by Hide. OnShowHint
/// runs before a hint shows, so a panel can hide the hints of its other sections first.
/// </summary>
public class HintError : MonoBehaviour
{
	[SerializeField] private GameObject m_Root = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

	public Action OnShowHint;

	public bool IsShown => Root.activeSelf;

	private GameObject Root => m_Root != null ? m_Root : gameObject;

	public void Show(string message)
	{
		OnShowHint.AttemptInvoke();
		if (m_Text != null)
		{
			m_Text.text = message;
		}

		Root.SetActive(true);
	}

	public void Hide()
	{
		Root.SetActive(false);
	}
}
