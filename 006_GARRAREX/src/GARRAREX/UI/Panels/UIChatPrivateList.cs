using System.Collections.Generic;
using GARRAREX.Chat;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The private tab's list of users to talk to, kept for the private conversation: one row (a
	/// copy of the row template, named by the user) for each user the conversation has whispers
	/// from or to, newest first; a row opens that user's whispers (Panel_Chat.SetSelectedUser).
	/// A change of the room's users or a new line marks it dirty; it rebuilds when next shown.
	/// </summary>
	public class UIChatPrivateList : MonoBehaviour
	{
		[SerializeField] private GARRAREXButton m_RowTemplate;

		private readonly List<GARRAREXButton> m_Rows = new List<GARRAREXButton>();
		private LifeConversation m_Conversation;
		private bool m_Dirty;
		private int m_Shown = -1;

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

		private void Update()
		{
			var logs = m_Conversation?.GetChatLogs();
			if (logs == null || (!m_Dirty && m_Shown == logs.Count))
			{
				return;
			}
			m_Dirty = false;
			m_Shown = logs.Count;

			for (int i = 0; i < m_Rows.Count; i++)
			{
				Destroy(m_Rows[i].gameObject);
			}
			m_Rows.Clear();
			m_RowTemplate.gameObject.SetActive(false);

			var listed = new HashSet<string>();
			for (int i = logs.Count - 1; i >= 0; i--)
			{
				ChatData data = logs[i];
				if (data.ChatType != eChatType.Private || data.DeleteEntry)
				{
					continue;
				}
				bool mine = data.UserID == Services.User.SouqaID;
				string userID = mine ? data.RecipientId : data.UserID;
				if (string.IsNullOrEmpty(userID) || !listed.Add(userID))
				{
					continue;
				}
				// A whisper of his own names its recipient by the room's user data.
				string userName = data.UserName;
				if (mine)
				{
					LifeUserData user = Services.LifeClient.GetUserData(userID);
					userName = user != null ? user.DisplayName : userID;
				}

				GARRAREXButton row = Instantiate(m_RowTemplate, m_RowTemplate.transform.parent);
				row.gameObject.SetActive(true);
				row.name = userName;
				GARRAREXTextMeshProUGUI label = row.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
				if (label != null)
				{
					label.text = userName;
				}
				row.onClick.AddListener(() => Services.LifeClient.ChatSystem.UI.SetSelectedUser(userID));
				m_Rows.Add(row);
			}
		}
	}
}
