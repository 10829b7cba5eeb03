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

		private bool m_SelectedGroup;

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

		public void EnableButton(bool enable)
		{
			if (m_Button != null)
			{
				m_Button.interactable = enable;
			}
		}
	}
}
