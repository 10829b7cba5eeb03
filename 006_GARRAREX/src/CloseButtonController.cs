using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The close button of a panel: a click on the button on this object (or below it) calls
/// OnClosePressed, which the panel sets to its own close handler.
/// </summary>
public class CloseButtonController : MonoBehaviour
{
	public Action OnClosePressed;

	private Button m_Button;

	private void Awake()
	{
		m_Button = GetComponentInChildren<Button>(true);
		if (m_Button != null)
		{
			m_Button.onClick.AddListener(OnButtonClicked);
		}
	}

	private void OnDestroy()
	{
		if (m_Button != null)
		{
			m_Button.onClick.RemoveListener(OnButtonClicked);
		}
	}

	private void OnButtonClicked()
	{
		OnClosePressed?.Invoke();
	}
}
