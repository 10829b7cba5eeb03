using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One rule an outfit must meet to enter a contest ("id", "title" and "description" as
	/// localisation keys), and the item picker that shows what meets it ("item_picker", as
	/// "category|Tops/brand|Name/item|a,b/tag|t1,t2"). Satisfied follows the server's last
	/// validation of the outfit.
	/// </summary>
	public class ContestPrerequisite
	{
		public string ID;
		public string Title;
		public string Description;
		public string ItemPicker;
		public bool Satisfied;

		public ContestPrerequisite(Dictionary<string, object> data)
		{
			data.GetValidEntry("id", out ID);
			data.GetValidEntry("title", out Title);
			data.GetValidEntry("description", out Description);
			data.GetValidEntry("item_picker", out ItemPicker, string.Empty);
			data.GetValidEntry("satisfied", out Satisfied);
		}
	}
}
