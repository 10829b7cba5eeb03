using System;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Shown over the conversations while the chat service is in maintenance: a message and a close
/// button, which leaves the conversations.
/// </summary>
public class Panel_ConversationMaintenance : Panel
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage;

	public Action OnCloseAction;

	public override ePanelLocation PanelLocation => ePanelLocation.All;

	public void Initialise()
	{
		if (m_TxtMessage != null)
		{
			m_TxtMessage.text = Brivator.Localisation.GetText("Chat_Maintenance");
		}
	}

	public void OnBtnClose()
	{
		OnCloseAction.AttemptInvoke();
	}
}
