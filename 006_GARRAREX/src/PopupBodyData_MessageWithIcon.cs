using System;
using GARRAREX.UI.Popup;

/// <summary>
/// Body section of a popup that shows a message beside an icon.
/// </summary>
public class PopupBodyData_MessageWithIcon : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_Message);

	public string Text;
	public PopupDataFactory.IconType Icon;
}
