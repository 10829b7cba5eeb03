namespace UI.PanelStyles
{
	/// <summary>
	/// The colours, images and flags a panel is drawn with (PanelStyleReference maps EPanelStyles to
	/// them). Colours are hex strings; a null colour means the style uses a gradient instead.
	/// </summary>
	public interface PanelStyle
	{
		string PanelBackgroundColour { get; }

		string PanelRoundedCornerImage { get; }

		bool HasPanelBorder { get; }

		string PanelBorderGradientBottom { get; }

		string PanelBorderGradientTop { get; }

		string PanelBorderImage { get; }

		string SidePanelColour { get; }

		bool HasSidePanelBorder { get; }

		string SidePanelBorderColour { get; }

		string SidePanelBorderImage { get; }

		bool HasTitleBackground { get; }

		string TitleBackgroundColour { get; }

		string TitleBackgroundImage { get; }

		string PrimaryButtonColour { get; }

		bool HasButtonGradient { get; }

		string PrimaryButtonGradientBottom { get; }

		string PrimaryButtonGradientTop { get; }

		string PrimaryButtonTextColour { get; }

		string ButtonImage { get; }

		string HeaderTextColour { get; }

		string HeaderBackgroundColour { get; }

		string HeaderGradientColour { get; }

		string HeaderGradientImage { get; }

		float? TooltipWidth { get; }
	}
}
