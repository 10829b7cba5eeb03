using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.Chat
{
	/// <summary>
	/// One chat message shown over an avakin's head: the sender's name and the text, in the
	/// message's colour. Its height is what the text needs, plus the bubble's padding.
	/// </summary>
	public class ChatBubble : MonoBehaviour
	{
#pragma warning disable 0649
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage;
		[SerializeField] private float m_Padding = 16f;
#pragma warning restore

		/// <summary>The message shown.</summary>
		public ChatData ChatData { get; private set; }

		public float Height { get; private set; }

		public void Setup(ChatData data)
		{
			ChatData = data;
			if (m_TxtName != null)
			{
				m_TxtName.text = data.ProcessedUserName;
			}
			m_TxtMessage.text = data.Message;
			if (data.Colour.HasValue)
			{
				m_TxtMessage.color = data.Colour.Value;
			}
			Height = m_TxtMessage.preferredHeight + (m_TxtName != null ? m_TxtName.preferredHeight : 0f) + m_Padding;
			RectTransform rect = (RectTransform)transform;
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, Height);
		}
	}
}
