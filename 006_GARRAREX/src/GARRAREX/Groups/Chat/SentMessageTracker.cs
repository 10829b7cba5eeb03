using System;
using ChatClient;

namespace GARRAREX.Groups.Chat
{
	/// <summary>
	/// A message the player sent that the channel has not handed back as an event yet: shown in the
	/// conversation at once, dropped when its event arrives (same message id) or the send fails.
	/// </summary>
	public class SentMessageTracker : IEvent
	{
		public EventRoot Root { get; }

		public string Message { get; }

		/// <summary>True once the channel refused the message.</summary>
		public bool Failed { get; set; }

		public SentMessageTracker(string messageId, string message)
		{
			Message = message;
			Root = new EventRoot(messageId, null, messageId, Services.User.UserID.ToString(), DateTime.UtcNow);
		}
	}
}
