using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The conversation side of the messaging screen: the message input with its send button, the
	/// open thread's messages (rebuilt from the thread's on-screen data on each delivery), the
	/// options of a pressed message (edit, delete), who is typing, and the message shown when the
	/// thread list or the open thread has nothing to show.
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
		[SerializeField] private GARRAREXEnhancedScroller m_MessageScroller;
		[SerializeField] private ChatCell_Message m_TextTemplate;
		[SerializeField] private GameObject m_MessageOptions;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtIsTyping;

		private Panel_Conversation m_Panel;
		private ChatThread m_Thread;
		private List<ChatBaseCellData> m_Cells = new List<ChatBaseCellData>();
		private ChatCellMessageData m_SelectedMessage;
		private ChatCellMessageData m_EditingMessage;

		public Action<string> OnSendMessageAction;
		public Panel_Conversation Panel => m_Panel;

		public void Initialise(Panel_Conversation panel)
		{
			m_Panel = panel;
			m_InputField.text = string.Empty;
			m_InputField.onValueChanged.RemoveListener(OnInputChanged);
			m_InputField.onValueChanged.AddListener(OnInputChanged);
			m_MessageScroller.CellHandling = OnMessageCellHandling;
			m_MessageOptions.SetActive(false);
			m_TxtIsTyping.text = string.Empty;
		}

		/// <summary>
		/// Shows the thread's messages and follows its deliveries; null empties the list.
		/// </summary>
		public void SetThread(ChatThread thread)
		{
			if (m_Thread != null)
			{
				m_Thread.HandleDelivery -= OnDelivery;
				m_Thread.OnUpdateAction -= OnThreadUpdate;
			}
			m_Thread = thread;
			m_SelectedMessage = null;
			m_EditingMessage = null;
			m_MessageOptions.SetActive(false);
			m_TxtIsTyping.text = string.Empty;
			if (m_Thread != null)
			{
				// The messages are laid out, and their cells measured, across the list's width.
				m_Thread.ChatWidth = m_MessageScroller.EnhancedScrollerComponent.GetComponent<RectTransform>().rect.width;
				m_Thread.HandleDelivery += OnDelivery;
				m_Thread.OnUpdateAction += OnThreadUpdate;
			}
			RefreshMessages();
		}

		private void RefreshMessages()
		{
			m_Cells = new List<ChatBaseCellData>();
			if (m_Thread != null && m_Thread.HasThread)
			{
				m_Thread.UpdateOnScreenData(m_TextTemplate, OnOpenMessageOptions, OnOpenMessageOptions, out List<ChatBaseCellData> cells);
				if (cells != null)
				{
					m_Cells = new List<ChatBaseCellData>(cells);
				}
			}
			var information = new List<iEnhancedScrollerCellInformation>(m_Cells.Count);
			for (int i = 0; i < m_Cells.Count; i++)
			{
				information.Add(m_Cells[i]);
			}
			if (m_Cells.Count > 0)
			{
				m_EmptyListMessage.SetActive(false);
				m_LoadingListMessage.SetActive(false);
			}
			m_MessageScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(information);
			m_MessageScroller.Reload(m_Cells.Count);
			if (m_Cells.Count > 0)
			{
				m_MessageScroller.JumpToData(m_Cells.Count - 1);
			}
		}

		private void OnDelivery(ChatThread.eChatUpdate update)
		{
			if (update == ChatThread.eChatUpdate.Onscreen)
			{
				// Edits and deletes change cells already shown.
				m_Thread.UpdateDirtyTsn(m_TextTemplate, out _);
			}
			RefreshMessages();
		}

		private void OnThreadUpdate(ChatThread.eUpdateType updateType)
		{
			if (updateType == ChatThread.eUpdateType.GroupName)
			{
				m_Panel.OnThreadRenamed(m_Thread);
			}
			if (updateType != ChatThread.eUpdateType.IsTyping)
			{
				return;
			}
			var typing = m_Thread.ChatTyping.TypingDataUserList;
			m_TxtIsTyping.text = typing != null && typing.Count > 0 ? LocalisationKeys.ChatIsTypingDefault.Localise() : string.Empty;
		}

		private void OnMessageCellHandling(EnhancedScrollerCellView cell, int index)
		{
			if (cell is ChatCell_Base chatCell && index < m_Cells.Count)
			{
				chatCell.Initialise(m_Cells[index]);
			}
		}

		private void OnInputChanged(string text)
		{
			if (m_Thread != null && m_Thread.IsLive && !string.IsNullOrEmpty(text))
			{
				m_Thread.SendIsTyping();
			}
		}

		private void OnOpenMessageOptions(ChatCellMessageData data)
		{
			m_SelectedMessage = data;
			m_MessageOptions.SetActive(true);
		}

		/// <summary>
		/// The pressed message's text goes into the input; the next send replaces it.
		/// </summary>
		public void OnBtnEditPressed()
		{
			m_MessageOptions.SetActive(false);
			if (m_SelectedMessage == null)
			{
				return;
			}
			m_EditingMessage = m_SelectedMessage;
			m_EditingMessage.Editing = true;
			m_InputField.text = m_EditingMessage.Message.Message;
		}

		public void OnBtnDeletePressed()
		{
			m_MessageOptions.SetActive(false);
			if (m_SelectedMessage != null)
			{
				m_Thread.DeleteMessage(m_SelectedMessage);
			}
		}

		public void OnBtnOptionsClosePressed()
		{
			m_MessageOptions.SetActive(false);
			m_SelectedMessage = null;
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
			if (m_EditingMessage != null)
			{
				ChatCellMessageData editing = m_EditingMessage;
				m_EditingMessage = null;
				editing.Editing = false;
				m_Thread.EditMessage(editing.Tsn, message);
				return;
			}
			OnSendMessageAction.AttemptInvoke(message);
		}

		public void Close()
		{
			SetThread(null);
			m_InputField.text = string.Empty;
			OnSendMessageAction = null;
			m_Panel = null;
		}
	}
}
