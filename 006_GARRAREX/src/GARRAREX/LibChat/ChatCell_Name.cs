/*
 * Renders the header above a run of messages. The time stamp is always shown. For another member,
 * a profile-picture button and a user name are shown left-aligned; for the player, both are hidden
 * and the row is right-aligned. Initialise calls Cleanup before replacing the data, which unloads
 * the picture and removes the name listener added for the previous member, so a reused cell never
 * receives another member's name. A name that has not loaded yet is shown empty and filled in when
 * the member raises OnNameUpdated.
 */
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.LibChat
{
	public class ChatCell_Name : ChatCell_Base
	{
		[Header("Main Components")]
		[SerializeField]
		private GARRAREXButton m_BtnProfile;
		[SerializeField]
		private GARRAREXProfilePicture m_ImgProfile;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtUserName;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtTime;

		[Header("Layout Components")]
		[SerializeField]
		private HorizontalLayoutGroup m_LayoutGroup;
		[SerializeField]
		private RectOffset m_PaddingLeft;
		[SerializeField]
		private RectOffset m_PaddingRight;

		private ChatCellNameData m_Data;

		public override void Initialise(ChatBaseCellData data)
		{
			// Must run before m_Data is replaced, since Cleanup unsubscribes from the previous
			// member.
			Cleanup();

			if (data != null)
			{
				if (data is ChatCellNameData ncd)
				{
					m_Data = ncd;
					name = m_Data.Id;

					m_TxtUserName.fontSize = Services.LibChatManager.ChatSettings.NameFontSize;

					//Set time stamp
					SetTime();

					//If the user is the current user than no need for a profile pic
					if (m_Data.ChatMember != null && m_Data.ChatMember.IsPlayer)
					{
						m_BtnProfile.gameObject.SetActive(false);
						m_TxtUserName.gameObject.SetActive(false);
						m_LayoutGroup.childAlignment = TextAnchor.MiddleRight;
						m_LayoutGroup.padding = m_PaddingRight;

						// The profile image is moved last even though the button is hidden, so the
						// player's row keeps a consistent child order.
						m_ImgProfile.transform.SetAsLastSibling();
						m_BtnProfile.SetInteractable(false);
						return;
					}

					m_BtnProfile.gameObject.SetActive(true);
					m_TxtUserName.gameObject.SetActive(true);

					//Load in profile picture
					LoadProfilePicture();

					//Load in username
					LoadUserName();

					m_LayoutGroup.childAlignment = TextAnchor.MiddleLeft;
					m_LayoutGroup.padding = m_PaddingLeft;

					//Fix the alignment
					m_ImgProfile.transform.SetAsFirstSibling();
					m_BtnProfile.SetInteractable(true);
				}
			}
		}

		private void SetTime()
		{
			// The short time format follows the current culture.
			m_TxtTime.text = m_Data.Time.ToShortTimeString();
		}

		private void LoadUserName()
		{
			//Username will be loaded async, default to an empty string
			if (m_Data.ChatMember == null)
			{
				SetUserName("");
			}
			else if (string.IsNullOrEmpty(m_Data.ChatMember.UserName))
			{
				SetUserName("");

				//Listen for name loaded
				m_Data.ChatMember.OnNameUpdated += SetUserName;
			}
			else
			{
				SetUserName(m_Data.ChatMember.UserName, m_Data.ChatMember.ProcessedUserName);
			}
		}

		private void SetUserName(string userName, string processedName = null)
		{
			// A processed name is applied together with the raw name; without one, the raw name is
			// set as plain text.
			if (processedName != null)
			{
				m_TxtUserName.SetProcessedText(processedName, null, false, userName);
			}
			else
			{
				m_TxtUserName.text = userName;
			}
		}

		private void LoadProfilePicture()
		{
			if (m_Data.ChatMember != null)
			{
				m_ImgProfile.gameObject.SetActive(true);

				//Show loading spinner then grab the profile
				if (m_Data.ChatMember.UserId.HasValue == false)
					m_ImgProfile.LoadDefault();
				else
					m_ImgProfile.Load(m_Data.ChatMember.UserId.ToString(), ProfileImgData.eSize.x64);
			}
			else
			{
				m_ImgProfile.gameObject.SetActive(false);
			}
		}

		public void OnBtnPressed()
		{
			//Open mini profile
			if (m_Data?.ChatMember != null)
			{
				// Without a member or a user id, the press does nothing.
				if (m_Data.ChatMember.UserId.HasValue)
				{
					string userId = m_Data.ChatMember.UserId.ToString();
					Services.GameStateManager.Push<State_Profile>(userId);
				}
			}
		}

		protected override void Cleanup()
		{
			m_ImgProfile.Unload();
			
			//Remove the listener
			if (m_Data?.ChatMember?.OnNameUpdated != null)
			{
				m_Data.ChatMember.OnNameUpdated -= SetUserName;
			}
		}
	}
}
