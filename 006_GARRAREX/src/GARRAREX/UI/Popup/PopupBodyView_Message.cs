/*
 * Fills the popup's main text from either of two kinds of body data, and shows the icon only for
 * the kind that carries one; when the style data has a colour, it also tints the text.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Body section of a popup that shows a message, with an icon when the data asks for one.
	/// </summary>
	public class PopupBodyView_Message : PopupComponentView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMain;
		[SerializeField] private GARRAREXImage m_ImgIcon;

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			// This stays None unless the body is the icon kind, so any other body hides the icon
			// below.
			PopupDataFactory.IconType icon = PopupDataFactory.IconType.None;
			if (data.BodyData is PopupBodyData_Message message)
			{
				if (message.ProcessedText.HasValue)
				{
					m_TxtMain.SetProcessedText(message.ProcessedText.Value);
				}
				else
				{
					SetMainText(message.Text);
				}
			}
			else if (data.BodyData is PopupBodyData_MessageWithIcon messageWithIcon)
			{
				SetMainText(messageWithIcon.Text);
				icon = messageWithIcon.Icon;
			}

			if (m_ImgIcon != null)
			{
				m_ImgIcon.gameObject.SetActive(icon != PopupDataFactory.IconType.None);
			}

			if (data.StyleData?.Color != null)
			{
				m_TxtMain.color = data.StyleData.Color.MainText;
			}
		}

		public void SetMainText(string text)
		{
			// A null text leaves the label empty rather than showing stale text.
			m_TxtMain.text = text ?? string.Empty;
		}
	}
}
