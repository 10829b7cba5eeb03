using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsGroupSelected : MetricEventContainer
	{
		// mandatory
		private string ButtonType; // Header button pressed or notification button pressed

		// Optional fields

		// fluent setters
		public FriendsGroupSelected SetButtonType ( string value ) { ButtonType = value; parameters["button_type"] = value; return this;}

		/// <summary>
		/// button_type is a free string set by the constructor. The header and notification values
		/// are not checked here.
		/// </summary>
		public FriendsGroupSelected ( string ButtonType ) : base("friends_group_selected")
		{
			SetButtonType(ButtonType);

		}
	}
}
