/*
 * Loads one person's profile and can then build their avatar, tracking progress in m_State.
 * LoadAvakinProfile looks the id up among friends, then strangers. If nothing is cached or the
 * cached profile needs refreshing, it requests the profile and ProfileLoadedCallback finishes the
 * work; otherwise it completes at once. Either way the combined profile delegate fires once and is
 * then cleared. Its first member, LoadProfileCallback, starts avatar creation when an avatar
 * callback is set.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Cysharp.Text;

namespace Brivator
{
	internal class ProfileAvakinLoader
	{
		// SETTINGS
		public enum eState
		{
			NoProfile,
			ProfileLoading,
			ProfileLoaded,
			AvakinLoading,
			AvakinLoaded
		};

		public enum eLoadType
		{
			Friend,
			Stranger
		};

		private Friend m_Friend = null;

		private string m_SouqaId = "";
		private string m_Setting = "";
		private Hub.LoadFriendsProfileCallback m_LoadProfileCallback = null;
		private AvakinController.FinishedCallback m_LoadAvakinCallback = null;
		private eState m_State = eState.NoProfile;
		private eLoadType m_LoadType = eLoadType.Friend;


		public eState State
		{
			get => m_State;
		}

		public eLoadType LoadType
		{
			get => m_LoadType;
		}

		public string SouqaId
		{
			get => m_SouqaId;
		}

		public Hub.LoadFriendsProfileCallback LoadedCallback
		{
			get => m_LoadProfileCallback;
			set => m_LoadProfileCallback = value;
		}

		public ProfileAvakinLoader(string lSouqaId, string lSettings = "")
		{
			m_SouqaId = lSouqaId;
			m_Setting = lSettings;
		}


		public void LoadAvakinProfile(Hub.LoadFriendsProfileCallback lProfileSuccessCallback, AvakinController.FinishedCallback lAvakinSuccessCallback)
		{
			LogService.Log("G - LOADAVAKINPROFILE");

			// Resetting to the internal handler drops any earlier subscriber, including one set
			// through LoadedCallback. Because delegates run in the order they were added, avatar
			// creation starts before the caller's profile callback runs.
			m_LoadProfileCallback = LoadProfileCallback;
			if (lProfileSuccessCallback != null)
			{
				m_LoadProfileCallback += lProfileSuccessCallback;
			}

			// A null avatar callback leaves any callback from an earlier call in place instead of
			// clearing it.
			if (lAvakinSuccessCallback != null)
			{
				m_LoadAvakinCallback = lAvakinSuccessCallback;
			}
			m_State = eState.ProfileLoading;

			m_Friend = FriendsManager.GetPerson(m_SouqaId);
			if (m_Friend == null)
			{
				// Anyone missing from the friends list counts as a stranger, even when no stranger
				// entry exists and m_Friend stays null.
				m_LoadType = eLoadType.Stranger;
				if (FriendsManager.IsStranger(m_SouqaId))
				{
					m_Friend = FriendsManager.GetStranger(m_SouqaId) as Friend;
				}
			}
			else
			{
				m_LoadType = eLoadType.Friend;
			}

			if (m_Friend == null || m_Friend.NeedsRefreshing())
			{
				LogService.Log("G - LOADAVAKINPROFILE GET PROFILE");
				IWebRequest models = WebServices.ProfileGet(m_SouqaId);
				models.OnFinished += ProfileLoadedCallback;
			}
			else
			{
				LogService.Log("G - LOADAVAKINPROFILE UPDATE NOT REQUIRED");
				m_State = eState.ProfileLoaded;
				if (m_LoadProfileCallback != null)
				{
					m_LoadProfileCallback(m_Friend);
					m_LoadProfileCallback = null;
				}
			}
		}

		private void ProfileLoadedCallback(IWebRequest lRequest)
		{
			LogService.Log("G - ProfileLoadedCallback CALLBACK");
			// Only WebRequestStatus.None counts as success. On failure m_State stays
			// ProfileLoading, but the callback below still fires with whatever m_Friend holds:
			// null for an unknown person, or the stale cached profile.
			if (lRequest.ResponseStatus == WebRequestStatus.None)
			{
				if (m_Friend == null)
				{
					// A fresh object is created only for unknown people; a cached person is
					// reloaded in place.
					m_Friend = new Friend();
				}
				m_Friend.LoadProfile(lRequest.ResponseData);
				m_State = eState.ProfileLoaded;
			}
			else
			{
				string lErrorDetail = lRequest.ExtractFirstResponseError();
				LogService.LogError(ZString.Format("Unable to get profile: {0} - {1}", lRequest.StatusCode, lErrorDetail));
			}

			if (m_LoadProfileCallback != null)
			{
				m_LoadProfileCallback(m_Friend);
				m_LoadProfileCallback = null;
			}
		}

		private void LoadProfileCallback(Friend lFriend)
		{
			if (m_LoadAvakinCallback != null)
			{
				// All three checks must pass before creating the avatar; otherwise the else branch
				// reports the failure.
				if (lFriend != null && lFriend.AvakinCount > 0 && lFriend.CurrentConfig != null)
				{
					lFriend.CurrentConfig.Config.AvakinCreate(AvakinController.eAvatarType.NonScene, m_SouqaId, m_Setting, "Default", 100, m_LoadAvakinCallback);
				}
				else
				{
					// No person, no avatar or no current config: the avatar callback gets null with
					// eStateProgress.None.
					m_LoadAvakinCallback(null, AvakinController.eStateProgress.None);
				}
			}
		}
	}
}
