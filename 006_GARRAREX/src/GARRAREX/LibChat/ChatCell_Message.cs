/*
 * Binds one chat message to a bubble cell. Initialise separates pending (temporary) messages from
 * confirmed ones, and both paths run HandleMessageData. That method sets the text, colour, side of
 * the conversation, deleted or edited decorations, press scale and a one-time fade-in. The
 * player's own messages sit on the right and can be pressable while the thread grants replace or
 * delete rights; other members' messages sit on the left and are never pressable. The horizontal
 * layout's original left padding is cached on the first left-side render, so a later right-side
 * render of the same cell object can restore it. Presses are passed on to the data object.
 */
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.LibChat
{
	public class ChatCell_Message : ChatCell_Base
	{
		[Header("Main Components")]
		[SerializeField]
		private RectTransform m_RectBubble;
		[SerializeField]
		private GARRAREXButton m_Button;
		[SerializeField]
		private GARRAREXImage m_ImgBubble;
		[SerializeField]
		private GARRAREXImage m_ImgHighlight;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtMessage;

		[Header("Edited Components")]
		[SerializeField]
		private Transform m_EditTagTransform;
		[SerializeField]
		private RectTransform m_EditTextRectTransform;

		[Header("Icon Components")]
		[SerializeField]
		private Transform m_IconTransform;
		[SerializeField]
		private RectTransform m_IconRectTransform;
		[SerializeField]
		private GARRAREXImage m_IconImg;
		[SerializeField]
		private Sprite m_SpriteDelete;

		[Header("Layout Components")]
		[SerializeField]
		private VerticalLayoutGroup m_LayoutGroup;
		[SerializeField]
		private HorizontalLayoutGroup m_HorizontalLayoutGroup;
		[SerializeField]
		private RectOffset m_PaddingLeft;
		[SerializeField]
		private RectOffset m_PaddingRight;

		[Header("Animation Components")]
		[SerializeField]
		private RectTransform m_AnimationRect;
		[SerializeField]
		private CanvasGroup m_AnimationCanvas;

		[Header("Message Failed To Send Components")]
		[SerializeField]
		private Transform m_MessageFailedToSendTransform;

		/// <summary>
		/// Grey at 40% alpha, laid over the bubble while the message is being edited; Color.clear
		/// removes it.
		/// </summary>
		private static readonly Color HighlightColour = new Color(0.5f, 0.5f, 0.5f, 0.4f);
		/// <summary>
		/// Right edge, vertically centred; used as anchor and pivot when the icon is placed first
		/// on the player's side, and for the edit icon.
		/// </summary>
		private static readonly Vector2 DeleteAnchorL = new Vector2(1f, 0.5f);
		private static readonly Vector2 DeleteAnchorR = new Vector2(0f, 0.5f);
		/// <summary>
		/// Bottom-right corner for the player's edit tag; other members use Vector2.zero, the
		/// bottom-left corner.
		/// </summary>
		private static readonly Vector2 EditAnchorL = new Vector2(1f, 0f);

		private ChatCellMessageData m_Data;
		private Sequence m_AnimateSequence;
		/// <summary>
		/// Stays null until the first left-side render, then holds the prefab's left padding so
		/// right-side renders can undo the zero set for the left side.
		/// </summary>
		private int? m_HorizontalPaddingLeft;

		public RectTransform MessageBubbleRect => m_RectBubble;

		public override void Initialise(ChatBaseCellData data)
		{
			if (data == null)
				return;

			// Checked before the confirmed case because a temporary message is also a
			// ChatCellMessageData and would otherwise fall into that branch.
			if (data is TemporaryChatCellMessageData tcmd)
			{
				HandleMessageData(tcmd);

				// Runs after HandleMessageData so it overrides the colours set there, dimming a
				// pending message to 70% alpha.
				m_ImgBubble.color = new Color(m_ImgBubble.color.r, m_ImgBubble.color.g, m_ImgBubble.color.b, 0.7f);
				m_TxtMessage.color = new Color(m_TxtMessage.color.r, m_TxtMessage.color.g, m_TxtMessage.color.b, 0.7f);
				m_Button.SetInteractable(true);

				// Only a timed-out pending message is pressable and shows the failed-to-send
				// marker; a pending message still waiting cannot be pressed.
				if (tcmd.TimedOut)
				{
					m_Button.SetInteractable(true);
					m_MessageFailedToSendTransform.gameObject.SetActive(true);
				}
				else
				{
					m_Button.SetInteractable(false);
					m_MessageFailedToSendTransform.gameObject.SetActive(false);
				}
			}
			else if (data is ChatCellMessageData cmd)
			{
				// The marker is cleared because this cell may have shown a timed-out message
				// before.
				m_MessageFailedToSendTransform.gameObject.SetActive(false);
				HandleMessageData(cmd);
			}
		}

		private void HandleMessageData(ChatCellMessageData data)
		{
			m_Data = data;
			name = m_Data.Id;
			// Uses the layout padding already present, which is the padding from this cell's
			// previous render; see CellWidth.
			SetOverrideMaxExtent(m_Data.ConversationWidth);

			//Set text
			m_TxtMessage.text = m_Data.Message.Message;
			m_TxtMessage.fontSize = Services.LibChatManager.ChatSettings.ChatFontSize;

			//Set colour
			Color c = m_Data.Member?.Color ?? Color.white;
			m_ImgBubble.color = c;
			m_TxtMessage.color = Panel_Chat.FindContrastColour(c);

			//Set layout coupled to player or not
			bool bIsPlayer = m_Data.Member != null && m_Data.Member.IsPlayer;
			if (bIsPlayer)
			{
				m_LayoutGroup.childAlignment = TextAnchor.MiddleRight;
				m_LayoutGroup.padding = m_PaddingRight;
				// Restores the left padding only if a left-side render has cached it earlier.
				if (m_HorizontalPaddingLeft.HasValue)
					m_HorizontalLayoutGroup.padding = new RectOffset(m_HorizontalPaddingLeft.Value, m_HorizontalLayoutGroup.padding.right, m_HorizontalLayoutGroup.padding.top, m_HorizontalLayoutGroup.padding.bottom);

				//Make sure interact state is correct
				m_Button.SetInteractable(AllowButtonInteractive());

				//Normal text
				m_TxtMessage.fontStyle = FontStyles.Normal;
			}
			else
			{
				m_LayoutGroup.childAlignment = TextAnchor.MiddleLeft;
				m_LayoutGroup.padding = m_PaddingLeft;

				// The value is cached once, before the first zeroing, so the zero is never stored
				// as the original.
				if (!m_HorizontalPaddingLeft.HasValue)
					m_HorizontalPaddingLeft = m_HorizontalLayoutGroup.padding.left;
				m_HorizontalLayoutGroup.padding = new RectOffset(0, m_HorizontalLayoutGroup.padding.right, m_HorizontalLayoutGroup.padding.top, m_HorizontalLayoutGroup.padding.bottom);

				//Make sure interactalbe state is correct
				m_Button.SetInteractable(false);
				m_TxtMessage.fontStyle = FontStyles.Normal;
			}

			// A deleted message overrides the side-specific state: no highlight, never pressable
			// even for the player, italic text at 60% alpha, and the delete icon instead of the
			// edit tag.
			if (m_Data.Message.Deleted)
			{
				m_ImgHighlight.color = Color.clear;
				m_Button.SetInteractable(false);
				m_TxtMessage.fontStyle = FontStyles.Italic;
				m_TxtMessage.color = new Color(m_TxtMessage.color.r, m_TxtMessage.color.g, m_TxtMessage.color.b, 0.6f);
				SetDeleteIcon(bIsPlayer);
			}
			else
			{
				// Reset highlight
				RefreshEditHighlight();

				// For a new message, always clear the icon.
				m_IconTransform.gameObject.SetActive(false);

				// Set the edit tag only if the message has been edited.
				m_EditTagTransform.gameObject.SetActive(m_Data.Message.Edited);
				if (m_Data.Message.Edited)
				{
					SetEditTag(bIsPlayer);
				}
			}

			// CellSize is used as the height; for example, 100 gives 1 - 5/100 = 0.95, so taller
			// cells shrink proportionally less on press.
			m_Button.m_PressScaleAmount = CalculateButtonScale(data.CellSize);

			// Both flags are cleared after the fade. Message.Animate is cleared even when no fade
			// ran, so a message animates at most once across rebinds.
			if (AnimateCell && m_Data.Message.Animate)
			{
				Animate();
				AnimateCell = false;
			}

			m_Data.Message.Animate = false;
		}

		public override void Refresh(bool colour)
		{
			if (colour)
			{
				// A colour-only refresh recolours from the member; otherwise the stored data is
				// rebound, and a temporary message still takes the temporary branch because its
				// runtime type is unchanged.
				m_ImgBubble.color = m_Data.Member.Color;
				m_TxtMessage.color = Panel_Chat.FindContrastColour(m_Data.Member.Color);
				return;
			}

			Initialise(m_Data);
		}

		public void SetOverrideMaxExtent(float conversationWidth) =>
			m_TxtMessage.OverrideMaxExtent = new Vector2(CellWidth(conversationWidth), 0);


		private void Animate()
		{
			// The earlier sequence is killed so two fades do not both drive the canvas alpha.
			m_AnimateSequence?.Kill();
			m_AnimateSequence = DOTween.Sequence();
			m_AnimationCanvas.alpha = 0;
			m_AnimateSequence.Append(m_AnimationCanvas.DOFade(1, 0.25f));
		}

		private static float CalculateButtonScale(float height)
		{
			return 1 - (5 / height);
		}

		/// <summary>
		/// For example, a width of 800 with left and right padding of 20 and 30 gives 800 - 20 - 30
		/// - 40 = 710.
		/// </summary>
		private float CellWidth(float conversationWidth)
		{
			RectOffset padding = m_LayoutGroup.padding;
			return conversationWidth - padding.left - padding.right - 40f;
		}

		/// <summary>
		/// Measures using the live text component, which is left at fontSize; HandleMessageData
		/// sets the font size again on the next bind.
		/// </summary>
		public float CellHeight(string message, int fontSize = 40)
		{
			m_TxtMessage.fontSize = fontSize;
			return m_TxtMessage.GetPreferredHeight(message, true);
		}

		public void OnButtonPressed()
		{
			m_Data.TriggerPress();
		}

		public void OnLongButtonPressed()
		{
			m_Data.TriggerDoublePress();
		}

		public void DisableButtonInteractive()
		{
			m_Button.SetInteractable(false);
		}

		/// <summary>
		/// Keeps the highlight and the icon in step with the data's Editing flag; the edit icon is
		/// only placed while editing.
		/// </summary>
		public void RefreshEditHighlight()
		{
			m_ImgHighlight.color = m_Data.Editing ? HighlightColour : Color.clear;

			// Show icon if editing.
			m_IconTransform.gameObject.SetActive(m_Data.Editing);

			if (m_Data.Editing)
			{
				SetEditIcon();
			}
		}

		/// <summary>
		/// A null timeout never allows replacing; zero allows it at any age; otherwise it is
		/// allowed while timeSince is below the timeout, e.g. a timeout of 300 allows 299 but not
		/// 300.
		/// </summary>
		private bool AllowReplace(ulong timeSince, ChatSettings settings)
		{
			return (m_Data.ChatThread.ReplaceTimeout != null && m_Data.ChatThread.ReplaceTimeout != 0 && timeSince < m_Data.ChatThread.ReplaceTimeout)
					|| (m_Data.ChatThread.ReplaceTimeout != null && m_Data.ChatThread.ReplaceTimeout == 0);
		}

		private bool AllowDelete(ulong timeSince, ChatSettings settings)
		{
			return (m_Data.ChatThread.DeleteTimeout != null && m_Data.ChatThread.DeleteTimeout != 0 && timeSince < m_Data.ChatThread.DeleteTimeout)
					|| (m_Data.ChatThread.DeleteTimeout != null && m_Data.ChatThread.DeleteTimeout == 0);
		}

		/// <summary>
		/// Returns false early when the thread grants neither right; otherwise it asks the thread
		/// whether the message's age still falls inside either window.
		/// </summary>
		private bool AllowButtonInteractive()
		{
			// User doesn't have permission to edit
			if (!m_Data.ChatThread.CanDelete && !m_Data.ChatThread.CanReplace)
			{
				return false;
			}

			ulong timeSince = m_Data.Message.TimeSince();
			ChatSettings chatSettings = new ChatSettings();

			return m_Data.ChatThread.CanReplaceSince(timeSince, chatSettings) || m_Data.ChatThread.CanDeleteSince(timeSince, chatSettings);
		}

		private void SetDeleteIcon(bool isPlayer)
		{
			// A deleted message shows only the delete icon, so the edit tag is hidden even if the
			// message was edited.
			m_EditTagTransform.gameObject.SetActive(false);
			
			// Replace sprite.
			m_IconImg.overrideSprite = m_SpriteDelete;
			m_IconTransform.gameObject.SetActive(true);

			// On the player's side the icon goes before the bubble and is anchored on its right
			// edge; on the other side it goes after the bubble and is anchored on its left edge.
			if (isPlayer)
			{
				m_IconTransform.SetAsFirstSibling();
				m_IconRectTransform.pivot = DeleteAnchorL;
				m_IconRectTransform.anchorMin = DeleteAnchorL;
				m_IconRectTransform.anchorMax = DeleteAnchorL;
			}
			else
			{
				m_IconTransform.SetAsLastSibling();
				m_IconRectTransform.pivot = DeleteAnchorR;
				m_IconRectTransform.anchorMin = DeleteAnchorR;
				m_IconRectTransform.anchorMax = DeleteAnchorR;
			}
		}

		private void SetEditIcon()
		{
			// A null override sprite brings back the image's own sprite, replacing any delete
			// sprite set by an earlier render.
			m_IconImg.overrideSprite = null;
			m_IconTransform.SetAsFirstSibling();
			m_IconRectTransform.pivot = DeleteAnchorL;
			m_IconRectTransform.anchorMin = DeleteAnchorL;
			m_IconRectTransform.anchorMax = DeleteAnchorL;
		}

		private void SetEditTag(bool isPlayer)
		{
			// The tag sits before the bubble for the player and after it for others, anchored to
			// the matching bottom corner.
			if (isPlayer)
			{
				m_EditTagTransform.SetAsFirstSibling();
				m_EditTextRectTransform.pivot = EditAnchorL;
				m_EditTextRectTransform.anchorMin = EditAnchorL;
				m_EditTextRectTransform.anchorMax = EditAnchorL;
			}
			else
			{
				m_EditTagTransform.SetAsLastSibling();
				m_EditTextRectTransform.pivot = Vector2.zero;
				m_EditTextRectTransform.anchorMin = Vector2.zero;
				m_EditTextRectTransform.anchorMax = Vector2.zero;
			}
		}
	}
}
