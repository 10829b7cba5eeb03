/*
 * Extends chat cell message data with a fixed tracking id and a settable timed-out flag, both set
 * at construction alongside the base fields.
 */
namespace GARRAREX.LibChat
{
	public class TemporaryChatCellMessageData : ChatCellMessageData
	{
		public string TrackingId { get; }
		public bool TimedOut { get; set; }

		public TemporaryChatCellMessageData(ChatThread thread, long tsn, float size, ChatMessage message, ChatMember member,
			float conversationWidth, string trackingId, bool timedOut) : base(thread, tsn, size, message, member,
			conversationWidth)
		{
			TrackingId = trackingId;
			TimedOut = timedOut;
		}
	}
}
