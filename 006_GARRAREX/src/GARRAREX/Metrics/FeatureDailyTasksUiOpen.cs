using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FeatureDailyTasksUiOpen : MetricEventContainer
	{
		
		// Optional fields

		// fluent setters
		private void SetSource ( State_DailyTask.eSource value ) { parameters["source"] = value.ToString(); }

		/// <summary>
		/// The source is sent as its enum member name, so renaming a State_DailyTask.eSource member
		/// changes the reported value.
		/// </summary>
		public FeatureDailyTasksUiOpen ( State_DailyTask.eSource source ) : base("feature_daily_tasks_ui_open")
		{
			SetSource(source);
		}
	}
}
