using System;
using System.Collections.Generic;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Popup;

/// <summary>
/// Body section of a popup that shows a message.
/// </summary>
public class PopupBodyData_Message : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_Message);

	public string Text;

	/// <summary>
	/// Shown instead of Text when set: a text whose emojis and replacements are already processed.
	/// </summary>
	public ProcessedText? ProcessedText;

	/// <summary>
	/// Links under the message: each one's label and what pressing it does.
	/// </summary>
	public List<ValueTuple<string, Action>> Hyperlinks;
}
