using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The private tab's list of users to talk to, kept for the private conversation. A change of
	/// the room's users marks it dirty; it rebuilds when next shown.
	/// </summary>
	public class UIChatPrivateList : MonoBehaviour
	{
		private LifeConversation m_Conversation;
		private bool m_Dirty;

		public LifeConversation Conversation => m_Conversation;
		public bool IsDirty => m_Dirty;

		public void SetConversation(ref LifeConversation conversation)
		{
			m_Conversation = conversation;
			m_Dirty = true;
		}

		public void SetDirty()
		{
			m_Dirty = true;
		}
	}
}
