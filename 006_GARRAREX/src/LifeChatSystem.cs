using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Chat;
using UnityEngine;

/// <summary>
/// The room's chat as LifeClient sees it: what the player submits (PublicMessageSubmit and
/// PrivateMessageSubmit, which SmartFoxConnection hooks to LifeClient's senders), what arrives
/// from the room (unpacked into ChatData and handed on through MessageAdded), who the private
/// conversation is with, and whom the player muted.
/// </summary>
public class LifeChatSystem
{
	public enum eConversation
	{
		INVALID = -1,
		PUBLIC,
		PRIVATE,
		GROUP,
	}

	/// <summary>The player sends a line to the room.</summary>
	public event Action<string> PublicMessageSubmit;

	/// <summary>The player sends a line to one user (message, the user's id: their name in the room's SmartFox zone).</summary>
	public event Action<string, string> PrivateMessageSubmit;

	/// <summary>A line to show: from the room, privately, or from the system.</summary>
	public event Action<ChatData> MessageAdded;

	private readonly HashSet<string> m_MutedUsers = new HashSet<string>();
	private readonly List<ChatData> m_Conversation = new List<ChatData>();
	private readonly Dictionary<eConversation, LifeConversation> m_LifeConversations = new Dictionary<eConversation, LifeConversation>();
	private ChatUser m_PrivateUser;

	/// <summary>The room's chat seating is set up (true until a scene says otherwise).</summary>
	public bool SeatingNodeCompleted { get; set; } = true;

	public bool ChatAnimationAllowed { get; set; } = true;

	/// <summary>The chat panel has not yet shown the room's users.</summary>
	public bool IsFirstTime { get; set; } = true;

	public string PrivateUserID { get; private set; }

	/// <summary>The user of the private conversation; null when there is none.</summary>
	public ChatUser PrivateUser => m_PrivateUser;

	/// <summary>The chat panel when it is open; null otherwise.</summary>
	public GARRAREX.UI.Panels.Panel_Chat UI => Services.UIManager != null ? Services.UIManager.Get<GARRAREX.UI.Panels.Panel_Chat>() : null;

	public bool HasUI => UI != null;

	/// <summary>Whether the user is in the room, so a private chat with them can go on.</summary>
	public bool HasChatUser(string lUserID) => lUserID != null && Services.LifeClient.GetUserData(lUserID) != null;

	public Color ChatColour { get; private set; } = Color.white;

	/// <summary>The lines since the room was entered.</summary>
	public IReadOnlyList<ChatData> Conversation => m_Conversation;

	/// <summary>The conversations go with the chat panel (UIManager.DestroyAll), so a new panel builds its tabs afresh.</summary>
	public LifeChatSystem()
	{
		GARRAREX.UI.Framework.UIManager.destroyAllEvent += m_LifeConversations.Clear;
	}

	public void SubmitPublicMessage(string lMessage)
	{
		if (!string.IsNullOrEmpty(lMessage))
			PublicMessageSubmit?.Invoke(lMessage);
	}

	public void SubmitPrivateMessage(string lMessage, string lUserName)
	{
		if (!string.IsNullOrEmpty(lMessage) && !string.IsNullOrEmpty(lUserName))
			PrivateMessageSubmit?.Invoke(lMessage, lUserName);
	}

	/// <summary>Sends the line to the conversation the player is in: the private one when there is a partner, else the room.</summary>
	public void SubmitMessage(string lMessage)
	{
		if (m_PrivateUser != null)
			SubmitPrivateMessage(lMessage, m_PrivateUser.userID);
		else
			SubmitPublicMessage(lMessage);
	}

	/// <summary>False while a lock keeps the chat closed (ControlLockManager's chat lock).</summary>
	public bool UIActive { get; private set; } = true;

	/// <summary>Closes the chat and keeps it closed until ActivateUI.</summary>
	public void DeactivateUI()
	{
		UIActive = false;
		if (UI != null)
			UI.gameObject.SetActive(false);
	}

	public void ActivateUI()
	{
		UIActive = true;
		if (UI != null)
			UI.gameObject.SetActive(true);
	}

