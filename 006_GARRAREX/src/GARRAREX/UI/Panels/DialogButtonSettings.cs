using System;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One button of a generic dialog: its text and icon, what pressing it does, whether the
	/// press also closes the dialog, an optional colour, and its place among the buttons (-1: in
	/// the order given). A button that is not selectable shows but cannot be pressed.
	/// </summary>
	public class DialogButtonSettings
	{
		public DialogButtonSettings(Action buttonCallback, string buttonText, bool closeOnPress, string buttonIconUrl, Color? buttonColour, int order)
		{
			ButtonCallback = buttonCallback;
			ButtonText = buttonText;
			CloseOnPress = closeOnPress;
			ButtonIconUrl = buttonIconUrl;
			ButtonColour = buttonColour;
			Order = order;
		}

		public Action ButtonCallback { get; }
		public string ButtonText { get; }
		public bool CloseOnPress { get; }
		public string ButtonIconUrl { get; }
		public Color? ButtonColour { get; }
		public int Order { get; }
		public bool ButtonIsSelectable { get; set; } = true;
	}
}
