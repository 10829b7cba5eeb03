/*
 * Fills a profile detail panel for one person, covering title, card, name, likes, location,
 * hashtag, picture, badge, info widgets and collection counts, and toggles the context buttons.
 * The badge, last-seen text, info widgets and collection counts are written only once the
 * asynchronous badge lookup completes. The profile picture is tracked through m_CurrentSouqaId:
 * each load first unloads the previous ID, the download callback ignores textures for any other
 * ID, and OnDestroy releases the picture. Button handlers forward to public Action fields that the
 * owning code assigns.
 */
using System;
using System.Collections.Generic;
using Valmetix;
using Inventory.Interfaces;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI {
	public class ProfileDetailPanel : MonoBehaviour {
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField]
		private ProfileCardWidget m_ProfileCardWidget;
		[SerializeField]
		private RawImage m_ImgProfile;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtFriendCode;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtLocation;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtHashTag;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtLikes;
		[SerializeField]
		private Image m_ImgLikes;
		[SerializeField]
		private GARRAREXButton m_BtnLikes;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtLastSeen;
		[SerializeField]
		private GARRAREXBadge m_Badge;
		[SerializeField]
		private GARRAREXImage m_ImgVerified;
		[SerializeField]
		private List<ProfileDetailWidget> m_InfoWidgets;
		[SerializeField]
		private GameObject m_CollectionStats;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtApartments;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtClothes;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtPetkins;

		[Header("Button Components")]
		[SerializeField]
		private GARRAREXButton m_BtnEdit;
		[SerializeField]
		private GARRAREXButton m_BtnReport;
		[SerializeField]
		private GARRAREXButton m_BtnAddFriend;
		[SerializeField]
		private GARRAREXButton m_BtnJoin;
		[SerializeField]
		private GARRAREXButton m_BtnMessage;
		[SerializeField]
		private GARRAREXButton m_BtnDirectMessage;
		[SerializeField]
		private GameObject m_BtnPending;
		[SerializeField]
		private GameObject m_BtnBlock;

		[SerializeField]
		private GameObject m_BtnUnblock;

		public Action OnLikePressed;
		public Action OnReportPressed;

		public Action OnBlockPressed;
		public GameObject ValmetixBlockButton => m_BtnBlock;

		public Action OnAddFriendPressed;
		public GARRAREXButton ButtonAddFriend => m_BtnAddFriend;

		public Action OnEditPressed;
		public Action OnJoinPressed;

		public Action OnMessagePressed;
		public Action OnDirectMessagePressed;
		public Action OnUnblockPressed;

		/// <summary>
		/// ID whose picture is registered with the image manager, with empty meaning none; it
		/// decides whether Initialise reloads and filters download callbacks.
		/// </summary>
		private string m_CurrentSouqaId = string.Empty;

		private void OnDestroy() {
			Cleanup();
		}

		public void Initialise(Person person) {
			bool isUser = person == Services.User;

			m_TxtTitle.text = Localisation.GetText(isUser ? "Profile_MyDetailTitle" : "Profile_DetailTitle");

			m_ProfileCardWidget.Setup(person);

			if (string.IsNullOrEmpty(person.Nickname)) {
				// The label is captured and checked in the callback, because Unity's overloaded
				// null check makes a destroyed label compare equal to null.
				GARRAREXTextMeshProUGUI labelInstance = m_TxtName;
				labelInstance.text = "...";

				person.GetNickname(delegate {
					if (labelInstance != null) {
						if (person.ProcessedNickname != null) {
							labelInstance.SetProcessedText(person.ProcessedNickname);
						} else {
							labelInstance.text = person.Nickname;
						}
					}
				});
			} else {
				if (person.ProcessedNickname != null) {
					m_TxtName.SetProcessedText(person.ProcessedNickname, null, false, person.Nickname);
				} else {
					m_TxtName.text = person.Nickname;
				}
			}

			UpdateLikes(person);

			m_TxtLocation.text = Localisation.GetText(("Country_{0}").F(person.Profile.Location)).ToUpper();
			m_TxtHashTag.text = ("#{0}").F(person.UserEntry.CurrentHashtag);

			// Reloads when the person differs from the tracked ID or no texture is shown yet.
			if (person.SouqaID != m_CurrentSouqaId || m_ImgProfile.texture == null) {
				LoadProfilePicture(person);
			}

			m_ImgVerified.gameObject.SetActive(isUser && Services.User.IsAgeVerified);

            // A failed badge lookup gives a null item, and the rest of this callback still runs.
            Services.Shop.GetItemAsync(person.UserEntry.CurrentBadgeId, future => {
                ShopItem item = future.IsSuccess ? future.Get() : null;
                
                m_Badge.Initialise(item, person.Exp.Level, 0);
                
                UpdateLastSeen(person);
                if (m_InfoWidgets != null) {
                    // Widgets are filled by fixed index from 0 to 7; SetInfoWidget skips any index
                    // the list doesn't have.
                    SetInfoWidget(0, person.Profile.FriendCount.ToString(), Localisation.GetText("FriendsTitle").ToUpper());
                    SetInfoWidget(1, GetTimeFromCreated(person), Localisation.GetText("MemberFor").ToUpper());
                    SetInfoWidget(2, GetHitText(person), Localisation.GetText("ProfileHits").ToUpper());

                    SetInfoWidget(3, Localisation.GetText(person.Details.Mood.ToString()), Localisation.GetText("ProfileTitleMood").ToUpper());
                    SetInfoWidget(4, Localisation.GetText(("FriendFinder_Hobbies_{0}").F(person.Details.FaveHobby.ToString())), Localisation.GetText("ProfileTitleHobbies").ToUpper());
                    SetInfoWidget(5, Localisation.GetText(("FriendFinder_Music_{0}").F(person.Details.FaveMusic.ToString())), Localisation.GetText("ProfileTitleMusic").ToUpper());
                    SetInfoWidget(6, Localisation.GetText(("FriendFinder_Fashion_{0}").F(person.Details.FaveFashion.ToString())), Localisation.GetText("ProfileTitleFashion").ToUpper());
                    SetInfoWidget(7, Localisation.GetText(("FriendFinder_Films_{0}").F(person.Details.FaveFilm.ToString())), Localisation.GetText("ProfileTitleFilm").ToUpper());
                }
                
                SetCollectionValues(person.Collection.Apartments, person.Collection.Clothes, person.Collection.Petkins);
            });
		}

		public void SetFriendCode(bool state) {
			// Always shows the signed-in user's code, whichever profile is displayed.
			m_TxtFriendCode.text = ("{0}:\n<size=28>{1}</size>").F(Localisation.GetText("FriendCode"), Services.User.FriendCode);
			m_TxtFriendCode.gameObject.SetActive(state);
		}

		public void UpdateLastSeen(Person person) {
			// The user's own profile always reads Online; other people who are not Friend objects
			// get empty text.
			if (person.SouqaID != Services.User.SouqaID) {
				var friend = person as Friend;

				if (friend == null) {
					m_TxtLastSeen.text = string.Empty;
				} else if (friend.Online) {
					m_TxtLastSeen.text = ("<color=#00ff96ff>{0}</color>").F(Localisation.GetText("Online"));
				} else {
					m_TxtLastSeen.text = ("{0} {1}").F(Localisation.GetText("LastSeenTitle"), ("<color=#ffffff80>{0}</color>").F(friend.LastSeenString));
				}
			} else {
				m_TxtLastSeen.text = ("<color=#00ff96ff>{0}</color>").F(Localisation.GetText("Online"));
			}
		}

		public void UpdateLikes(Person person) {
			// Liking is disabled on one's own profile, where the liked icon is always shown; for
			// friends the icon follows LikedByUser, and it is hidden for everyone else.
			m_BtnLikes.enabled = person.SouqaID != Services.User.SouqaID;
			m_TxtLikes.text = person.Profile.Likes.ToString();

			var friend = person as Friend;
			if (friend != null) {
				m_ImgLikes.gameObject.SetActive(friend.LikedByUser);
			} else {
				if (person.SouqaID == Services.User.SouqaID) {
					m_ImgLikes.gameObject.SetActive(true);
				} else {
					m_ImgLikes.gameObject.SetActive(false);
				}
			}
		}

		public void ToggleCollectionValues(bool state) {
			m_CollectionStats.SetActive(state);
		}

		private void SetCollectionValues(int apartments, int clothes, int petkins) {
			m_TxtApartments.text = apartments.ToString();
			m_TxtClothes.text = clothes.ToString();
			m_TxtPetkins.text = petkins.ToString();
		}

		public void ToggleFriendBasedButtons(State_Profile.ContextButtons buttons) {
			// Each flag bit controls one button; for example, Edit|Report shows those two buttons
			// and hides the other seven.
			m_BtnEdit.gameObject.SetActive((buttons & State_Profile.ContextButtons.Edit) != State_Profile.ContextButtons.None);
			m_BtnReport.gameObject.SetActive((buttons & State_Profile.ContextButtons.Report) != State_Profile.ContextButtons.None);
			m_BtnAddFriend.gameObject.SetActive((buttons & State_Profile.ContextButtons.AddFriend) != State_Profile.ContextButtons.None);
			m_BtnJoin.gameObject.SetActive((buttons & State_Profile.ContextButtons.Join) != State_Profile.ContextButtons.None);
			m_BtnMessage.gameObject.SetActive((buttons & State_Profile.ContextButtons.Message) != State_Profile.ContextButtons.None);
			m_BtnDirectMessage.gameObject.SetActive((buttons & State_Profile.ContextButtons.DirectMessage) != State_Profile.ContextButtons.None);
			m_BtnPending.gameObject.SetActive((buttons & State_Profile.ContextButtons.RequestSent) != State_Profile.ContextButtons.None);
			m_BtnUnblock.gameObject.SetActive((buttons & State_Profile.ContextButtons.Unblock) != State_Profile.ContextButtons.None);
			m_BtnBlock.gameObject.SetActive((buttons & State_Profile.ContextButtons.Block) != State_Profile.ContextButtons.None);
		}

		private void SetInfoWidget(int index, string value, string title) {
			if (index < m_InfoWidgets.Count) {
				m_InfoWidgets[index].Initialise(value, title);
			}
		}

		/// <summary>
		/// DateRegistered is read as seconds since 1970, and the elapsed time added to
		/// DateTime.MinValue gives calendar parts. For example, 400 days is year 2, 5 February, so
		/// years = 1 and the result is "1 Year". A value of 0 or less returns "...".
		/// </summary>
		private static string GetTimeFromCreated(Person person) {
			string elapsedText = "...";
			if (person.Profile.DateRegistered > 0L) {
				DateTime registered = new DateTime(1970, 1, 1).AddSeconds(person.Profile.DateRegistered);
				TimeSpan timeSpan = WebServices.ServerTime - registered;
				DateTime elapsedDate = DateTime.MinValue + timeSpan;
				int years = elapsedDate.Year - 1;
				int months = elapsedDate.Month - 1;
				int days = elapsedDate.Day - 1;
				if (years > 0) {
					elapsedText = ("{0} {1}").F(years, (years != 1) ? Localisation.GetText("Years") : Localisation.GetText("Year"));
				} else if (months > 0) {
					elapsedText = ("{0} {1}").F(months, (months != 1) ? Localisation.GetText("Months") : Localisation.GetText("Month"));
				} else {
					elapsedText = ("{0} {1}").F(days, (days != 1) ? Localisation.GetText("Days") : Localisation.GetText("Day"));
				}
			}
			return elapsedText;
		}

		private static string GetHitText(Person person) {
			// For example, 999 gives "999", 1499 rounds to "1k", 999600 rounds to "1000k", and
			// anything from 1,000,000 up gives "> 1 m".
			if (person.Profile.Hits < 1000) {
				return person.Profile.Hits.ToString();
			}
			if (person.Profile.Hits >= 1000 && person.Profile.Hits < 1000000) {
				float thousands = Mathf.Round(person.Profile.Hits / 1000f);
				return ("{0}k").F(thousands);
			}
			return "> 1 m";
		}

		public void Cleanup() {
			RemoveProfilePicture();
		}

		private void RemoveProfilePicture() {
			AnimatedProfilePicture.OnRemoveProfile(m_ImgProfile);
			UnloadProfilePicture();

			// After unloading, the texture is cleared and the image hidden, so a later Initialise
			// sees a null texture and reloads.
			m_ImgProfile.texture = null;
			m_ImgProfile.gameObject.SetActive(false);
		}

		private void UnloadProfilePicture() {
			// Unregisters this panel's callback for the tracked ID, then clears the ID so repeated
			// calls do nothing.
			if (!string.IsNullOrEmpty(m_CurrentSouqaId)) {
				if (Services.ProfileImgManager != null) {
					Services.ProfileImgManager.Unload(this, m_CurrentSouqaId, OnProfilePictureDownloadedCallback);
				}

				m_CurrentSouqaId = string.Empty;
			}
		}

		public void LoadProfilePicture(Person person) {
			AnimatedProfilePicture.OnLoadProfile(m_ImgProfile, person?.CleanSouqaID);
			UnloadProfilePicture();

			if (person != null) {
                m_CurrentSouqaId = person.CleanSouqaID;
                // The image stays hidden unless Load returns true, in which case the manager's
                // default picture is shown at once; the download callback can replace it later.
                m_ImgProfile.gameObject.SetActive(false);

                if (Services.ProfileImgManager.Load(this, person.CleanSouqaID, OnProfilePictureDownloadedCallback, ProfileImgData.eSize.x128)) {
                    m_ImgProfile.texture = Valmetix.AnimatedProfilePicture.Pick(m_ImgProfile, Services.ProfileImgManager.GetDefaultPicture());
                    m_ImgProfile.gameObject.SetActive(true);
                }
            }
		}

		private void OnProfilePictureDownloadedCallback(string userID, Texture2D texture) {
			// Null textures and textures for an ID other than the current one are ignored, so a
			// late download for a previous person can't overwrite the picture.
			if (texture != null && !string.IsNullOrEmpty(m_CurrentSouqaId)) {
				if (userID == m_CurrentSouqaId) {
					m_ImgProfile.texture = Valmetix.AnimatedProfilePicture.Pick(m_ImgProfile, texture);
					m_ImgProfile.gameObject.SetActive(true);
				}
			}
		}

		public void OnBtnLike() {
			OnLikePressed.AttemptInvoke();
		}

		public void OnBtnReport() {
			OnReportPressed.AttemptInvoke();
		}

		public void OnBtnBlock() {
			OnBlockPressed.AttemptInvoke();
		}

		public void OnBtnAddFriend() {
			OnAddFriendPressed.AttemptInvoke();
		}

		public void OnBtnEdit() {
			OnEditPressed.AttemptInvoke();
		}

		public void OnBtnJoin() {
			OnJoinPressed.AttemptInvoke();
		}

		public void OnBtnMessage() {
			OnMessagePressed.AttemptInvoke();
		}

		public void OnBtnDirectMessage() {
			OnDirectMessagePressed.AttemptInvoke();
		}

		public void OnBtnUnblock() {
			OnUnblockPressed.AttemptInvoke();
		}
	}
}
