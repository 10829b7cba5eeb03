using System;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A panel button with a label, an optional icon loaded from a URL and a background colour.
	/// A press fires OnButtonClickedEvent with this button, then the callback given to Setup.
	/// </summary>
	public class ButtonDataUI : MonoBehaviour
	{
		[SerializeField] private GARRAREXButton m_Button = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;
		[SerializeField] private GARRAREXImage m_Icon = null;
		[SerializeField] private GARRAREXImage m_Background = null;

		private Action m_Callback;
		private Color? m_DefaultBackgroundColour;

		public event Action<ButtonDataUI> OnButtonClickedEvent;

		public void Setup(string text)
		{
			Setup(text, null, null);
		}

		public void Setup(string text, string iconUrl, Action callback)
		{
			m_Text.text = text;
			m_Callback = callback;

			if (m_Icon != null)
			{
				bool hasIcon = !string.IsNullOrEmpty(iconUrl);
				m_Icon.gameObject.SetActive(hasIcon);
				if (hasIcon)
				{
					m_Icon.LoadImage(iconUrl);
				}
			}

			gameObject.SetActive(true);
		}

		public void SetButtonInteractible(bool interactable)
		{
			m_Button.interactable = interactable;
		}

		public void SetBackgroundColour(Color colour)
		{
			if (m_Background == null)
			{
				return;
			}

			if (!m_DefaultBackgroundColour.HasValue)
			{
				m_DefaultBackgroundColour = m_Background.color;
			}

			m_Background.color = colour;
		}

		public void SetVisibility(bool visible)
		{
			gameObject.SetActive(visible);
		}

		/// <summary>
		/// Clears the text and callback and brings back the prefab's background colour.
		/// </summary>
		public void Reset()
		{
			m_Text.text = string.Empty;
			m_Callback = null;
			if (m_Background != null && m_DefaultBackgroundColour.HasValue)
			{
				m_Background.color = m_DefaultBackgroundColour.Value;
			}
		}

		/// <summary>
		/// Hooked to the button's click in the prefab.
		/// </summary>
		public void OnButtonClicked()
		{
			OnButtonClickedEvent?.Invoke(this);
			m_Callback.AttemptInvoke();
		}
	}
}
