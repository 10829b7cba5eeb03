using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX
{
	/// <summary>
	/// The notice shown about streamed music (its data use on a phone connection, or that streaming
	/// is off): a text, an optional close button, and it hides itself after a few seconds when asked.
	/// </summary>
	public class StreamingMusicPopup : MonoBehaviour
	{
		private const float k_AutoHideSeconds = 5.0f;

		[SerializeField] private Text m_Text;
		[SerializeField] private Button m_CloseButton;

		private float m_HideAt = -1.0f;

		public void EnableView(string text, bool showCloseButton, bool autoHide)
		{
			if (m_Text != null)
			{
				m_Text.text = text;
			}
			if (m_CloseButton != null)
			{
				m_CloseButton.gameObject.SetActive(showCloseButton);
			}
			m_HideAt = autoHide ? Time.unscaledTime + k_AutoHideSeconds : -1.0f;
			gameObject.SetActive(true);
		}

		public void DisableView()
		{
			m_HideAt = -1.0f;
			gameObject.SetActive(false);
		}

		private void Awake()
		{
			if (m_CloseButton != null)
			{
				m_CloseButton.onClick.AddListener(DisableView);
			}
		}

		private void Update()
		{
			if (m_HideAt >= 0.0f && Time.unscaledTime >= m_HideAt)
			{
				DisableView();
			}
		}
	}
}
