using Norravik.Smartfox;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What a net actor opens Panel_SalonTeleport with (Panel.SetStaticData): the player card, the
	/// texts, the refs told on decline and accept, and the countdown's server time and start-time
	/// variable.
	/// </summary>
	public class PanelSalonTeleportData
	{
		public readonly string UserID;
		public readonly string PlayerCardUsername;
		public readonly string PlayerCardCareerTitle;
		public readonly string TitleText;
		public readonly string InfoText;
		public readonly string DeclineText;
		public readonly string AcceptText;
		public readonly string DeclineRef;
		public readonly string AcceptRef;
		/// <summary>The server's time when the action was sent; -1 when it sent none.</summary>
		public readonly long ServerTimeNow;
		public readonly ServerVariable StartTimeVariable;
		public readonly int ActionID;

		public PanelSalonTeleportData(string userID, string playerCardUsername, string playerCardCareerTitle, string titleText,
			string infoText, string declineText, string acceptText, string declineRef, string acceptRef, long serverTimeNow,
			ServerVariable startTimeVariable, int actionID)
		{
			UserID = userID;
			PlayerCardUsername = playerCardUsername;
			PlayerCardCareerTitle = playerCardCareerTitle;
			TitleText = titleText;
			InfoText = infoText;
			DeclineText = declineText;
			AcceptText = acceptText;
			DeclineRef = declineRef;
			AcceptRef = acceptRef;
			ServerTimeNow = serverTimeNow;
			StartTimeVariable = startTimeVariable;
			ActionID = actionID;
		}
	}
}
