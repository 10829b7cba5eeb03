using System;
using GARRAREX.UI.Popup;

/// <summary>
/// Top section of a popup: a title, an optional icon, a dividing line and a close button.
/// </summary>
public class PopupTopData_Generic : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupTopView_Generic);

	public string Title;
	public string IconKey;
	public bool ShowLine = true;
	public bool ShowCloseButton;
	public Action CloseButtonCallback;
}
