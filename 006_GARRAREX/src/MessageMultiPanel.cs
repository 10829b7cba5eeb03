using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The mail screen's panel while several mails are ticked: how many, and the buttons that delete
/// them or cancel the selection.
/// </summary>
public class MessageMultiPanel : MessageBasePanel
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCount;

	public Action OnDeletePressed;
	public Action OnCancelPressed;

	public override void Initialise(MessageCellBaseData data, List<MessageCellBaseData> multi = null)
	{
		base.Initialise(data, multi);

		if (m_TxtCount != null)
		{
			m_TxtCount.text = (multi != null ? multi.Count : 0).ToString();
		}
	}

	public void OnBtnDelete()
	{
		OnDeletePressed.AttemptInvoke();
	}

	public void OnBtnCancel()
	{
		OnCancelPressed.AttemptInvoke();
	}
}
