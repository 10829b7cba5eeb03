using Norravik.Smartfox;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What a net actor opens Panel_WorkRota with (Panel.SetStaticData): the title and column texts,
	/// the ref told when the player finishes, and the server time and variables the lists and the
	/// countdown read.
	/// </summary>
	public class PanelWorkRotaData
	{
		public readonly string TitleText;
		public readonly string UsernameText;
		public readonly string RoleText;
		public readonly string StatusText;
		public readonly string WaitingListText;
		public readonly string FinishRef;
		/// <summary>The server's time when the action was sent; -1 when it sent none.</summary>
		public readonly long ServerTimeNow;
		public readonly ServerVariable StartTimeVariable;
		public readonly ServerVariable ActiveListVariable;
		public readonly ServerVariable WaitingListVariable;
		public readonly int ActionID;

		public PanelWorkRotaData(string titleText, string usernameText, string roleText, string statusText, string waitingListText,
			string finishRef, long serverTimeNow, ServerVariable startTimeVariable, ServerVariable activeListVariable,
			ServerVariable waitingListVariable, int actionID)
		{
			TitleText = titleText;
			UsernameText = usernameText;
			RoleText = roleText;
			StatusText = statusText;
			WaitingListText = waitingListText;
			FinishRef = finishRef;
			ServerTimeNow = serverTimeNow;
			StartTimeVariable = startTimeVariable;
			ActiveListVariable = activeListVariable;
			WaitingListVariable = waitingListVariable;
			ActionID = actionID;
		}
	}
}
