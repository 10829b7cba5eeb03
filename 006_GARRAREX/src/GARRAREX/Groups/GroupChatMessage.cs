using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
	/// <summary>
	/// The view of a group chat message: the text in a bubble of the writer's colour (the player's
	/// on the right), its time when shown, and the deleted or sending look. Pressing it hands the
	/// view to the row's action (the report tooltip).
	/// </summary>
	public class GroupChatMessage : EnhancedScrollerCellView
	{
		private const float VerticalPadding = 40f;
		private const float TimeHeight = 30f;

		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTime;
		[SerializeField] private Image m_ImgBubble;
		[SerializeField] private GameObject m_Deleted;
		[SerializeField] private GameObject m_Sending;
		[SerializeField] private RectTransform m_Bubble;

		public GroupChatMessageCell Cell { get; private set; }

		public RectTransform RectTransform => m_Bubble != null ? m_Bubble : (RectTransform)transform;

		public void Initialise(GroupChatMessageCell cell, float conversationWidth)
		{
			Cell = cell;
			if (cell == null)
			{
				return;
			}

			if (m_TxtMessage != null)
			{
				m_TxtMessage.OverrideMaxExtent = new Vector2(conversationWidth, 0);
				m_TxtMessage.SetProcessedText(cell.Message);
			}
			if (m_ImgBubble != null)
			{
				m_ImgBubble.color = cell.BubbleColor;
			}
			if (m_TxtTime != null)
			{
				m_TxtTime.gameObject.SetActive(cell.ShowTime);
				m_TxtTime.text = cell.GetTimeStamp().ToLocalTime().ToString("HH:mm");
			}
			if (m_Deleted != null)
			{
				m_Deleted.SetActive(cell.IsDeleted);
			}
			if (m_Sending != null)
			{
				m_Sending.SetActive(cell.IsPending);
			}
			if (m_Bubble != null)
			{
				// The player's messages sit on the right, the others' on the left.
				float side = cell.IsPlayer ? 1f : 0f;
				m_Bubble.anchorMin = new Vector2(side, m_Bubble.anchorMin.y);
				m_Bubble.anchorMax = new Vector2(side, m_Bubble.anchorMax.y);
				m_Bubble.pivot = new Vector2(side, m_Bubble.pivot.y);
			}
		}

		/// <summary>The height a row needs for this cell's text (this view is the measuring one).</summary>
		public float MeasureHeight(GroupChatMessageCell cell)
		{
			float height = VerticalPadding;
			if (m_TxtMessage != null)
			{
				float width = m_TxtMessage.OverrideMaxExtent.x > 0 ? m_TxtMessage.OverrideMaxExtent.x : m_TxtMessage.rectTransform.rect.width;
				height += m_TxtMessage.GetPreferredValues(cell.Message ?? string.Empty, width, 0f).y;
			}
			if (cell.ShowTime)
			{
				height += TimeHeight;
			}
			return height;
		}

		public void OnBtnPressed()
		{
			Cell?.ButtonAction?.Invoke(this);
		}
	}
}
