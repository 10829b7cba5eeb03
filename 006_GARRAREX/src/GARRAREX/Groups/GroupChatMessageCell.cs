using System;
using ChatClient;
using GARRAREX.Groups.Chat;
using GARRAREX.UI;
using UnityEngine;

namespace GARRAREX.Groups
{
	/// <summary>
	/// A message row of the group chat: the channel's event (or a sent message not confirmed yet),
	/// who wrote it, its bubble colour, whether it shows its time, and its measured height.
	/// </summary>
	public class GroupChatMessageCell : iSingleCellInformation
	{
		private const string CellId = "GroupChatMessage";
		private const float MinimumHeight = 60f;

		public string CellIdentifier { get; set; } = CellId;
		public float CellSize { get; set; } = MinimumHeight;

		public IEvent Event { get; }
		public long UserId { get; }
		public bool IsPlayer { get; }
		public bool ShowTime { get; set; }
		public bool ShowEllipsis { get; set; }
		public Color BubbleColor { get; set; } = Color.white;
		/// <summary>Called with the row's view when it is pressed; null: the row takes no press.</summary>
		public Action<GroupChatMessage> ButtonAction { get; set; }

		/// <summary>The text shown (empty for a deleted message).</summary>
		public string Message { get; private set; }
		public bool IsDeleted { get; private set; }
		/// <summary>True for a message the player sent that the channel has not confirmed yet.</summary>
		public bool IsPending => Event is SentMessageTracker;

		public GroupChatMessageCell(IEvent messageEvent)
		{
			Event = messageEvent;
			long.TryParse(messageEvent.Root.UserID, out long userId);
			UserId = userId;
			IsPlayer = userId == Services.User.UserID;
			ReadMessage();
		}

		public string GetID()
		{
			return Event.Root.ID;
		}

		public DateTime GetTimeStamp()
		{
			return Event.Root.Timestamp;
		}

		/// <summary>Reads the event again; true when what the row shows changed (the message was deleted).</summary>
		public bool RefreshMessage()
		{
			string before = Message;
			bool deletedBefore = IsDeleted;
			ReadMessage();
			return before != Message || deletedBefore != IsDeleted;
		}

		/// <summary>The row's height as the measuring view lays out its text.</summary>
		public void CalculateCellSize(GroupChatMessage dummyMessage)
		{
			CellSize = dummyMessage != null ? Mathf.Max(MinimumHeight, dummyMessage.MeasureHeight(this)) : MinimumHeight;
		}

		private void ReadMessage()
		{
			switch (Event)
			{
				case MessageEvent messageEvent:
					IsDeleted = messageEvent.Deleted;
					Message = IsDeleted ? string.Empty : messageEvent.Message;
					break;
				case SentMessageTracker tracker:
					IsDeleted = false;
					Message = tracker.Message;
					break;
				default:
					IsDeleted = false;
					Message = string.Empty;
					break;
			}
		}
	}
}
