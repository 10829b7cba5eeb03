using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Data.Resources;

namespace Brivator
{
	/// <summary>
	/// Shows a spinner while downloads fail: the resource manager raises an issue per resource
	/// and resolves it once the resource arrives, and the spinner stays up while any issue is
	/// open.
	/// </summary>
	public static class FailedConnection
	{
		private const string SpinnerKey = "FailedConnection";

		private static readonly HashSet<string> s_OpenIssues = new HashSet<string>();
		private static bool s_SpinnerShown;

		public static bool HasOpenIssues => s_OpenIssues.Count > 0;

		public static void OnResourceIssueEvent(ResourceIssueEvent issue)
		{
			if (issue == null)
			{
				return;
			}

			string key = issue.Key ?? issue.URL ?? string.Empty;
			if (issue.State == ResourceIssueState.Raised)
			{
				// A missing resource will not come by waiting, so only download errors hold the spinner.
				if (issue.Type == ResourceIssueType.NotFound)
				{
					return;
				}

				s_OpenIssues.Add(key);
			}
			else
			{
				s_OpenIssues.Remove(key);
			}

			UpdateSpinner();
		}

		/// <summary>
		/// Takes the spinner down while another screen (such as the initialisation error) speaks for
		/// the connection; it comes back on the next issue.
		/// </summary>
		public static void HideSpinner()
		{
			if (!s_SpinnerShown)
			{
				return;
			}

			s_SpinnerShown = false;
			if (Services.Ref.UIManager.Exists)
			{
				Services.UIManager.PopSpinner(SpinnerKey);
			}
		}

		/// <summary>
		/// After a scene load the panels are rebuilt: the spinner is shown again if issues are
		/// still open.
		/// </summary>
		public static void Refresh()
		{
			s_SpinnerShown = false;
			UpdateSpinner();
		}

		private static void UpdateSpinner()
		{
			if (!Services.Ref.UIManager.Exists)
			{
				return;
			}

			if (HasOpenIssues && !s_SpinnerShown)
			{
				s_SpinnerShown = true;
				Services.UIManager.PushSpinner(SpinnerKey);
			}
			else if (!HasOpenIssues && s_SpinnerShown)
			{
				HideSpinner();
			}
		}
	}
}
