// Hub is Brivator.Hub; files outside Brivator that do not import it name it bare.
global using Hub = Brivator.Hub;
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Session;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The account's front door: e-mail, password and platform links, log-out, the profile's free
	/// texts, the game-play data sent with invites, the player's "Hub_" challenges, the build's
	/// platform and the links the maintenance panel opens.
	/// </summary>
	public static partial class Hub
	{
		public delegate void OnSuccessCallback(bool success);

		public const int MinimumUsernameLength = 3;
		public const int MaximumUsernameLength = 20;

		const string ChallengesKey = "hub_challenges";
		const string DiscordURL = "https://example.com/discord";
		const string TwitterURL = "https://example.com/twitter";
		const string StatusURL = "https://example.com/status";
		const string StoreURL = "https://example.com/download";

		static HashSet<string> s_Challenges;

		/// <summary>Friends may be invited to the player's room.</summary>
		public static bool AllowInvites { get; set; } = true;
		public static bool AmazonBuild => false;
		public static bool SteamBuild => Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;

		/// <summary>Where the player is in the game, sent with invites (LifeClient sets it).</summary>
		public static Dictionary<string, object> GameData { get; private set; }
		public static bool HasSetGameData => GameData != null;
		public static string LatestAppVersion { get; private set; } = string.Empty;

		public static void SetGamePlayData(Dictionary<string, object> data)
		{
			GameData = data;
		}

		/// <summary>Takes this platform's entry of the configuration's LatestVersion ({"android": "2.30.0", …}).</summary>
		public static void SetLatestAppVersion(Dictionary<string, object> entries)
		{
			if (entries != null && entries.GetValidEntry(GetDevicePlatform(), out string version))
			{
				LatestAppVersion = version;
			}
		}

		/// <summary>"ios", "android", "amazon" or "steam": the key platform tables are read with.</summary>
		public static string GetDevicePlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return "ios";
				case RuntimePlatform.Android:
					return AmazonBuild ? "amazon" : "android";
				default:
					return "steam";
			}
		}

		public static string GetPlatformName() => GetDevicePlatform();

		/// <summary>Seconds before another picture may be taken after the outcome named.</summary>
		public static float GetPictureServiceCooldownTime(string outcome)
		{
			return outcome != null && outcome.EndsWith("Fail", StringComparison.Ordinal) ? 5f : 30f;
		}

		/// <summary>Bots have no player account: their ids are not positive numbers.</summary>
		public static bool IsDratavanBot(string id) => !long.TryParse(id, out long number) || number <= 0;

		public static bool IsSouqaBot(string id) => IsDratavanBot(id);

		static HashSet<string> Challenges
		{
			get
			{
				if (s_Challenges == null)
				{
					s_Challenges = new HashSet<string>(PlayerPrefs.GetString(ChallengesKey, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
				}
				return s_Challenges;
			}
		}

		public static bool IsChallengeComplete(string challenge) => Challenges.Contains(challenge);

		/// <summary>Marks a challenge done (kept in PlayerPrefs; save writes them at once).</summary>
		public static void CompleteChallenge(string challenge, bool save = false)
		{
			if (Challenges.Add(challenge))
			{
				PlayerPrefs.SetString(ChallengesKey, string.Join(",", Challenges));
				if (save)
				{
					PlayerPrefs.Save();
				}
			}
		}

		/// <summary>False once ImmediateDeviceDateTimeCheck found the device clock too far from the server's.</summary>
		public static bool m_DeviceTimeValid = true;
		/// <summary>False when the login stopped on an invalid device clock.</summary>
		public static bool m_LoginDeviceTimeValid = true;

		/// <summary>Warns when the device clock is more than five minutes from the server's.</summary>
		public static void ImmediateDeviceDateTimeCheck()
		{
			m_DeviceTimeValid = true;
			if (PerfMetrics.HasServerTime && Math.Abs((DateTime.UtcNow - WebServices.ServerTime).TotalMinutes) > 5)
			{
				m_DeviceTimeValid = false;
				LogService.LogWarning("Device clock differs from the server's: " + DateTime.UtcNow + " / " + WebServices.ServerTime);
			}
		}

		/// <summary>Whether the no-IDFA popup may show (the configuration's "NO_IDFA"; off when it is absent).</summary>
		public static bool Get_NoIDFA_PopUpEnabled()
		{
			return Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.NO_IDFA>("NO_IDFA", out var config) && config.Enabled;
		}

		/// <summary>How many sessions the no-IDFA popup shows in at most (3 unless the configuration says).</summary>
		public static int Get_NoIDFA_PopUpMaxCount()
		{
			return Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.NO_IDFA>("NO_IDFA", out var config) ? config.PopupCount : new GARRAREX.ConfigurationClasses.NO_IDFA().PopupCount;
		}

		/// <summary>Refreshes the balances.</summary>
		public static IWebRequest GetCoins() => WebServices.GetBalance();

		public static void CheckUserNameAvailability(string username, Action<WebServices.UsernameData, int?> callback)
		{
			WebServices.ValidateUsername(username, callback);
		}

		public static void OpenDiscordPage() => Application.OpenURL(DiscordURL);
		public static void OpenTwitterPage() => Application.OpenURL(TwitterURL);
		public static void OpenAvakinStatusPage() => Application.OpenURL(StatusURL);
		public static void OpenHardCodedStoreLink() => Application.OpenURL(StoreURL);

		/// <summary>Changes the address; the callback gets whether it was taken and the request (its errors on failure).</summary>
		public static void UpdateEmailAddress(string email, Action<bool, IWebRequest> callback)
		{
			WebServices.UpdateAccount(email, null, null).OnFinished += request =>
			{
				bool success = request.ResponseStatus == eResponseStatus.Successful;
				if (success)
				{
					Services.User.EmailAddress = email;
				}
				callback?.Invoke(success, request);
			};
		}

		/// <summary>Gives a guest account an e-mail and password; the callback gets the server's error text on failure.</summary>
		public static void UpdateEmailAndPassword(string email, string password, string currentPassword, Action<bool, string> callback)
		{
			WebServices.UpdateAccount(email, password, currentPassword).OnFinished += request =>
			{
				bool success = request.ResponseStatus == eResponseStatus.Successful;
				if (success)
				{
					Services.User.EmailAddress = email;
					Services.User.HasPassword |= !string.IsNullOrEmpty(password);
					Services.LoginHandler.ForgetLinkedGuestToken();
				}
				callback?.Invoke(success, success ? string.Empty : request.ExtractFirstResponseError());
			};
		}

		public static void UpdatePassword(string password, string currentPassword, Action<bool> callback)
		{
			WebServices.UpdateAccount(null, password, currentPassword).OnFinished += request => callback?.Invoke(request.ResponseStatus == eResponseStatus.Successful);
		}

		/// <summary>Links the platform account the details name ("google", "apple", "steam", …) to this one.</summary>
		public static void LinkExternalAccount(LoginDetails details, Action<IWebRequest> callback)
		{
			string platform = details.Type ?? details.LoginType.ToString().Replace("SignIn", string.Empty).ToLowerInvariant();
			WebServices.LinkAccount(platform, details.AccessToken, details.Id).OnFinished += request => callback?.Invoke(request);
		}

		public static void UnlinkExternalAccount(string platform, Action<IWebRequest> callback)
		{
			WebServices.UnlinkAccount(platform).OnFinished += request => callback?.Invoke(request);
		}

		/// <summary>Ends the session; with clearData the saved login and pre-registration go too. The game starts again at its first scene.</summary>
		public static void LogUserOut(bool clearData)
		{
			WebServices.Logout();
			WebServices.Session.JWTSessionToken = null;
			WebServices.Session.Reset();
			// The account's items and its top bar (protected, so kept across scenes) go with it: the next main scene pushes a new bar.
			Services.User.ForgetOwnedItems();
			Services.UIManager.Pop(Services.UIManager.TopBarManager.Panel, immediate: true);
			if (clearData)
			{
				LoginHelper.ClearLoginPrefs();
				SessionData.LogoutPreregisterData();
				PlayerPrefs.DeleteKey("garrarex_login_token");
				PlayerPrefs.Save();
			}
			UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		}

		static void UpdateProfileText(string field, string value)
		{
			WebServices.ProfileSetText(field, value);
		}

		/// <summary>The player's profile takes the new country (an eFlagNames name) and the server keeps it.</summary>
		public static void UpdateLocation(string location)
		{
			GARRAREX.Services.User.Profile.Location = location;
			UpdateProfileText("location", location);
		}

		public static void UpdateMood(string mood) => UpdateProfileText("mood", mood);
		public static void UpdateFavouriteMusic(string music) => UpdateProfileText("favourite_music", music);
		public static void UpdateFavouriteFilm(string film) => UpdateProfileText("favourite_film", film);
		public static void UpdateFavouriteFashion(string fashion) => UpdateProfileText("favourite_fashion", fashion);
		public static void UpdateFavouriteHobby(string hobby) => UpdateProfileText("favourite_hobby", hobby);
	}
}
