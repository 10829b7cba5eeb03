using System;
using GARRAREX.UI.Popup;

/// <summary>
/// Body section of a popup that shows a message.
/// </summary>
public class PopupBodyData_Message : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_Message);

	public string Text;
}