	public void SetPrivateUser(string lUserID)
	{
		PrivateUserID = lUserID;
		if (lUserID == null)
		{
			m_PrivateUser = null;
			return;
		}
		if (m_PrivateUser == null || m_PrivateUser.userID != lUserID)
		{
			LifeUserData data = Services.LifeClient.GetUserData(lUserID);
			m_PrivateUser = new ChatUser(lUserID, data != null ? data.DisplayName : lUserID);
		}
	}

	public void ResetPrivateUser()
	{
		PrivateUserID = null;
		m_PrivateUser = null;
	}

	/// <summary>The conversation of that kind (made the first time it is asked for); its lines are the ones added since.</summary>
	public LifeConversation GetLifeConversation(eConversation lType)
	{
		if (!m_LifeConversations.TryGetValue(lType, out LifeConversation conversation))
		{
			conversation = new LifeConversation(lType);
			m_LifeConversations[lType] = conversation;
		}
		return conversation;
	}

	/// <summary>
	/// The chat panel, once the room's panels are up: its conversations are built and the room's one opens, showing the
	/// lines so far. The room's lines also go to the bubbles over the speakers' heads.
	/// </summary>
	public void SetupUI()
	{
		Services.UIManager?.Get<GARRAREX.UI.Panels.Panel_ChatBubble>()?.AddConversation(GetLifeConversation(eConversation.PUBLIC));
		if (UI == null)
			return;
		UI.SetupConversation();
		UI.ResetChat();
	}

	public void SetChatColour(Color lColour)
	{
		ChatColour = lColour;
		LifeSettings.ChatColour = lColour;
	}

	public bool IsUserMuted(string lUserID) => lUserID != null && m_MutedUsers.Contains(lUserID);

	public void SetUserMuted(string lUserID, bool lMuted)
	{
		if (lMuted)
			m_MutedUsers.Add(lUserID);
		else
			m_MutedUsers.Remove(lUserID);
	}

	/// <summary>A new room: the lines of the last one go, and the private partner with them.</summary>
	public void ResetConversation()
	{
		m_Conversation.Clear();
		foreach (LifeConversation conversation in m_LifeConversations.Values)
			conversation.ClearMessages();
		PrivateUserID = null;
		m_PrivateUser = null;
		IsFirstTime = true;
	}

	public void OnAddMessage(ChatData lChatData)
	{
		if (lChatData == null)
			return;
		m_Conversation.Add(lChatData);
		eConversation type = lChatData.ChatType == eChatType.Private ? eConversation.PRIVATE : eConversation.PUBLIC;
		GetLifeConversation(type).AddMessage(lChatData);
		if (type == eConversation.PRIVATE && m_PrivateUser != null && lChatData.UserID == m_PrivateUser.userID)
			m_PrivateUser.privateMessage++;
		MessageAdded?.Invoke(lChatData);
	}

	/// <summary>A packed line from the room (see LifeClient.SendChatMsg); muted senders are dropped.</summary>
	public void OnPublicMessage(string lUserID, string lPacked)
	{
		if (IsUserMuted(lUserID))
			return;
		var data = Unpack(lPacked);
		if (data != null)
			OnAddMessage(new ChatData(lUserID, string.Empty, eChatType.Public, data));
	}

	public void OnPrivateMessage(string lUserID, string lPacked)
	{
		if (IsUserMuted(lUserID))
			return;
		var data = Unpack(lPacked);
		// The zone hands the sender their own line back: it is to the private partner.
		string recipient = lUserID == Services.User.SouqaID ? PrivateUserID : Services.User.SouqaID;
		if (data != null)
			OnAddMessage(new ChatData(lUserID, recipient, eChatType.Private, data));
	}

	public void OnAdminMessage(string lMessage)
	{
		if (!string.IsNullOrEmpty(lMessage))
			OnAddMessage(new ChatData(string.Empty, string.Empty, lMessage, Color.yellow, eChatType.System));
	}

	/// <summary>The private conversation ends when its partner leaves the room.</summary>
	public void OnUserLeft(string lUserID)
	{
		if (lUserID != null && lUserID == PrivateUserID)
			ResetPrivateUser();
	}

	private static Dictionary<string, object> Unpack(string lPacked)
	{
		// Read as the game reads JSON (JsonFx): a line's parts ("vm", "reactions", …) are dictionaries.
		try
		{
			return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(LifeCompression.DecodeBase64(lPacked));
		}
		catch (Exception)
		{
			return null;
		}
	}
}
