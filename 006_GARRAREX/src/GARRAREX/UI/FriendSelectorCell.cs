/*
 * A scroller cell that lists one friend's name and shows a gift icon or a selection marker
 * according to the style. Presses are reported, together with the friend, through OnPressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

namespace GARRAREX.UI
{
	public class FriendSelectorCell : EnhancedScrollerCellView
	{
		[SerializeField]
		GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField]
		GARRAREXButton m_Btn;
		[SerializeField]
		GameObject m_Gift;
		[SerializeField]
		GameObject m_Selector;
		[SerializeField]
		GameObject m_SelectorInner;
		
		public Action<Friend> OnPressed;

		Friend m_Friend;
		State_FriendSelector.Style m_Style;

		public void Initialise(Friend friend, State_FriendSelector.Style style, bool selected, Action<Friend> callback)
		{
			m_Friend = friend;
			m_Style = style;

			// Styles other than Gift and Selector show neither element.
			m_Gift.SetActive(m_Style == State_FriendSelector.Style.Gift);
			m_Selector.SetActive(m_Style == State_FriendSelector.Style.Selector);

			ToggleSelection(selected);

			if (!String.IsNullOrEmpty(friend.Nickname))
			{
				if (friend.ProcessedNickname != null)
				{
					// The processed nickname is preferred; the raw one is used only when none has
					// been made.
					m_TxtName.SetProcessedText(friend.ProcessedNickname, null, false, friend.Nickname);
				}
				else
				{
					m_TxtName.text = friend.Nickname;
				}
			}
			else
			{
				// Shows a placeholder until the nickname arrives. The callback checks m_Friend
				// because by then the scroller may have reused the cell for another friend.
				m_TxtName.text = "...";
				friend.GetNickname(
				() =>
				{
					if (m_TxtName != null && m_Friend == friend)
					{
						if (friend.ProcessedNickname != null)
						{
							m_TxtName.SetProcessedText(friend.ProcessedNickname, null, false, friend.Nickname);
						}
						else
						{
							m_TxtName.text = friend.Nickname;
						}
					}
				});
			}

			OnPressed = callback;
			// Disable the button if we 
			// - Don't have any friend data
			// - Don't have a callback to be used
			m_Btn.interactable = m_Friend != null && OnPressed != null;
		}

		public void ToggleSelection(bool state)
		{
			m_SelectorInner.SetActive(state);
		}
		public void ToggleSelection(List<Friend> friends)
		{
			// Counts as selected when the list contains this cell's friend, using the list's
			// equality check.
			ToggleSelection(friends.Contains(m_Friend));
		}


		public void OnBtnPressed()
		{
			OnPressed.AttemptInvoke(m_Friend);
		}

	}
}
