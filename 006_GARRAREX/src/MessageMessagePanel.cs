using System.Collections.Generic;
using System.Text.RegularExpressions;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The mail screen's panel for a plain message (also the reply panel of a new mail): the sender and
/// the text.
/// </summary>
public class MessageMessagePanel : MessageBasePanel
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtContent;

	public override void Initialise(MessageCellBaseData data, List<MessageCellBaseData> multi = null)
	{
		base.Initialise(data, multi);

		if (m_Data != null && m_Data.Message != null)
		{
			SetupTopBar();
			if (m_TxtContent != null)
			{
				m_TxtContent.text = Regex.Unescape(m_Data.Message.SenderMessage ?? string.Empty);
			}
		}
	}
}
