/*
 * A sidebar row that shows a friend's name with their apartment count and is selectable only when
 * that count is above zero. SetupFriendItem binds a friend and, if the friend's areas are not
 * loaded, requests apartment details one frame later, or on the next OnEnable if the row is
 * inactive. SetApartment and SetNickname rebuild the label as each piece of data arrives.
 */
using UnityEngine;
using System.Collections;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

namespace GARRAREX.UI
{
	public class FriendSidebarItem : EnhancedScrollerCellView
	{
		const string DefaultName = "...";
		[SerializeField]
		GARRAREXTextMeshProUGUI m_TxtFriend = default;
		[SerializeField]
		GameObject m_ImgSelected = default;
		[SerializeField]
		GARRAREXButton m_BtnSelected = default;

		public Friend FriendData { get; private set; }

		string m_aptString = DefaultName;
		string m_FriendName;

		System.Action<FriendSidebarItem> m_Callback = null;

		bool m_loadApartmentsOnEnable = false;

		void Awake()
		{
			m_ImgSelected.SetActive(false);
		}

		void OnEnable()
		{
			// Need to do this because availability endpoint response before OnEnable is called
			if (m_loadApartmentsOnEnable)
			{
				m_loadApartmentsOnEnable = false;
				FriendData.LoadApartmentDetails(SetApartment);
			}
		}

		void OnDisable()
		{
			ClearData();
		}

		public void SetupFriendItem(Friend friendData, System.Action<FriendSidebarItem> OnSelectedCallback)
		{
			ClearData();

			FriendData = friendData;
			m_BtnSelected.interactable = false;
			m_Callback = OnSelectedCallback;

			SetApartment(FriendData);

			if (!FriendData.HasLoadedAreas)
			{
				if (gameObject.activeInHierarchy)
				{
					StartCoroutine(LoadApartmentNextFrame());
				}
				m_loadApartmentsOnEnable = !gameObject.activeInHierarchy;
			}
		}

		public void CellSelected(bool state)
		{
			if (state)
			{
				m_BtnSelected.interactable = false;
			}
			else if (FriendData != null)
			{
				m_BtnSelected.interactable = FriendData.NumberApartments > 0;
			}

			m_ImgSelected.SetActive(state);
		}

		/// <summary>
		/// Ignores results for a different SouqaID, since the row may have been rebound. A count of
		/// -1 shows '...', 0 shows the localised 'Empty' text, and 3 shows '3', giving for example
		/// 'Name (3)'.
		/// </summary>
		private void SetApartment(Friend friend)
		{
			if (FriendData.SouqaID == friend.SouqaID)
			{
				switch (FriendData.NumberApartments)
				{
					case -1 :
						m_aptString = DefaultName;
						break;
					case 0 :
						m_aptString = Brivator.Localisation.GetText("Empty");
						break;
					default:
						m_aptString = FriendData.NumberApartments.ToString();
						break;
				}
	
				SetNickname();
			}
		}

		void SetNickname()
		{
			if (!string.IsNullOrEmpty(FriendData.Nickname))
			{
				m_FriendName = FriendData.ProcessedNickname;
			}
			else if (!DefaultName.Equals(m_FriendName))
			{
				// The placeholder check stops a repeat request while one is pending; SetNickname
				// passes itself as the callback.
				m_FriendName = DefaultName;
				FriendData.GetNickname(SetNickname);
			}

			string nameFormatted = ZString.Format("{0} ({1})", m_FriendName, ProcessedTextFactory.GetProcessedText(m_aptString, true, false).Text);

			m_TxtFriend.SetProcessedText(nameFormatted, null, false, null);
			// Rows with no apartments stay non-interactable and grey.
			m_BtnSelected.interactable = FriendData.NumberApartments > 0;
			m_TxtFriend.color = FriendData.NumberApartments > 0 ? Color.white : Color.grey;
		}

		public void OnBtnPressed()
		{
			m_Callback.AttemptInvoke(this);
		}

		/// <summary>
		/// Runs before rebinding and on disable. It clears the old friend's OnAptDetailsLoaded and
		/// the cached name, so the placeholder check starts afresh.
		/// </summary>
		void ClearData()
		{
			if (FriendData != null)
				FriendData.OnAptDetailsLoaded = null;

			m_FriendName = null;
		}

		IEnumerator LoadApartmentNextFrame()
		{
			yield return null;
			FriendData.LoadApartmentDetails(SetApartment);
		}
	}
}
