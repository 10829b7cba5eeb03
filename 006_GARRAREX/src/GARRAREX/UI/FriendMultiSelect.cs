/*
 * Drives the header of a friends list. It shows a localised count of friends, pending or blocked
 * entries, a selection count, and the group action and unselect buttons, whose presses are
 * forwarded to the public callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using static State_Friends;

namespace GARRAREX.UI
{
	public class FriendMultiSelect : MonoBehaviour
	{
		public System.Action<bool> OnToggleVisibiliy;
		public System.Action OnGroupAction;
		public System.Action OnUnselectAction;

		[SerializeField]
		GARRAREXTextMeshProUGUI m_TxtFriendCount;
		[SerializeField]
		GARRAREXTextMeshProUGUI m_TxtSelectionCount;
		[Header("Action Button")]
		[SerializeField]
		GameObject m_BtnAction;
		[SerializeField]
		GARRAREXTextMeshProUGUI m_BtnText;
		[SerializeField]
		GARRAREXImage m_BtnIcon;
		[Header("Unselect Button")]
		[SerializeField]
		GameObject m_BtnUnselect;

		/// <summary>
		/// Uses singular text for exactly 1, and plural text with &lt;FRIENDS&gt; replaced by the
		/// count for anything else. A ButtonType without a case hides the label, while the listed
		/// cases only set text and do not change the label's active state.
		/// </summary>
		public void SetCount(int count, ButtonType type)
		{
			switch (type)
			{
				case ButtonType.Friend:
					{
						m_TxtFriendCount.text = count == 1 ? LocalisationKeys.FriendsFriendCountSingle.Localise() : LocalisationKeys.FriendsFriendCountPlural.LocaliseWithReplacement("<FRIENDS>", count.ToString());
						break;
					}
				case ButtonType.Pending:
					{
						m_TxtFriendCount.text = count == 1 ? LocalisationKeys.FriendsReceivedCountSingle.Localise() : LocalisationKeys.FriendsReceivedCountPlural.LocaliseWithReplacement("<FRIENDS>", count.ToString());
						break;
					}
				case ButtonType.Blocked:
					{
						m_TxtFriendCount.text = count == 1 ? LocalisationKeys.FriendsBlockedCountSingle.Localise() : LocalisationKeys.FriendsBlockedCountPlural.LocaliseWithReplacement("<FRIENDS>", count.ToString());
						break;
					}
				default:
					{
						m_TxtFriendCount.gameObject.SetActive(false);
						break;
					}
			}
		}

		/// <summary>
		/// Zero hides the label and both buttons. One shows the label but keeps both buttons
		/// hidden. From 2 up (for example 3), the label and both buttons are shown.
		/// </summary>
		public void SelectionCount(int count)
		{
			if (count == 0)
			{
				m_TxtSelectionCount.gameObject.SetActive(false);
				m_BtnAction.SetActive(false);
				m_BtnUnselect.SetActive(false);
				return;
			}

			m_TxtSelectionCount.gameObject.SetActive(true);
			m_TxtSelectionCount.text = $"({LocalisationKeys.FriendsSelected.LocaliseWithReplacement("<TOTAL>", count.ToString())})";

			m_BtnAction.SetActive(count > 1);
			m_BtnUnselect.SetActive(count > 1);
		}

		/// <summary>
		/// Only acts for two or more entries, switching the button to the localised group actions
		/// text in a fixed colour and hiding its icon; shorter lists leave the button as it was.
		/// </summary>
		public void UpdateButtonOptions(List<FriendFriendCellDataWrapper> newList)
		{
			int displayCount = newList.Count;

			if (displayCount >= 2)
			{
				m_BtnText.text = Brivator.Localisation.GetText("Friends_GroupActions");
				m_BtnText.color = new Color(0f, 1f, 0.59f);
				m_BtnIcon.gameObject.SetActive(false);
			}
		}

		public void OnBtnGroupActionPressed()
		{
			OnGroupAction.AttemptInvoke();
		}

		public void OnBtnUnselectPressed()
		{
			OnUnselectAction.AttemptInvoke();
		}

	}
}
