using System.Collections.Generic;

namespace GARRAREX.UI
{
	public static class ScrollDataListExtensions
	{
		/// <summary>
		/// The list as the scrollers take it (GARRAREXAbstractScrollData.CastToInterface).
		/// </summary>
		public static List<iEnhancedScrollerCellInformation> CastToInterface<T>(this List<T> data) where T : iEnhancedScrollerCellInformation
		{
			return GARRAREXAbstractScrollData.CastToInterface(data);
		}
	}
}
