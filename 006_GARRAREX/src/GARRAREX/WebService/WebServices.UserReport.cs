using System.Collections.Generic;
using GARRAREX.UserReporting;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		const string UserReportRoute = "report/1/report/1/";

		/// <summary>
		/// Before a report is made: how many reports the player has sent ("report_quantity") and the
		/// reports still open about this player, keyed by behaviour ("open_issues").
		/// </summary>
		public static IWebRequest SubmitReportCheck(DataReport data)
		{
			return Submit(UserReportRoute + "check", new Dictionary<string, object>
			{
				{ "reported_user_id", data.UserId },
				{ "type", data.ReportType.ToString() },
			});
		}

		/// <summary>Sends the finished report: what and where, the behaviour, the answers and their score.</summary>
		public static IWebRequest SubmitUserReport(State_UserReporting.ReportStateData stateData)
		{
			DataReport data = stateData.Data;
			(Dictionary<string, object> answers, int score) = stateData.GenerateAnswerScore();
			string behaviour = stateData.HasOverrideBehaviour ? stateData.GetReportBehaviour() : data.GenerateBehaviour(stateData.ReportData?.Behaviour);
			return Submit(UserReportRoute + "submit", new Dictionary<string, object>
			{
				{ "reported_user_id", data.UserId },
				{ "location", data.ReportLocation.ToString() },
				{ "type", stateData.GetReportType().ToString() },
				{ "behaviour", behaviour },
				{ "level", stateData.ReportLevel.ToString() },
				{ "answers", answers },
				{ "score", score },
				{ "blocked", stateData.BlockedUser },
				{ "selected", data.SelectedData },
				{ "extra", data.ExtraData ?? new Dictionary<string, object>() },
			});
		}
	}
}
