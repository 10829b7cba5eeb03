using System;
using System.Collections.Generic;

namespace GARRAREX.UI.Framework.Scroller
{
	/// <summary>
	/// A header item of a GARRAREXScrollListController that expands into its children: expanding
	/// loads them (OnLoadData) and the controller inserts Data after the header; collapsing removes
	/// DataCount items and clears them.
	/// </summary>
	public interface iStickyHeader
	{
		bool Expanded { get; }

		Action<iStickyHeader, GARRAREXAbstractScrollCell> OnExpanded { get; set; }

		List<ILKWDScrollData> Data { get; }

		int DataCount { get; }

		void OnLoadData();

		void Clear();
	}
}
