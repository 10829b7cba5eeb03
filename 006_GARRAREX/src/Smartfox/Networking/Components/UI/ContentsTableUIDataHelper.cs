/*
 * Builds a contents-table panel from a nested dictionary of server parameters and pushes it onto
 * the UI. OpenContentsTableDialog calls GetPanelSettings, which walks the "data" entry section by
 * section: header, optional sub-header row, footer, then content rows. Each section is handed to
 * smaller readers for rows, cells, images, text, dividers and padding, and each reader returns
 * null when its section is absent or empty. Those nulls travel upward, so a row with no usable
 * cells is dropped and a content block with no usable rows becomes null. In the push callback, the
 * panel's close and destroy hooks are wired to remote references, and the panel is popped again if
 * SetupPanel fails.
 */
using System;
using System.Collections.Generic;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Smartfox.Networking.Components.UI
{
	public static class ContentsTableUIDataHelper
	{
		/// <summary>
		/// Returns without pushing anything when the parameters give no settings. The settings
		/// object is built first and then captured by the push callback, so the values read here
		/// are the ones the panel is set up with.
		/// </summary>
		public static void OpenContentsTableDialog(string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback)
		{
			ContentsTableSettings.Panel panelSettings = null;
			// panelSettings starts as null, so GetPanelSettings creates a new instance. If it
			// returns false, the variable stays null and the check below stops here.
			GetPanelSettings(ref panelSettings, action.m_Params);
			
			if(panelSettings == null)
			{
				return;
			}
			
			// Writes the server time into the settings object, or -1 when the entry is missing.
			action.m_Params.GetValidEntry("time_now", out panelSettings.ServerTimeNow, -1L);
			
			// Both references may be absent. Each one is tested with IsNullOrWhiteSpace before any
			// remote notification is wired to it.
			action.m_Params.GetValidEntry("on_destroyed_ref", out string onPanelDestroyedRef);
			action.m_Params.GetValidEntry("close_button_ref", out string closeButtonRef);

			int actionID = action.m_ID;

			// The lambda gets the pushed panel. If that panel is not a Panel_ContentsTable, the
			// cast yields null and nothing is configured.
			UIManager.NetActorController.PushPanel<Panel_ContentsTable>(actionID, actorID, panel =>
				{
					Panel_ContentsTable contentsPanel = panel as Panel_ContentsTable;
					if(contentsPanel != null)
					{
						//We need to add a close callback so we can close the panel on Close button remote notification 
						//or through native app (android back button etc);
						Action onCloseButtonClicked = null;
						// With a close reference, the remote is notified first and the panel is
						// popped after. Without one, the button only pops the panel.
						if(!string.IsNullOrWhiteSpace(closeButtonRef))
						{
							onCloseButtonClicked += () =>
							{
								GARRAREX.Services.LifeClient.NotifyRemote(closeButtonRef);
							
								//Then close the panel once remote has been notified.
								ClosePanel(contentsPanel);
							};
						}
						else
						{
							onCloseButtonClicked = () =>
							{
								ClosePanel(contentsPanel);
							};
						}

						// Assigned before SetupPanel, which receives panelSettings, so the
						// settings carry the close behaviour when the panel is set up.
						panelSettings.CloseButtonCallback = onCloseButtonClicked;
						
						// On setup failure the panel is popped at once. Neither the destroy hook
						// nor onPanelAddedCallback is set up or invoked in that case.
						if(!contentsPanel.SetupPanel(panelID, action.m_ID, panelSettings))
						{
							ClosePanel(panel);
							return;
						}

						if(!string.IsNullOrWhiteSpace(onPanelDestroyedRef))
						{
							contentsPanel.OnPanelDestroyedCallback = () => {
								GARRAREX.Services.LifeClient.NotifyRemote(onPanelDestroyedRef);
							};
						}
						
						if(onPanelAddedCallback != null)
						{
							onPanelAddedCallback(actionID, contentsPanel);
						}
					}
					
				}, eShowType.SHOW, eLetterboxStyle.NONE);
		}
		
		/// <summary>
		/// Returns false, leaving panelSettings untouched, when data is null or has no "data"
		/// dictionary. Otherwise it returns true even if every section comes back null. Reusing an
		/// existing object overwrites only the fields listed below, so fields such as ServerTimeNow
		/// and CloseButtonCallback keep their values.
		/// </summary>
		public static bool GetPanelSettings(ref ContentsTableSettings.Panel panelSettings, Dictionary<string, object> data)
		{
			if(data == null)
			{
				return false;
			}
			
			data.GetValidEntry("data", out Dictionary<string, object> _data);
			if(_data == null)
			{
				return false;
			}

			// Both flags default to false when missing. uiColours stays null when absent.
			_data.GetValidEntry("showCloseButton", out bool showCloseButton, false);
			_data.GetValidEntry("closePanelOnTimeIsUp", out bool closePanelOnTimeIsUp, false);
			_data.GetValidEntry("uiColours", out string uiColours);
			
			ContentsTableSettings.Header header = ReadHeaderSettings(_data);
			
			ContentsTableSettings.Row subHeader = null;
			_data.GetValidEntry("subHeader", out Dictionary<string, object> row);
			// An empty sub-header dictionary is treated the same as a missing one and leaves
			// subHeader null.
			if(row != null && row.Count > 0)
			{
				subHeader = ReadRowSettings(row);
			}

			float rowHeight = -1;
			ContentsTableSettings.Row footer = null;
			// The returned bool is ignored. A footer with a height but no valid row still yields
			// that height with a null footer.
			ReadFooterSettings(out rowHeight, out footer, _data);
			
			ContentsTableSettings.RowsContent content = ReadRowsSettings(_data);

			if(panelSettings == null)
			{
				panelSettings = new ContentsTableSettings.Panel
				{ 
					ShowCloseButton = showCloseButton,
					ClosePanelOnTimeIsUp = closePanelOnTimeIsUp,
					UiColours = uiColours,
					ContentRowsUISettings = content,
					HeaderSettings = header,
					SubHeaderRow = subHeader,
					FooterRow = footer,
					FooterHeight = rowHeight
				};
			}
			else
			{
				//just modify the existing.
				panelSettings.ShowCloseButton = showCloseButton;
				panelSettings.ClosePanelOnTimeIsUp = closePanelOnTimeIsUp;
				panelSettings.UiColours = uiColours;
				panelSettings.ContentRowsUISettings = content;
				panelSettings.HeaderSettings = header;
				panelSettings.SubHeaderRow = subHeader;
				panelSettings.FooterRow = footer;
				panelSettings.FooterHeight = rowHeight;
			}

			return true;
		}

		private static void ClosePanel(Panel panel)
		{
			// Pops the panel from the UI manager. Both close paths and the setup-failure path go
			// through here.
			UIManager.Pop(panel, true);
			panel = null;
		}

		/// <summary>
		/// Returns null unless the header has text, a time remaining, or a valid header cell. For
		/// example, {"text":"", "timeRemaining":-1} with no "headerCell" gives null, because -1 is
		/// the "no timer" value. The timer icon defaults to shown.
		/// </summary>
		private static ContentsTableSettings.Header ReadHeaderSettings(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return null;
			}

			data.GetValidEntry("header", out Dictionary<string, object> headerData);
			if (headerData == null || headerData.Count == 0)
			{
				return null;
			}

			headerData.GetValidEntry("text", out string text);
			
			long timeRemaining = -1;
			headerData.GetValidEntry("timeRemaining", out timeRemaining, -1L);
			
			headerData.GetValidEntry("showTimerIcon", out bool showTimerIcon, true);
			// Anchors are stored as the int value of Unity's TextAnchor, with MiddleCenter as the
			// default.
			headerData.GetValidEntry("timerTextAnchor", out int timerTextAnchor, (int)TextAnchor.MiddleCenter);
			headerData.GetValidEntry("timerCellWidth", out float timerCellWidth, -1f);
			
			
			ContentsTableSettings.Cell headerCell = null;
			headerData.GetValidEntry("headerCell", out Dictionary<string, object> cellData);
			headerCell = ReadCellSettings(cellData);
			
			// Alignment, height and divider are only read once the header is known to have
			// content.
			if (string.IsNullOrEmpty(text) && timeRemaining == -1L && headerCell == null)
			{
				return null;
			}
			
			headerData.GetValidEntry("alignment", out int textAnchor, (int)TextAnchor.MiddleCenter);
			headerData.GetValidEntry("height", out float height, -1f);
			
			// will be null if the divider data is not valid.
			ContentsTableSettings.Divider divider = ReadDividersInfo(headerData);
			
			return new ContentsTableSettings.Header
			{
				ShowTimerIcon = showTimerIcon,
				TimeRemaining = timeRemaining,
				TimerTextAnchor = timerTextAnchor,
				TimerCellWidth = timerCellWidth,
				Text = text,
				TextAnchor = textAnchor,
				HeaderCell = headerCell,
				DividerSettings = divider,
				Height = height
			};
		}

		/// <summary>
		/// Both outputs are reset first, so callers get -1 and null on every early return. The
		/// return value is true only when a footer row was built.
		/// </summary>
		private static bool ReadFooterSettings(out float height, out ContentsTableSettings.Row footer, Dictionary<string, object> data)
		{
			height = -1f;
			footer = null;
			if (data == null)
			{
				return false;
			}

			data.GetValidEntry("footer", out Dictionary<string, object> footerData);
			if (footerData == null || footerData.Count == 0)
			{
				return false;
			}
			
			// The height is read before the row, so it survives even when the row turns out to be
			// invalid.
			footerData.GetValidEntry("height", out height, -1f);

			footerData.GetValidEntry("row", out Dictionary<string, object> row);
			footer = ReadRowSettings(row);
			return footer != null;
		}
		
		/// <summary>
		/// Without a "divider" entry, the inherited defaultSettings object itself is returned,
		/// which may be null. Otherwise each missing field falls back to the default's value, or to
		/// visible/null/-1 when there is no default. For example, a table default with Height 2 and
		/// a row divider that sets only a colour gives that row Height 2.
		/// </summary>
		private static ContentsTableSettings.Divider ReadDividersInfo(Dictionary<string, object> data, ContentsTableSettings.Divider defaultSettings = null)
		{
			if (data == null)
			{
				return defaultSettings;
			}

			//Check for divider data
			if (!data.GetValidEntry("divider", out Dictionary<string, object> divider))
			{
				return defaultSettings;
			}

			var info = new ContentsTableSettings.Divider();
			divider.GetValidEntry("visible", out info.IsVisible, defaultSettings != null ? defaultSettings.IsVisible : true);
			divider.GetValidEntry("dividerColour", out info.Colour, defaultSettings != null ? defaultSettings.Colour : null);
			divider.GetValidEntry("dividerHeight", out info.Height, defaultSettings != null ? defaultSettings.Height : -1f);
			divider.GetValidEntry("left", out info.Left, defaultSettings != null ? defaultSettings.Left : -1f);
			divider.GetValidEntry("right", out info.Right, defaultSettings != null ? defaultSettings.Right : -1f);
			
			return info;
		}
		
		/// <summary>
		/// The table-level divider read here is the fallback for every row's divider. Spacing,
		/// scroll and padding are read only when at least one row survives, and invalid rows are
		/// skipped silently.
		/// </summary>
		private static ContentsTableSettings.RowsContent ReadRowsSettings(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return null;
			}

			data.GetValidEntry("content", out Dictionary<string, object> tableData);
			if (tableData == null || tableData.Count == 0)
			{
				return null;
			}

			tableData.GetValidEntry("rows", out Dictionary<string, object>[] rowsData);
			if (rowsData == null || rowsData.Length == 0)
			{
				return null;
			}

			// will be null if the divider data is not valid.
			var defaultDividerSettings = ReadDividersInfo(tableData);
			ContentsTableSettings.RowsContent content = null;
			for (int i = 0; i < rowsData.Length; ++i)
			{
				var row = ReadRowSettings(rowsData[i], defaultDividerSettings);
				if (row != null)
				{
					if (content == null)
					{
						// The container is created lazily, so input where every row is invalid
						// returns null rather than an empty RowsContent.
						content = new ContentsTableSettings.RowsContent() { RowsData = new List<ContentsTableSettings.Row>(5) };
					}
					
					content.RowsData.Add(row);
				}
			}

			if (content != null)
			{
				tableData.GetValidEntry("rowSpacing", out content.RowSpacing, -1f);
				tableData.GetValidEntry("rowHeight", out content.RowHeight, -1f);
				tableData.GetValidEntry("scrollable", out content.Scrollable, true);
				// retainScrollPos defaults to false and scrollable defaults to true.
				tableData.GetValidEntry("retainScrollPos", out content.retainScrollPosOnUpdate, false);
				tableData.GetValidEntry("height", out content.Height, -1f);
				content.Padding = ReadPaddingSettings(tableData);
			}

			return content;
		}

		/// <summary>
		/// Returns null unless at least one of the four sides is found. Sides that are missing keep
		/// -1. Unity's RectOffset constructor takes left, right, top, bottom, so only "top":10
		/// gives RectOffset(-1, -1, 10, -1).
		/// </summary>
		private static RectOffset ReadPaddingSettings(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return null;
			}
			
			data.GetValidEntry("padding", out Dictionary<string, object> padding);
			if (padding == null)
			{
				return null;
			}

			//at least one side must be valid.
			bool isValid = false;
			if (padding.GetValidEntry("bottom", out int p_Bottom, -1))
				isValid = true;
			if (padding.GetValidEntry("top", out int p_Top, -1))
				isValid = true;
			if (padding.GetValidEntry("left", out int p_Left, -1))
				isValid = true;
			if (padding.GetValidEntry("right", out int p_Right, -1))
				isValid = true;
			
			if (!isValid)
			{
				return null;
			}
			
			return new RectOffset(p_Left, p_Right, p_Top, p_Bottom);
		}

		/// <summary>
		/// A row exists only if it has at least one valid cell. Its divider layers the row's own
		/// "divider" over the table default passed in, and padding is read from the row dictionary
		/// itself.
		/// </summary>
		private static ContentsTableSettings.Row ReadRowSettings(Dictionary<string, object> data, ContentsTableSettings.Divider defaultDividerSettings = null)
		{
			if (data == null)
			{
				return null;
			}

			List<ContentsTableSettings.Cell> cells = ReadRowCellsSettings(data);
			if (cells == null || cells.Count == 0)
			{
				return null;
			}
			
			var row = new ContentsTableSettings.Row
			{
				DividerSettings = ReadDividersInfo(data, defaultDividerSettings),
				CellsData = cells,
				Padding = ReadPaddingSettings(data)
			};
			
			data.GetValidEntry("height", out row.Height, -1f);
			data.GetValidEntry("cellSpacing", out row.CellSpacing, -1f);
			// Cell alignment is stored as a TextAnchor int and defaults to MiddleCenter.
			data.GetValidEntry("alignment", out row.CellsAlignment, (int)TextAnchor.MiddleCenter);

			return row;
		}

		/// <summary>
		/// The list is sized to the raw cell count but holds only cells that parsed. It returns
		/// null when none did.
		/// </summary>
		private static List<ContentsTableSettings.Cell> ReadRowCellsSettings(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return null;
			}

			data.GetValidEntry("cells", out Dictionary<string, object>[] cells);
			if (cells == null || cells.Length == 0)
			{
				return null;
			}
			
			List<ContentsTableSettings.Cell> contents = null;
			for (int i = 0; i < cells.Length; ++i)
			{
				ContentsTableSettings.Cell cell = ReadCellSettings(cells[i]);
				if (cell != null)
				{
					if (contents == null)
					{
						contents = new List<ContentsTableSettings.Cell>(cells.Length);
					}
					
					contents.Add(cell);
				}
			}
			
			return contents;
		}

		/// <summary>
		/// A cell needs image or text settings, or it is discarded. Both may be present on the same
		/// cell.
		/// </summary>
		private static ContentsTableSettings.Cell ReadCellSettings(Dictionary<string, object> cellData)
		{
			if (cellData == null)
			{
				return null;
			}
			
			ContentsTableSettings.CellImage imageData = ReadCellImageData(cellData);
			ContentsTableSettings.CellText textData = ReadCellTextData(cellData);

			if (imageData == null && textData == null)
			{
				return null;
			}
			
			cellData.GetValidEntry("forceDeepLink", out bool forceDeepLink, false);
			cellData.GetValidEntry("deepLink", out string deepLinkPath);
			
			// The pivot defaults to (0,1), the top-left in Unity's normalized coordinates.
			// Override is true only when "pivot" was supplied, telling the consumer whether to
			// apply it.
			Vector2 pivot = new Vector2(0, 1);
			bool hasPivot = cellData.GetValidVector2("pivot", ref pivot);
			
			ContentsTableSettings.CellPivot cellPivot = new ContentsTableSettings.CellPivot
			{
				Pivot = pivot, 
				Override = hasPivot //Only set the real pivot if its settings manually.
			};
			
			// Content that still uses the older "backgroundColour" key is read when
			// "buttonImageColour" is missing.
			if (!cellData.GetValidEntry("buttonImageColour", out string bgColour))
			{
				//We changed the var name from backgroundColour to buttonImageColour on the backend data, lets not break old content.
				cellData.GetValidEntry("backgroundColour", out bgColour);
			}
			
			cellData.GetValidEntry("onButtonClickedCallback", out string buttonClickedReference);
			Action onButtonClicked = null;

			// A click callback exists only when a reference is given, and it notifies the remote
			// through NotifyRemoteNoPos. Otherwise OnButtonClickedCallback stays null.
			if (!buttonClickedReference.IsNullOrWhiteSpace())
			{
				onButtonClicked = () =>
				{
					GARRAREX.Services.LifeClient.NotifyRemoteNoPos(buttonClickedReference);
				};
			}

			return new ContentsTableSettings.Cell
			{
				TextSettings = textData,
				ImageSettings = imageData,
				PivotSettings = cellPivot,
				DeepLinkPath = deepLinkPath,
				ForceDeepLink = forceDeepLink,
				BackGroundColour = bgColour,
				OnButtonClickedCallback = onButtonClicked
			};
		}

		/// <summary>
		/// Image settings need a non-empty "imagePath". Width and height default to -1 when
		/// missing.
		/// </summary>
		private static ContentsTableSettings.CellImage ReadCellImageData(Dictionary<string, object> cellData)
		{
			if (cellData == null)
			{
				return null;
			}

			cellData.GetValidEntry("imageParams", out Dictionary<string, object> imageData);
			if (imageData == null)
			{
				return null;
			}

			imageData.GetValidEntry("imagePath", out string imagePath);
			if (string.IsNullOrEmpty(imagePath))
			{
				return null;
			}
					
			imageData.GetValidEntry("width", out float cellWidth, -1f);
			imageData.GetValidEntry("height", out float cellHeight, -1f);

			return new ContentsTableSettings.CellImage
			{
				ImagePath = imagePath,
				Width = cellWidth,
				Height = cellHeight
			};
		}
		
		/// <summary>
		/// Empty or missing text drops the text settings unless "canBeEmpty" is true. For example,
		/// {"text":"", "canBeEmpty":true} still yields a CellText with empty text, which can keep a
		/// placeholder cell in a row.
		/// </summary>
		private static ContentsTableSettings.CellText ReadCellTextData(Dictionary<string, object> cellData)
		{
			if (cellData == null)
			{
				return null;
			}
			
			cellData.GetValidEntry("textParams", out Dictionary<string, object> textData);
			if (textData == null)
			{
				return null;
			}
					
			textData.GetValidEntry("text", out string text);
			
			textData.GetValidEntry("canBeEmpty", out bool canBeEmpty, false);
			
			if (!canBeEmpty && string.IsNullOrEmpty(text))
			{
				return null;
			}
			
			ContentsTableSettings.CellText textSettings = new ContentsTableSettings.CellText { Text = text, CanBeEmpty = canBeEmpty };
			textData.GetValidEntry("width", out textSettings.Width, -1f);
			textData.GetValidEntry("height", out textSettings.Height, -1f);
			textData.GetValidEntry("alignment", out textSettings.TextAnchor, (int)TextAnchor.MiddleCenter);

			return textSettings;
		}
	}
}
