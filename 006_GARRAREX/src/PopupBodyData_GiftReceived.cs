using System;
using Brivator;
using GARRAREX.UI.Popup;

/// <summary>
/// Body section of the popup that shows a received gift message.
/// </summary>
public class PopupBodyData_GiftReceived : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_GiftReceived);

	public Message Message;
}
