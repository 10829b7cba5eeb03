using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Contests
{
	/// <summary>
	/// A scene a contest dresses and photographs in: the front-end scene loaded as its dressing
	/// room ("dressing_room").
	/// </summary>
	public class ContestBackdrop
	{
		public string DressingRoom;

		public ContestBackdrop(Dictionary<string, object> data)
		{
			data.GetValidEntry("dressing_room", out DressingRoom);
		}
	}
}
