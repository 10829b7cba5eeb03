/*
 * Fills the panel a list shows when empty: the text, picture and button are each set on their own,
 * and each hides its element when given nothing. SetButton stores the callback that the button's
 * one listener forwards to.
 */
using System;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// What a list shows while it is empty: a title, a subtitle, an optional picture and an optional
/// button (hidden when it has no callback).
/// </summary>
public class EmptyScrollerState : MonoBehaviour
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSubtitle;
	[SerializeField] private GARRAREXImage m_Image;
	[SerializeField] private GARRAREXButton m_Button;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtButton;

	private Action m_OnButtonPressed;

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetText(string title, string subtitle = null)
	{
		m_TxtTitle.text = title ?? string.Empty;
		m_TxtSubtitle.text = subtitle ?? string.Empty;
		// An empty or null subtitle hides its object, while the title stays shown even when empty.
		m_TxtSubtitle.gameObject.SetActive(!string.IsNullOrEmpty(subtitle));
	}

	public void SetText(LocalisationKey title, LocalisationKey subtitle)
	{
		SetText(title.Localise(), subtitle.Localise());
	}

	public void SetSprite(Sprite sprite)
	{
		m_Image.sprite = sprite;
		m_Image.gameObject.SetActive(sprite != null);
	}

	public void SetButton(Action onPressed, string label = null)
	{
		m_OnButtonPressed = onPressed;
		m_Button.gameObject.SetActive(onPressed != null);
		m_TxtButton.text = label ?? string.Empty;
		// Removing before adding keeps a single listener however often SetButton is called, so a
		// later call only swaps the stored callback.
		m_Button.onClick.RemoveListener(OnButtonPressed);
		m_Button.onClick.AddListener(OnButtonPressed);
	}

	private void OnButtonPressed()
	{
		// SetButton(null) keeps the listener but clears the callback, so a press then does
		// nothing.
		m_OnButtonPressed?.Invoke();
	}
}
