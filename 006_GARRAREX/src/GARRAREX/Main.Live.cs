using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX.DailyBonus;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Main's hold on the live scene's object groups (life, live, edit and actor objects), the
	/// player's avatar in it, the daily bonus of the session and the data the player changed.
	/// </summary>
	public partial class Main
	{
		const string k_DailyBonusSpinner = "LoadDailyBonus";

		[SerializeField] private GameObject m_LifeObjectsContainer;
		[SerializeField] private GameObject m_EditObjectsContainer;
		/// <summary>How far the avatar walks in from its spawn point, along the spawn's facing.</summary>
		[SerializeField] private float m_EntryWalkDistance = 1.5f;
		/// <summary>Where the front-end camera moves while the daily bonus rect shows.</summary>
		[SerializeField] private Vector3 m_AvakinCameraOffset = new Vector3(0f, 0f, -0.5f);

		bool m_AvakinCameraOffsetApplied;

		/// <summary>Each change of the player's data counts up; a reader is dirty until it has seen the latest count.</summary>
		static int s_DataVersion;
		static readonly Dictionary<string, int> s_DataVersionSeen = new Dictionary<string, int>();

		/// <summary>The daily bonus weeks of this session; null until LoadDailyBonus has an answer.</summary>
		public DailyBonusData BonusData { get; private set; }

		/// <summary>True while the live scene's objects are shown.</summary>
		public bool LiveSceneActive => LiveObjectsEnabled;

		/// <summary>
		/// Asks the server for the daily bonus weeks. The answer replaces BonusData (a failed answer
		/// keeps the old one) and takes down the "LoadDailyBonus" spinner when one is up.
		/// </summary>
		public void LoadDailyBonus()
		{
			WebServices.DailyBonusGet().OnFinished = lRequest =>
			{
				if (lRequest.IsSuccess && lRequest.ResponseData != null)
				{
					BonusData = new DailyBonusData(lRequest.ResponseData);
					DailyBonusData.OnRefreshAction?.Invoke();
				}
				else
				{
					LogService.LogWarning("Daily bonus could not be loaded: " + lRequest.ResponseStatus);
				}
				Services.UIManager.PopSpinner(k_DailyBonusSpinner);
			};
		}

		public bool IsDailyBonusAvailable()
		{
			return BonusData != null && BonusData.BonusAvailable;
		}

		/// <summary>
		/// Once the main scene is loaded: checks every minute whether the server's day (UTC) has
		/// turned, and then loads the new day's daily bonus.
		/// </summary>
		public void InitTimerUpdate()
		{
			StartCoroutine(DayTimerUpdate());
		}

		IEnumerator DayTimerUpdate()
		{
			var wait = new WaitForSecondsRealtime(60f);
			DateTime day = WebServices.ServerTime.Date;
			while (true)
			{
				yield return wait;
				if (WebServices.ServerTime.Date != day)
				{
					day = WebServices.ServerTime.Date;
					LoadDailyBonus();
				}
			}
		}

		/// <summary>Pushes the daily bonus state over the current one; onClose runs when it closes.</summary>
		public void ShowDailyBonus(Action onClose = null)
		{
			if (BonusData == null)
			{
				onClose?.Invoke();
				return;
			}
			Services.GameStateManager.Push<State_DailyBonus>(new DailyBonusSetup(BonusData) { OnCloseAction = onClose });
		}

		/// <summary>Sets one value of the session's user data.</summary>
		public void ChangeUserData(string key, object value)
		{
			if (UserData == null)
			{
				UserData = new Dictionary<string, object>();
			}
			UserData[key] = value;
		}

		/// <summary>The player changed his nickname: every reader of his data is dirty again.</summary>
		public static void NicknameChanged()
		{
			s_DataVersion++;
		}

		/// <summary>True once for a reader after each change of the player's data.</summary>
		public static bool IsDataDirty(string key)
		{
			s_DataVersionSeen.TryGetValue(key, out int lSeen);
			s_DataVersionSeen[key] = s_DataVersion;
			return lSeen != s_DataVersion;
		}

		public static void Quit()
		{
			Application.Quit();
		}

		public void EnableLifeObjects(bool enabled)
		{
			if (m_LifeObjectsContainer != null)
			{
				m_LifeObjectsContainer.SetActive(enabled);
			}
		}

		public void EnableLiveObjects(bool enabled)
		{
			SetLiveObjectsEnabled(enabled);
		}

		public void EnableEditObjects(bool enabled)
		{
			if (m_EditObjectsContainer != null)
			{
				m_EditObjectsContainer.SetActive(enabled);
			}
		}

		public void EnableActorObjects(bool enabled)
		{
			GetActorObjectsRoot().gameObject.SetActive(enabled);
		}

		public void AddGameObjectToActorObjectsHierarchy(GameObject go)
		{
			go.transform.SetParent(GetActorObjectsRoot(), true);
		}

		/// <summary>Leaves the apartment editor: the edit objects go away and the live scene comes back.</summary>
		public void EditApartmentToLiveMode()
		{
			EnableEditObjects(false);
			EnableLiveObjects(true);
			AppState = eAppState.Live;
			// The editor TransitionToEditMode pushed ends, and the HUD the drawer hid for it shows again.
			Services.GameStateManager.Pop();
			Services.UILiveHUD.Display(true);
			Services.UILiveHUD.DisplayNullIndicator(true);
		}

		/// <summary>Puts the player's avatar back on its spawn point at once.</summary>
		public void ForceResetLiveAvakin()
		{
			if (Services.LifeClient.LiveAvatar == null)
			{
				return;
			}
			ResetAvatarPosition(out Vector3 lPosition, out Vector3 lEuler);
			Services.LifeClient.LiveAvatar.transform.SetPositionAndRotation(lPosition, Quaternion.Euler(lEuler));
			Services.LifeClient.LiveAvatar.ResetImmediate();
		}

		/// <summary>
		/// Destroys the player's live avatar. False when there was none: it may still be
		/// generating.
		/// </summary>
		public bool LiveAvatarCleanUp()
		{
			if (Services.LifeClient.LiveAvatar == null)
			{
				return false;
			}
			Destroy(Services.LifeClient.LiveAvatar.gameObject);
			Services.LifeClient.LiveAvatar = null;
			return true;
		}

		/// <summary>The spawn point of the scene: the apartment's scene root, or the world origin without one.</summary>
		public static void ResetAvatarPosition(out Vector3 spawnPosition, out Vector3 faceEuler)
		{
			GameObject lRoot = Services.Ref.Apartment.Exists ? Services.Apartment.sceneRoot : null;
			spawnPosition = lRoot != null ? lRoot.transform.position : Vector3.zero;
			faceEuler = lRoot != null ? lRoot.transform.rotation.eulerAngles : Vector3.zero;
		}

		/// <summary>Moves the position in from the spawn point along its facing; false when there is nothing to walk.</summary>
		public static bool OffsetAvatarPosition(ref Vector3 position)
		{
			float lDistance = Services.Main.m_EntryWalkDistance;
			if (lDistance <= 0f)
			{
				return false;
			}
			ResetAvatarPosition(out Vector3 lSpawn, out Vector3 lEuler);
			position += Quaternion.Euler(lEuler) * Vector3.forward * lDistance;
			return true;
		}

		/// <summary>Moves the front-end camera by the offset while state is true, and back when false.</summary>
		public void SetAvakinCameraOffset(bool state)
		{
			Camera lCamera = Camera.main;
			if (lCamera == null || m_AvakinCameraOffsetApplied == state)
			{
				return;
			}
			m_AvakinCameraOffsetApplied = state;
			lCamera.transform.localPosition += state ? m_AvakinCameraOffset : -m_AvakinCameraOffset;
		}
	}
}
