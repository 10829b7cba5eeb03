using System.Collections.Generic;
using Brivator;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static GARRAREX.Services;

/// <summary>
/// One of the mail screen's right-hand panels, shown for one kind of selection (a message, a gift,
/// an invite, several mails, none). It keeps the selected mail and can show its sender and date on
/// its top bar.
/// </summary>
public class MessageBasePanel : MonoBehaviour
{
	[SerializeField] private State_Mail.eMessageType m_Type;

	[Header("Top Bar")]
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSender;
	[SerializeField] private GARRAREXImage m_ImgSender;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDate;

	protected MessageCellBaseData m_Data;
	protected List<MessageCellBaseData> m_Multi;

	private Friend m_Sender;

	public State_Mail.eMessageType Type
	{
		get { return m_Type; }
	}

	public virtual void Initialise(MessageCellBaseData data, List<MessageCellBaseData> multi = null)
	{
		m_Data = data;
		m_Multi = multi;
	}

	/// <summary>
	/// The sender's name and picture, and when the mail was sent.
	/// </summary>
	protected void SetupTopBar()
	{
		if (m_Data == null || m_Data.Message == null)
		{
			return;
		}

		string senderId = m_Data.Message.SenderID;
		// A system sender: State_Mail.OnCellCreated's ids and flags.
		bool system = senderId == "2" || senderId == "6" || m_Data.Message.FromModerator || m_Data.Message.FromAdmin;
		if (m_TxtDate != null)
		{
			m_TxtDate.text = GARRAREX.Utils.UnixTime.DateTimeSeed.AddMilliseconds(m_Data.Message.SentDate).ToString(Localisation.DateFormat);
		}
		if (m_ImgSender != null)
		{
			// A player's picture comes from the profile pictures, as the list's cell takes it; a system sender gets the badge (or his mail's logo).
			m_ImgSender.LoadImage(system ? State_Mail.GetDisplayLogo(m_Data.Message.Extras, "local://Mail/admin_badge") : ZString.Format("profileimg://{0}", senderId));
		}
		if (m_TxtSender != null)
		{
			// A system sender is named by the mail's extras, as the list names him.
			if (system && m_Data.Message.Extras != null && m_Data.Message.Extras.GetValidEntry("display_name", out string displayName))
			{
				m_Sender = null;
				m_TxtSender.text = displayName;
				return;
			}
			m_Sender = FriendsManager.GetPerson(senderId) ?? new Friend(senderId);
			Friend sender = m_Sender;
			m_TxtSender.text = sender.Nickname ?? "...";
			sender.GetNickname(() =>
			{
				if (m_Sender == sender)
				{
					m_TxtSender.text = sender.Nickname ?? string.Empty;
				}
			});
		}
	}
}
