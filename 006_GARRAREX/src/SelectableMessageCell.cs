using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the mail list: the sender's picture and name, the mail's text and date, whether it was
/// read, and its single and multiple selection.
/// </summary>
public class SelectableMessageCell : SelectableScrollCell<MessageCellBaseData>
{
	private static readonly Color BgUnSelectedColour = new Color(0.18f, 0.2f, 0.22f);
	private static readonly Color BgSelectedColour = new Color(0.27f, 0.29f, 0.33f);

	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDate;
	[SerializeField] private Image m_ImgBackground;
	[SerializeField] private GameObject m_ObjUnread;

	private Friend m_Sender;

	protected override void GetUsername()
	{
		// The sender is looked up by id; "..." shows until his name arrives.
		string senderId = m_Data.Message.SenderID;
		m_Sender = FriendsManager.GetPerson(senderId) ?? new Friend(senderId);
		if (string.IsNullOrEmpty(m_Sender.Nickname))
		{
			SetName("...");
		}
		Friend sender = m_Sender;
		sender.GetNickname(() =>
		{
			// A recycled cell may show another mail by now.
			if (m_Sender == sender)
			{
				SetName(sender.Nickname ?? string.Empty, sender.ProcessedNickname);
			}
		});
	}

	public void SetDate(string date)
	{
		if (m_TxtDate != null)
		{
			m_TxtDate.text = date;
		}
	}

	public void SetBgSelection(bool state)
	{
		if (m_ImgBackground != null)
		{
			m_ImgBackground.color = state ? BgSelectedColour : BgUnSelectedColour;
		}
	}

	public void UpdateReadState(bool read)
	{
		if (m_ObjUnread != null)
		{
			m_ObjUnread.SetActive(!read);
		}
	}
}
