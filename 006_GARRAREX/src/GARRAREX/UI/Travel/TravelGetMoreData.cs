/*
 * Describes a 144-high "ShowMore" cell that carries a list of spot entries and a flag for whether
 * they are shown.
 */
using System.Collections.Generic;

namespace GARRAREX.UI.Travel
{
	public class TravelGetMoreData : TravelSpotBase
	{
		public List<TravelSpotData> Data { get; private set; } 
		public bool IsShowing { get; set; }

		public TravelGetMoreData(List<TravelSpotData> data) : base("ShowMore")
		{
			CellIdentifier = "ShowMore";
			CellSize = 144;
			Data = data;
		}
	}
}
