using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A tab button of the mail screen (messages, gifts, invites): highlighted while its tab shows,
/// with an optional notification count.
/// </summary>
public class SelectionButton : MonoBehaviour
{
	[SerializeField] private GameObject m_Highlight;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREXButton m_Button;
	[SerializeField] private GameObject m_Notification;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtNotification;
	[SerializeField] private Color m_Selected = Color.white;
	[SerializeField] private Color m_Unselected = Color.white;

	/// <summary>The highlighted (current) tab cannot be pressed again.</summary>
	public void SetHighlight(bool state)
	{
		if (m_Highlight != null)
		{
			m_Highlight.SetActive(state);
		}
		if (m_TxtTitle != null)
		{
			m_TxtTitle.color = state ? m_Selected : m_Unselected;
		}
		if (m_Button != null)
		{
			m_Button.interactable = !state;
		}
	}

	public void SetNotification(bool state, string text = "")
	{
		if (m_Notification != null)
		{
			m_Notification.SetActive(state);
		}
		if (m_TxtNotification != null)
		{
			m_TxtNotification.text = text;
		}
	}
}
