using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Shows popups: each call builds its PopupData (mostly through PopupDataFactory), pushes a new
/// Panel_Popup through the UIManager, sets it up with the data and shows it. The panel is returned
/// so the caller can refresh or pop it.
/// </summary>
public static class PopupController
{
	public static Panel_Popup Show(PopupData data)
	{
		if (data == null)
		{
			return null;
		}

		// Pushed hidden, so the views are built from the data before the show animation starts.
		// A panel the data already names was pushed hidden by its owner.
		Panel_Popup panel = data.PanelOverride != null ? data.PanelOverride : GARRAREX.Services.UIManager.Push<Panel_Popup>(null, eShowType.HIDE);
		if (panel == null)
		{
			return null;
		}

		panel.Setup(data);
		GARRAREX.Services.UIManager.SetPanelVisibility(panel, null, eShowType.SHOW);
		return panel;
	}

	public static Panel_Popup ShowMessage(PopupDataFactory.eButtonType buttonType, string title, string body,
		Action rightButtonCallback = null, Action leftButtonCallback = null, bool coloredButton = false)
	{
		return Show(PopupDataFactory.GetMessage(buttonType, title, body, rightButtonCallback, leftButtonCallback, coloredButton));
	}

	public static Panel_Popup ShowMessage(PopupDataFactory.eButtonType buttonType, LocalisationKey title, LocalisationKey body,
		Action rightButtonCallback = null, Action leftButtonCallback = null, bool coloredButton = false)
	{
		return ShowMessage(buttonType, title.Localise(), body.Localise(), rightButtonCallback, leftButtonCallback, coloredButton);
	}

	public static Panel_Popup ShowMessage(PopupDataFactory.eButtonType buttonType, string title, LocalisationKey body,
		Action rightButtonCallback = null, Action leftButtonCallback = null, bool coloredButton = false)
	{
		return ShowMessage(buttonType, title, body.Localise(), rightButtonCallback, leftButtonCallback, coloredButton);
	}

	public static Panel_Popup ShowMessage(PopupDataFactory.eButtonType buttonType, LocalisationKey title, string body,
		Action rightButtonCallback = null, Action leftButtonCallback = null, bool coloredButton = false)
	{
		return ShowMessage(buttonType, title.Localise(), body, rightButtonCallback, leftButtonCallback, coloredButton);
	}

	/// <summary>
	/// A message popup in the given theme whose button labels are given rather than taken from the
	/// button type.
	/// </summary>
	public static Panel_Popup ShowMessageNew(PopupDataFactory.eButtonType buttonType, PopupData.Style.eTheme theme, string title, string body,
		string rightButtonText, Action rightButtonCallback, string leftButtonText, Action leftButtonCallback)
	{
		PopupData data = PopupDataFactory.GetMessage(title, body,
			string.IsNullOrEmpty(rightButtonText) ? PopupDataFactory.GetButtonTextFromType(buttonType, true) : rightButtonText, rightButtonCallback,
			string.IsNullOrEmpty(leftButtonText) ? PopupDataFactory.GetButtonTextFromType(buttonType, false) : leftButtonText, leftButtonCallback);
		data.VisualStyle = theme;
		return Show(data);
	}

	/// <summary>
	/// A message in the newer white style; a protected popup survives UIManager.DestroyAll.
	/// </summary>
	public static Panel_Popup ShowMessageNew(PopupDataFactory.eButtonType buttonType, string title, string body,
		Action rightButtonCallback = null, Action leftButtonCallback = null, bool coloredButton = false, bool isProtected = false)
	{
		PopupData data = PopupDataFactory.GetMessage(buttonType, title, body, rightButtonCallback, leftButtonCallback, coloredButton);
		data.VisualStyle = PopupData.Style.eTheme.White;
		data.IsProtected = isProtected;
		return Show(data);
	}

	public static Panel_Popup ShowMessageWithIcon(PopupData.Style.eTheme theme, string title, string body,
		string rightButtonText, Action rightButtonCallback, float rightButtonStartupDelay,
		string leftButtonText, Action leftButtonCallback, float leftButtonStartupDelay,
		bool coloredButton = false, bool isProtected = false, PopupDataFactory.IconType iconType = PopupDataFactory.IconType.None)
	{
		PopupData data = PopupDataFactory.GetMessageWithIcon(title, body, rightButtonText, rightButtonCallback, rightButtonStartupDelay,
			leftButtonText, leftButtonCallback, leftButtonStartupDelay, coloredButton, iconType);
		data.VisualStyle = theme;
		data.IsProtected = isProtected;
		return Show(data);
	}

	public static Panel_Popup ShowErrorPopup(string title, string body, Action onConfirm = null)
	{
		return ShowMessage(PopupDataFactory.eButtonType.OK, title, body, onConfirm);
	}

	public static Panel_Popup ShowErrorPopup(LocalisationKey title, LocalisationKey body, Action onConfirm = null)
	{
		return ShowErrorPopup(title.Localise(), body.Localise(), onConfirm);
	}

	/// <summary>
	/// A popup with a throbber and no buttons; the caller pops it when the wait is over.
	/// </summary>
	public static Panel_Popup ShowLoading(string title, string body)
	{
		return Show(PopupDataFactory.GetLoading(title, body));
	}

	public static Panel_Popup ShowPicture(PopupDataFactory.eButtonType buttonType, string title, string body, string url,
		Action rightButtonCallback = null, Action leftButtonCallback = null)
	{
		return Show(PopupDataFactory.GetPicture(buttonType, title, body, url, rightButtonCallback, leftButtonCallback));
	}

	/// <summary>
	/// Fills a popup panel the server pushed hidden (through a net actor) with its info: a picture when
	/// an image URL is sent, else a message, and an OK button that runs onAccept; then shows it.
	/// </summary>
	public static void ShowClientProxyInfo(string title, string description, string imageUrl, Panel_Popup panel, Action onAccept)
	{
		PopupData data = string.IsNullOrEmpty(imageUrl)
			? PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, title, description, onAccept)
			: PopupDataFactory.GetPicture(PopupDataFactory.eButtonType.OK, title, description, imageUrl, onAccept);
		data.PanelOverride = panel;
		Show(data);
	}

	/// <summary>
	/// Shows the popup a "ui://open_popup" event describes: a picture popup when it names an image
	/// type, else a message. Button actions are handed to eventHandler.
	/// </summary>
	public static Panel_Popup ParsePopupEventParams(IDictionary<string, object> popupParams, Action<string, IDictionary<string, object>> eventHandler)
	{
		PopupData data = popupParams.ContainsKey("image_type")
			? PopupDataFactory.GetPicture(popupParams, eventHandler)
			: PopupDataFactory.GetMessage(popupParams, eventHandler);
		return Show(data);
	}
}
