using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The conversation side of the messaging screen: the message input with its send button, and
	/// the message shown when the thread list or the open thread has nothing to show.
	/// </summary>
	public class ChatConversation : MonoBehaviour
	{
		public enum eEmptyMessageType
		{
			Welcome,		// No threads yet: the welcome text
			HasThreads,		// Threads exist but none is open
			EmptyList,		// The open thread has no messages
			LoadingList,	// The open thread's messages are loading
		}

		[SerializeField] private GARRAREXInputField m_InputField;
		[SerializeField] private GARRAREXButton m_BtnSend;
		[SerializeField] private GameObject m_WelcomeMessage;
		[SerializeField] private GameObject m_HasThreadsMessage;
		[SerializeField] private GameObject m_EmptyListMessage;
		[SerializeField] private GameObject m_LoadingListMessage;

		private Panel_Conversation m_Panel;

		public Action<string> OnSendMessageAction;
		public Panel_Conversation Panel => m_Panel;

		public void Initialise(Panel_Conversation panel)
		{
			m_Panel = panel;
			m_InputField.text = string.Empty;
		}

		/// <summary>
		/// Shows the one message of the given type and hides the others.
		/// </summary>
		public void SetEmptyListMessage(eEmptyMessageType type)
		{
			m_WelcomeMessage.SetActive(type == eEmptyMessageType.Welcome);
			m_HasThreadsMessage.SetActive(type == eEmptyMessageType.HasThreads);
			m_EmptyListMessage.SetActive(type == eEmptyMessageType.EmptyList);
			m_LoadingListMessage.SetActive(type == eEmptyMessageType.LoadingList);
		}

		/// <summary>
		/// Sends the typed text unless it is only white space, then clears the input.
		/// </summary>
		public void OnBtnSendPressed()
		{
			string message = m_InputField.text;
			if (string.IsNullOrWhiteSpace(message))
			{
				return;
			}
			m_InputField.text = string.Empty;
			OnSendMessageAction.AttemptInvoke(message);
		}

		public void Close()
		{
			m_InputField.text = string.Empty;
			OnSendMessageAction = null;
			m_Panel = null;
		}
	}
}
