using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Chat;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One conversation's page of the room chat: its lines in a scroller of UIChatMsg cells, its
	/// tab, and the background behind the lines. The private page shows only the lines from or to
	/// FilteredUserId.
	/// </summary>
	public class UIChatPanel : MonoBehaviour
	{
		[SerializeField] private GARRAREXEnhancedScroller m_Scroller;
		[SerializeField] private Image m_Background;

		private LifeConversation m_Conversation;
		private UIChatGroupTabsButton m_TabButton;
		private readonly List<ChatData> m_Lines = new List<ChatData>();
		private bool m_TabButtonHighlighted;

		public LifeConversation Conversation => m_Conversation;
		public UIChatGroupTabsButton TabButton => m_TabButton;

		/// <summary>
		/// Set while the page is the open one: its tab shows as selected, and lines that arrive
		/// while it is not open count as unread on the tab.
		/// </summary>
		public bool TabButtonHighlighted
		{
			get { return m_TabButtonHighlighted; }
			set
			{
				m_TabButtonHighlighted = value;
				m_TabButton.selectedGroup = value;
				if (value)
				{
					m_TabButton.unreadCount = 0;
				}
			}
		}

		/// <summary>
		/// The user whose private lines the page shows; the other pages ignore it.
		/// </summary>
		public string FilteredUserId { get; set; }

		public void Init(LifeConversation conversation, UIChatGroupTabsButton tabButton, Sprite background)
		{
			m_Conversation = conversation;
			m_TabButton = tabButton;
			m_TabButton.conversation = conversation;
			m_Background.sprite = background;
			m_Scroller.CellHandling = OnCellHandling;
			m_Conversation.OnMessageAdded += OnMessageAdded;
			m_Conversation.OnConversationChanged += RefreshAll;
			RefreshAll();
		}

		private void OnDestroy()
		{
			if (m_Conversation != null)
			{
				m_Conversation.OnMessageAdded -= OnMessageAdded;
				m_Conversation.OnConversationChanged -= RefreshAll;
			}
		}

		private bool Shows(ChatData data)
		{
			if (data.DeleteEntry)
			{
				return false;
			}
			if (m_Conversation.GroupType != LifeChatSystem.eConversation.PRIVATE || string.IsNullOrEmpty(FilteredUserId))
			{
				return true;
			}
			return data.UserID == FilteredUserId || data.RecipientId == FilteredUserId;
		}

		private void OnMessageAdded(ChatData data)
		{
			if (!m_TabButtonHighlighted && data.ChatType != eChatType.System)
			{
				m_TabButton.unreadCount++;
			}
			RefreshAll();
		}

		/// <summary>
		/// Rebuilds the shown lines from the conversation's log and scrolls to the newest.
		/// </summary>
		public void RefreshAll()
		{
			m_Lines.Clear();
			var logs = m_Conversation.GetChatLogs();
			for (int i = 0; i < logs.Count; i++)
			{
				if (Shows(logs[i]))
				{
					m_Lines.Add(logs[i]);
				}
			}
			var cells = new List<iEnhancedScrollerCellInformation>(m_Lines.Count);
			for (int i = 0; i < m_Lines.Count; i++)
			{
				m_Lines[i].CellData ??= new UIChatMsg.ChatCellData(m_Lines[i]);
				cells.Add(m_Lines[i].CellData);
			}
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(cells);
			m_Scroller.Reload(m_Lines.Count);
			if (m_Lines.Count > 0)
			{
				m_Scroller.JumpToData(m_Lines.Count - 1);
			}
		}

		/// <summary>
		/// Redraws the cells on screen (after a translation or a name change) without moving.
		/// </summary>
		public void RefreshElements()
		{
			m_Scroller.ReloadKeepPosition(m_Lines.Count);
		}

		/// <summary>
		/// The background shows only behind lines.
		/// </summary>
		public void ScaleBackground()
		{
			m_Background.enabled = m_Lines.Count > 0;
		}

		/// <summary>
		/// Empties the page; with clearConversation the conversation's log goes too.
		/// </summary>
		public void ClearMessages(bool clearConversation)
		{
			if (clearConversation && m_Conversation != null)
			{
				m_Conversation.OnConversationChanged -= RefreshAll;
				m_Conversation.ClearMessages();
				m_Conversation.OnConversationChanged += RefreshAll;
			}
			m_Lines.Clear();
			m_Scroller.Reload(0);
		}

		/// <summary>
		/// Puts the room's users' current names on their lines. On the first list after entering a
		/// room the page also opens at the newest line.
		/// </summary>
		public void UpdateUsers(List<ChatUser> users, bool firstTime)
		{
			bool changed = false;
			for (int i = 0; i < users.Count; i++)
			{
				changed |= m_Conversation.UpdateUserName(users[i].userID, users[i].userName, users[i].processedUserName);
			}
			if (changed || firstTime)
			{
				RefreshAll();
			}
		}

		private void OnCellHandling(EnhancedScrollerCellView cell, int index)
		{
			((UIChatMsg)cell).Initialise(m_Lines[index]);
		}
	}
}
