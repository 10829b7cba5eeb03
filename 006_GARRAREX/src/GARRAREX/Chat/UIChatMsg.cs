using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Chat
{
	/// <summary>
	/// Scroller cell of the room chat showing one line: the sender's name (left out for system
	/// lines and when the line hides it) and the message in the line's colour; a line carrying a
	/// voice memo has the memo's row (play/stop and its length) below it.
	/// </summary>
	public class UIChatMsg : EnhancedScrollerCellView
	{
		/// <summary>
		/// The scroller's entry for one line.
		/// </summary>
		public class ChatCellData : iSingleCellInformation
		{
			public const string Identifier = "UIChatMsg";
			/// <summary>
			/// Height of a line's cell (a memo's row adds its own).
			/// </summary>
			public const float Height = 40f;

			public ChatCellData(ChatData data)
			{
				Data = data;
			}

			public ChatData Data { get; }
			public string CellIdentifier => Identifier;
			public float CellSize => Height + Valmetix.VoiceMemo.RowSpace(Data);
		}

		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage;

		private ChatData m_Data;

		public ChatData Data => m_Data;

		public void Initialise(ChatData data)
		{
			m_Data = data;
			data.Displayed = true;
			bool showName = data.DisplayName && data.ChatType != eChatType.System;
			m_TxtName.gameObject.SetActive(showName);
			m_TxtName.text = showName ? (data.ProcessedUserName ?? data.UserName) : string.Empty;
			m_TxtMessage.text = data.Message;
			if (data.Colour.HasValue)
			{
				m_TxtMessage.color = data.Colour.Value;
			}
			Valmetix.VoiceMemo.ApplyRow(transform, m_TxtMessage, m_TxtName, data);
		}
	}
}
