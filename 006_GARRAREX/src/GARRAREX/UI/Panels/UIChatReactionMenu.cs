using GARRAREX.Chat;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The menu of reactions opened on one chat line; Data is the line it reacts to.
	/// </summary>
	public class UIChatReactionMenu : MonoBehaviour
	{
		private UIChatMsg m_ChatMsg;

		public ChatData Data => m_ChatMsg != null ? m_ChatMsg.Data : null;

		public void Initialise(UIChatMsg chatMsg)
		{
			m_ChatMsg = chatMsg;
			gameObject.SetActive(true);
		}
	}
}
