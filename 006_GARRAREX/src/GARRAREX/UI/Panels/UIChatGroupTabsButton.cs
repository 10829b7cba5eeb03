using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// A tab of the room chat (public, group, private, members): the conversation it opens, whether
	/// it is the selected tab, and whether it can be pressed.
	/// </summary>
	public class UIChatGroupTabsButton : MonoBehaviour
	{
		[SerializeField] private Button m_Button = null;
		[SerializeField] private GameObject m_Selected = null;
		[SerializeField] private Image m_Icon = null;
		[SerializeField] private GameObject m_UnreadBadge = null;
		[SerializeField] private Text m_TxtUnread = null;

		private bool m_SelectedGroup;
		private int m_UnreadCount;

		/// <summary>The conversation the tab opens; null for the members tab.</summary>
		public LifeConversation conversation { get; set; }

		public bool selectedGroup
		{
			get { return m_SelectedGroup; }
			set
			{
				m_SelectedGroup = value;
				if (m_Selected != null)
				{
					m_Selected.SetActive(value);
				}
			}
		}

		/// <summary>The tab's icon, which the title bar shows for the open tab.</summary>
		public Sprite imageIcon => m_Icon != null ? m_Icon.sprite : null;

		/// <summary>Lines not yet read; the badge shows while there are any.</summary>
		public int unreadCount
		{
			get { return m_UnreadCount; }
			set
			{
				m_UnreadCount = value;
				if (m_UnreadBadge != null)
				{
					m_UnreadBadge.SetActive(value > 0);
				}
				if (m_TxtUnread != null)
				{
					m_TxtUnread.text = value.ToString();
				}
			}
		}

		public void EnableButton(bool enable)
		{
			if (m_Button != null)
			{
				m_Button.interactable = enable;
			}
		}
	}
}
