using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The header of a thread's settings screen: the thread's name, kept up to date while the
	/// thread is renamed.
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
			m_TxtName.text = m_Thread.Name;
		}

		private void OnUpdateAction(ChatThread.eUpdateType updateType)
		{
			if (updateType == ChatThread.eUpdateType.GroupName)
			{
				m_TxtName.text = m_Thread.Name;
			}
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
