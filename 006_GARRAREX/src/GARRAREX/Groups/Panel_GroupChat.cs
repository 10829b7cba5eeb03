using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Groups.Chat;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
	/// <summary>
	/// The group chat screen: the conversation (newest at the bottom), a loading banner, the
	/// connection banner and the input with its send button. A hidden message view measures the
	/// rows' heights.
	/// </summary>
	public class Panel_GroupChat : Panel
	{
		/// <summary>A bubble takes at most this share of the conversation's width.</summary>
		private const float BubbleWidthShare = 0.7f;

		[SerializeField] private GARRAREXEnhancedScroller m_Scroller;
		[SerializeField] private RectTransform m_Conversation;
		[SerializeField] private GroupChatMessage m_DummyMessage;
		[SerializeField] private GroupChatConnectionBanner m_ConnectionBanner;
		[SerializeField] private GameObject m_LoadingBanner;
		[SerializeField] private LKWDTMPInputField m_Input;

		public Action<EnhancedScrollerCellView, int> OnCellCreated;
		public Action<string> OnSendMessageAction;

		public float ConversationWidth { get; private set; }

		public GroupChatMessage DummyMessage => m_DummyMessage;

		public GroupChatConnectionBanner ConnectionBanner => m_ConnectionBanner;

		public override ePanelLocation PanelLocation => ePanelLocation.All;

		public void Initialise()
		{
			m_Scroller.CellHandling = HandleCell;
			if (m_DummyMessage != null)
			{
				m_DummyMessage.gameObject.SetActive(false);
			}
			ShowLoadingBanner(false);
			CalculateConversationWidth();
		}

		public void CalculateConversationWidth()
		{
			RectTransform rect = m_Conversation != null ? m_Conversation : (RectTransform)transform;
			ConversationWidth = rect.rect.width * BubbleWidthShare;
		}

		/// <summary>
		/// Shows the rows; a normal reload ends at the newest message, a history load keeps the
		/// rows the player was reading in place.
		/// </summary>
		public void Reload(List<iEnhancedScrollerCellInformation> data, bool instantScroll, bool isHistoricalLoad)
		{
			if (data == null)
			{
				return;
			}
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
			if (isHistoricalLoad)
			{
				m_Scroller.ReloadKeepPosition(data.Count);
				return;
			}
			m_Scroller.Reload(data.Count);
			if (data.Count > 0)
			{
				m_Scroller.JumpToData(data.Count - 1);
			}
		}

		public void ReloadKeepPosition(List<iEnhancedScrollerCellInformation> data)
		{
			if (data == null)
			{
				return;
			}
			m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
			m_Scroller.ReloadKeepPosition(data.Count);
		}

		public void ShowLoadingBanner(bool show)
		{
			if (m_LoadingBanner != null)
			{
				m_LoadingBanner.SetActive(show);
			}
		}

		public void OnBtnSend()
		{
			string text = m_Input != null ? m_Input.text : string.Empty;
			if (string.IsNullOrWhiteSpace(text))
			{
				return;
			}
			OnSendMessageAction.AttemptInvoke(text);
			m_Input.text = string.Empty;
		}

		private void HandleCell(EnhancedScrollerCellView cell, int index)
		{
			OnCellCreated.AttemptInvoke(cell, index);
		}
	}
}
