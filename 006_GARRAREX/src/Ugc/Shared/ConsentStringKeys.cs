namespace Ugc.Shared
{
	/// <summary>
	/// The keys of the dictionary a consent screen (State_MarketplaceConsent) is pushed with.
	/// </summary>
	public static class ConsentStringKeys
	{
		public const string ContinueAction = "continueAction";
		public const string ActionCallback = "actionCallback";
		public const string TitleKey = "titleKey";
		public const string AcceptText = "acceptText";
		public const string RejectText = "rejectText";
		public const string TermsText = "termsText";
	}
}
