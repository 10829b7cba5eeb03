using Brivator;
using GARRAREX.UI.Components;
using LibChat.API;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The header of a thread's settings screen: the thread's name (a direct message's is the
	/// friend's, as its cell names it), kept up to date while the thread is renamed.
	/// </summary>
	public class ChatGroupTopBar : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;

		private ChatThread m_Thread;

		public ChatThread Thread => m_Thread;

		public void Initialise(ChatThread thread)
		{
			if (m_Thread != null)
			{
				m_Thread.OnUpdateAction -= OnUpdateAction;
			}
			m_Thread = thread;
			m_Thread.OnUpdateAction += OnUpdateAction;
			SetName();
		}

		private void OnUpdateAction(ChatThread.eUpdateType updateType)
		{
			if (updateType == ChatThread.eUpdateType.GroupName)
			{
				SetName();
			}
		}

		private void SetName()
		{
			long userId = m_Thread.ThreadType == ThreadType.DirectMessage ? m_Thread.DirectMessageUsersId() : -1L;
			if (userId < 0L)
			{
				m_TxtName.text = m_Thread.Name;
				return;
			}
			// A direct message is named by the person in it, as ChatDetails names it.
			Friend friend = FriendsManager.GetPerson(userId.ToString());
			if (friend == null)
			{
				friend = new Friend(userId.ToString(), Friend.eState.none);
				FriendsManager.AddPerson(friend);
			}
			m_TxtName.text = "...";
			friend.GetNickname(() => { if (this != null) m_TxtName.text = friend.Nickname; });
		}

		private void OnDestroy()
		{
			if (m_Thread != null)
			{
				m_Thread.OnUpdateAction -= OnUpdateAction;
			}
		}
	}
}
