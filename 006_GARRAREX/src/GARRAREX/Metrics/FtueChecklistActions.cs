using System;

using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FtueChecklistActions : CoreClient
	{
		/// <summary>
		/// These are the values meant for the action parameter. The constructor does not compare
		/// against them.
		/// </summary>
		public const string ActionView = "view";
		public const string ActionViewAuto = "view_auto";
		public const string ActionStart = "start";
		public const string ActionComplete = "complete";

		// set methods
		private void SetTaskName ( string value ) { parameters["task_name"] = value; }
		private void SetPosition ( long value ) { parameters["position"] = value; }
		private void SetAction ( string value ) { parameters["action"] = value; }
		/// <summary>
		/// Stored under the key already_completed, not completed.
		/// </summary>
		private void SetCompleted ( bool value ) { parameters["already_completed"] = value; }
		private void SetSessionNumber ( long value ) { parameters["session_number"] = value; }

		public FtueChecklistActions ( string taskName, long position, string Action, bool completed) : base("ftue_checklist_actions")
		{
			SetTaskName ( taskName );
			SetPosition ( position );
			SetAction ( Action );
			SetCompleted ( completed );
			// Read at construction, so this is the session count current when the event is built.
			SetSessionNumber ( Services.UserStats.SessionCount );
		}

	}
}
