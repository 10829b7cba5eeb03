/*
 * A tab-style button that shows a highlight and a colour when selected, and can show a
 * notification badge with text.
 */
using UnityEngine;
using GARRAREX.UI.Components;
using Cysharp.Text;

namespace GARRAREX.UI
{
	public class FriendSelectionButton : MonoBehaviour
	{
		[Header("UI Button")]
		[SerializeField]
		GameObject m_Highlight;
		[SerializeField]
		protected GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField]
		protected GARRAREXButton m_Button;
		[Header("UI Notification")]
		[SerializeField]
		GameObject m_Notification;
		[SerializeField]
		GARRAREXTextMeshProUGUI m_TxtNotification;
		[Header("Selection Colours")]
		[SerializeField]
		Color m_Selected = Color.white;
		[SerializeField]
		Color m_Unselected = Color.white;

		public void ToggleHighlight(bool state)
		{
			m_Highlight.SetActive(state);
			m_TxtTitle.color = state ? m_Selected : m_Unselected;
			// A highlighted button cannot be pressed again.
			m_Button.interactable = !state;
		}

		public void SetNotification(bool state, string text = "")
		{
			// The badge is optional. When it is present, its text is set even when hiding it, and
			// the default empty text clears it.
			if (m_Notification != null)
			{
				m_Notification.SetActive(state);
				m_TxtNotification.text = text;
			}
		}

	}
}
