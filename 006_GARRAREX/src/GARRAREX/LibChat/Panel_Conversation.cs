using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using LibChat.API;
using UnityEngine;

namespace GARRAREX.LibChat
{
	/// <summary>
	/// The messaging screen: the thread list on one side, the open conversation on the other, and
	/// the new-thread choices (direct message or group) behind the create button.
	/// </summary>
	public class Panel_Conversation : Panel
	{
		[SerializeField] private ChatConversation m_Conversation;
		[SerializeField] private GARRAREXEnhancedScroller m_ThreadScroller;
		[SerializeField] private GameObject m_NewThreadPanel;
		[SerializeField] private GARRAREXButton m_BtnSettings;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtThreadName;

		private ChatThread m_ActiveThread;

		public Action OnExitPressed;
		public Action OnSettingsPressed;
		public Action<ThreadType> OnCreateThread;
		public Action<ThreadCell, int> OnThreadCellCreated;
		/// <summary>
		/// Asks the state for the next page of threads (1 further down the list).
		/// </summary>
		public Action<int> OnItineraryRequested;

		/// <summary>
		/// Set while a page of threads is being fetched, so the list asks for one page at a time.
		/// The state clears it when the page is in.
		/// </summary>
		public bool IsFetchingItinerary { get; set; }

		public ChatConversation Conversation => m_Conversation;
		public ChatThread ActiveThread => m_ActiveThread;

		public override ePanelLocation PanelLocation
		{
			get { return ePanelLocation.All; }
		}

		public void Initialise()
		{
			m_ThreadScroller.CellHandling = OnCellHandling;
			m_ThreadScroller.RequestAsyncData = OnRequestAsyncData;
			m_NewThreadPanel.SetActive(false);
			SetActiveThread(null);
		}

		/// <summary>
		/// A null list clears the thread list. scrollToPosition -1 leaves the list where it is.
		/// </summary>
		public void UpdateThreadScroller(List<iEnhancedScrollerCellInformation> threads, bool keepPosition, int scrollToPosition)
		{
			if (threads == null)
			{
				threads = new List<iEnhancedScrollerCellInformation>();
			}
			m_ThreadScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(threads);
			if (keepPosition)
			{
				m_ThreadScroller.ReloadKeepPosition(threads.Count);
			}
			else
			{
				m_ThreadScroller.Reload(threads.Count);
			}
			if (scrollToPosition >= 0)
			{
				m_ThreadScroller.JumpToData(scrollToPosition);
			}
		}

		/// <summary>
		/// The thread's cell while it is on screen; null otherwise.
		/// </summary>
		public ThreadCell GetThreadCell(string threadId)
		{
			var cells = m_ThreadScroller.ActiveCellViews;
			for (int i = 0; i < cells.Count; i++)
			{
				if (cells[i] is ThreadCell cell && cell.Thread != null && cell.Thread.Id == threadId)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Null closes the conversation side: no name and no settings button. A direct message is named by the friend
		/// in it, as its thread cell names it.
		/// </summary>
		public void SetActiveThread(ChatThread thread)
		{
			m_ActiveThread = thread;
			m_BtnSettings.gameObject.SetActive(thread != null);
			m_TxtThreadName.text = thread != null ? thread.Name : string.Empty;
			long friendId = thread != null && thread.ThreadType == ThreadType.DirectMessage ? thread.DirectMessageUsersId() : -1;
			if (friendId >= 0 && Brivator.FriendsManager.GetPerson(friendId.ToString()) is Brivator.Friend friend)
			{
				friend.GetNickname(() => { if (m_ActiveThread == thread) m_TxtThreadName.text = friend.Nickname; });
			}
			m_Conversation.SetThread(thread);
		}

		/// <summary>
		/// A renamed group's title takes its new name, as its settings' name does; a direct message keeps its friend's.
		/// </summary>
		public void OnThreadRenamed(ChatThread thread)
		{
			if (thread == m_ActiveThread && thread.ThreadType != ThreadType.DirectMessage)
			{
				m_TxtThreadName.text = thread.Name;
			}
		}

		public void OpenNewThreadPanel()
		{
			m_NewThreadPanel.SetActive(true);
		}

		public void CloseNewThreadPanel()
		{
			m_NewThreadPanel.SetActive(false);
		}

		private void OnCellHandling(EnhancedScrollerCellView cell, int index)
		{
			if (cell is ThreadCell threadCell)
			{
				OnThreadCellCreated.AttemptInvoke(threadCell, index);
			}
		}

		private void OnRequestAsyncData(Action<int> onReceived)
		{
			if (IsFetchingItinerary)
			{
				return;
			}
			IsFetchingItinerary = true;
			OnItineraryRequested.AttemptInvoke(1);
		}

		public void OnBtnExit()
		{
			OnExitPressed.AttemptInvoke();
		}

		public void OnBtnSettings()
		{
			OnSettingsPressed.AttemptInvoke();
		}

		public void OnBtnNewDirectMessage()
		{
			OnCreateThread.AttemptInvoke(ThreadType.DirectMessage);
		}

		public void OnBtnNewGroup()
		{
			OnCreateThread.AttemptInvoke(ThreadType.Group);
		}
	}
}
