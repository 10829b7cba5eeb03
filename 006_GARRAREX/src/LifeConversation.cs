using System;
using System.Collections.Generic;
using GARRAREX.Chat;

/// <summary>
/// One conversation of the room chat (public, private or group): its log of lines, in arrival
/// order. System lines name their kind ("join", "leave") in the user name slot. Each added line
/// goes on to the chat bubbles through m_ForwardToChatBubble and to the panel through OnMessageAdded.
/// </summary>
public class LifeConversation
{
	private readonly List<ChatData> m_ChatLogs = new List<ChatData>();
	private string m_GroupID;
	private string m_GroupName;

	public Action<ChatData> m_ForwardToChatBubble;
	public Action<ChatData> OnMessageAdded;
	public Action OnConversationChanged;

	public LifeConversation(LifeChatSystem.eConversation groupType)
	{
		GroupType = groupType;
		m_GroupID = groupType.ToString();
		m_GroupName = m_GroupID;
	}

	public LifeChatSystem.eConversation GroupType { get; }
	public string GroupID => m_GroupID;
	public string GroupName => m_GroupName;

	/// <summary>
	/// While set, new lines are dropped.
	/// </summary>
	public bool DisableMessages { get; set; }

	public List<ChatData> GetChatLogs()
	{
		return m_ChatLogs;
	}

	public void AddMessage(ChatData data)
	{
		if (data == null || DisableMessages)
		{
			return;
		}
		m_ChatLogs.Add(data);
		m_ForwardToChatBubble?.Invoke(data);
		OnMessageAdded?.Invoke(data);
	}

	/// <summary>
	/// The lines from or to the user, system lines about them included.
	/// </summary>
	public int MessageCount(ChatUser user)
	{
		int count = 0;
		for (int i = 0; i < m_ChatLogs.Count; i++)
		{
			if (m_ChatLogs[i].UserID == user.userID || m_ChatLogs[i].RecipientId == user.userID)
			{
				count++;
			}
		}
		return count;
	}

	public bool HasInfoEntry(string userID, string info)
	{
		return m_ChatLogs.Exists(x => x.ChatType == eChatType.System && x.UserID == userID && x.UserName == info);
	}

	/// <summary>
	/// Removes the user's system lines of that kind (a stale "leave" when they come back).
	/// </summary>
	public void DeleteInfo(string userID, string info)
	{
		if (m_ChatLogs.RemoveAll(x => x.ChatType == eChatType.System && x.UserID == userID && x.UserName == info) > 0)
		{
			OnConversationChanged?.Invoke();
		}
	}

	/// <summary>
	/// Renames the conversation and gives it a new id.
	/// </summary>
	public void UpdateConversation(string groupName, string groupID)
	{
		m_GroupName = groupName;
		m_GroupID = groupID;
		OnConversationChanged?.Invoke();
	}

	/// <summary>
	/// Puts the user's new name on their lines; true when any line changed.
	/// </summary>
	public bool UpdateUserName(string userID, string userName, string processedUserName)
	{
		bool changed = false;
		for (int i = 0; i < m_ChatLogs.Count; i++)
		{
			var data = m_ChatLogs[i];
			if (data.UserID == userID && data.ChatType != eChatType.System)
			{
				data.UpdateName(userName, processedUserName);
				changed = true;
			}
		}
		return changed;
	}

	public void ClearMessages()
	{
		m_ChatLogs.Clear();
		OnConversationChanged?.Invoke();
	}
}
