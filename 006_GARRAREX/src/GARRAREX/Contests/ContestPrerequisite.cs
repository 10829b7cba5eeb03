using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One rule an outfit must meet to enter a contest ("id", "title" and "description" as
	/// localisation keys). Satisfied follows the server's last validation of the outfit.
	/// </summary>
	public class ContestPrerequisite
	{
		public string ID;
		public string Title;
		public string Description;
		public bool Satisfied;

		public ContestPrerequisite(Dictionary<string, object> data)
		{
			data.GetValidEntry("id", out ID);
			data.GetValidEntry("title", out Title);
			data.GetValidEntry("description", out Description);
			data.GetValidEntry("satisfied", out Satisfied);
		}
	}
}
