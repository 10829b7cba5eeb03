using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What Panel_ContentsTable shows, as the server describes it (ContentsTableUIDataHelper reads
	/// it): a header with an optional countdown, an optional sub-header row, rows of cells (text,
	/// image, button) and a footer row. Sizes and alignments of -1 mean "as laid out in the prefab";
	/// alignments are TextAnchor values.
	/// </summary>
	public static class ContentsTableSettings
	{
		public class Panel
		{
			public bool ShowCloseButton;
			public bool ClosePanelOnTimeIsUp;
			public string UiColours;
			public Header HeaderSettings;
			public Row SubHeaderRow;
			public RowsContent ContentRowsUISettings;
			public Row FooterRow;
			public float FooterHeight = -1f;
			/// <summary>
			/// The server's time when the data was read, that the countdown counts from; -1 unknown.
			/// </summary>
			public long ServerTimeNow = -1L;
			public Action CloseButtonCallback;
		}

		public class Header
		{
			public string Text;
			public int TextAnchor = (int)UnityEngine.TextAnchor.MiddleCenter;
			public bool ShowTimerIcon = true;
			/// <summary>
			/// Seconds the countdown runs; -1 shows no countdown.
			/// </summary>
			public long TimeRemaining = -1L;
			public int TimerTextAnchor = (int)UnityEngine.TextAnchor.MiddleCenter;
			public float TimerCellWidth = -1f;
			public Cell HeaderCell;
			public Divider DividerSettings;
			public float Height = -1f;
		}

		public class RowsContent
		{
			public List<Row> RowsData;
			public float RowSpacing = -1f;
			public float RowHeight = -1f;
			public bool Scrollable = true;
			public bool retainScrollPosOnUpdate;
			public float Height = -1f;
			public RectOffset Padding;
		}

		public class Row
		{
			public List<Cell> CellsData;
			public Divider DividerSettings;
			public RectOffset Padding;
			public float Height = -1f;
			public float CellSpacing = -1f;
			public int CellsAlignment = (int)UnityEngine.TextAnchor.MiddleCenter;
		}

		/// <summary>
		/// The line under a header or row.
		/// </summary>
		public class Divider
		{
			public bool IsVisible = true;
			public string Colour;
			public float Height = -1f;
			public float Left = -1f;
			public float Right = -1f;
		}

		public class Cell
		{
			public CellText TextSettings;
			public CellImage ImageSettings;
			public CellPivot PivotSettings;
			public string BackGroundColour;
			public string DeepLinkPath;
			public bool ForceDeepLink;
			public Action OnButtonClickedCallback;

			/// <summary>
			/// A cell shows something only with a text or an image.
			/// </summary>
			public bool HasValidItems()
			{
				return TextSettings != null || ImageSettings != null;
			}
		}

		public class CellText
		{
			public string Text;
			public bool CanBeEmpty;
			public float Width = -1f;
			public float Height = -1f;
			public int TextAnchor = (int)UnityEngine.TextAnchor.MiddleCenter;
		}

		public class CellImage
		{
			public string ImagePath;
			public float Width = -1f;
			public float Height = -1f;
		}

		/// <summary>
		/// Override: the cell's pivot was set by the server and replaces the prefab's.
		/// </summary>
		public class CellPivot
		{
			public Vector2 Pivot = new Vector2(0f, 1f);
			public bool Override;
		}
	}
}
