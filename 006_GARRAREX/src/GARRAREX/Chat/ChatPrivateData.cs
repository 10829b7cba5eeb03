namespace GARRAREX.Chat
{
	/// <summary>
	/// What a private (whispered) chat line adds: whom it went to, when, and whether it should
	/// bring the private conversation to the front.
	/// </summary>
	public class ChatPrivateData
	{
		public string RecipientId { get; private set; } = string.Empty;
		public string RecipientName { get; private set; } = string.Empty;
		public string ProcessedRecipientName { get; private set; }
		/// <summary>True when the line should switch the chat to the private conversation.</summary>
		public bool FocusFlag { get; private set; }
		/// <summary>A bot's line that asks to be translated.</summary>
		public bool AskForTranslation { get; private set; }
		/// <summary>The local time the line arrived, as hours and minutes.</summary>
		public string TimeString { get; private set; } = string.Empty;

		public void SetData(string recipientId, bool askForTranslation)
		{
			RecipientId = recipientId ?? string.Empty;
			AskForTranslation = askForTranslation;
			TimeString = System.DateTime.Now.ToString("HH:mm");
			// A line the player receives brings the private conversation forward; his own does not.
			FocusFlag = RecipientId == Services.User.SouqaID;

			if (!string.IsNullOrEmpty(RecipientId) && Services.Ref.CachedNameStore.Reference != null
				&& Services.CachedNameStore.TryGet(RecipientId, out string nickname, out string processed))
			{
				RecipientName = nickname;
				ProcessedRecipientName = processed;
			}
		}
	}
}
