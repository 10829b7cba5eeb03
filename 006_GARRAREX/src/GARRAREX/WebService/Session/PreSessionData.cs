/*
 * Keeps the pre-registration identity (pre id, pre session, stored user id, new-account and
 * event-sent flags) and saves it as JSON in PlayerPrefs under a key that includes the environment
 * type. RequestData either loads the saved record or asks the server for a new one through
 * WebServices.PreRegister and saves the result. UpdateData later matches the record against
 * Services.User.UserID once a user exists: it clears NewAccount, sends LoginConvertPreId once, and
 * saves any change. SendGameSessionMetric waits for the user's location and then sends
 * GameSessionStart. Static helpers read and delete a separate consent-logout preference.
 */
#nullable enable

using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.DebugTools;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;
using Brivator;
using static GARRAREX.Services;
using UnityEngine;

namespace GARRAREX.WebService.Session
{
    public class PreSessionData
    {
        /// <summary>
        /// A value of 0 means no user id is known yet, and SendGameSessionMetric then falls back to
        /// PreId.
        /// </summary>
        private long UserId { get; set; }
        public long PreId { get; private set; }
        /// <summary>
        /// Only Load sets this, so it keeps the loaded pre id even after a new pre-registration
        /// replaces PreId.
        /// </summary>
        public long PreviousPreId { get; private set; }
        public string PreSession { get; private set; }
        public bool NewAccount { get; private set; }
        public bool LoginConvertEventSent { get; private set; }
        public GameSessionStart.UserIdType UserIdType { get; private set; }

        /// <summary>
        /// Clears only the identity fields, not the flags, UserIdType or the stored preference.
        /// HasData is false afterwards, so Save does nothing until new data arrives.
        /// </summary>
        internal void Reset()
        {
            PreId = 0;
            PreSession = string.Empty;
            UserId = 0;
        }

        private static string GetPrefKey()
        {
            // Gives "<PreregisterKey>_<EnvironmentType>", so each environment keeps its own saved
            // record.
            return ZString.Format("{0}_{1}", PlayerPrefKeys.PreregisterKey, WebServices.Environment.EnvironmentType);
        }
        
        /// <summary>
        /// Returns true whenever the key exists, even if no user id could be read, in which case
        /// userId stays 0. The key is removed only when its value is non-empty.
        /// </summary>
        public static bool GetConsentLogoutUserId(out long userId)
        {
            userId = 0;
            if (!PlayerPrefs.HasKey(PlayerPrefKeys.ConsentLogoutKey))
            {
                LogService.Log("No consent logout key found");
                return false;
            }

            var data = PlayerPrefs.GetString(PlayerPrefKeys.ConsentLogoutKey);
            if (string.IsNullOrEmpty(data))
            {
                DebugAssert.Message("Consent logout key is empty");
                // An empty value is left in PlayerPrefs and reports true with userId 0.
                return true;
            }

            // Deleting before parsing means a malformed value is read only once.
            PlayerPrefs.DeleteKey(PlayerPrefKeys.ConsentLogoutKey);
            PlayerPrefs.Save();

            if (data.TryGetJsonData(out var response) && response.GetValidEntry("UserId", out userId))
            {
                LogService.Log($"Consent logout user id: {userId}");
            }
            else
            {
                DebugAssert.Message("Consent logout key has no user id");
            }

            return true;
        }

        public static void DeleteConsentLogoutUserId()
        {
            if (PlayerPrefs.HasKey(PlayerPrefKeys.ConsentLogoutKey))
            {
                PlayerPrefs.DeleteKey(PlayerPrefKeys.ConsentLogoutKey);
                PlayerPrefs.Save();
                LogService.Log("Deleted consent logout user id");
            }
        }

        private bool HasData()
        {
            // Both parts are needed: a pre id of 0 or an empty session counts as no data.
            return PreId > 0 && !string.IsNullOrEmpty(PreSession);
        }

        /// <summary>
        /// Any entry missing from the JSON leaves the current value in place. The method can return
        /// false after some fields have already been assigned.
        /// </summary>
        private bool Load()
        {
            var prefKey = GetPrefKey();
            LogService.Log($"/preregister : load data : {prefKey}");

            if (!PlayerPrefs.HasKey(prefKey))
            {
                return false;
            }

            var data = PlayerPrefs.GetString(prefKey);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            if (!data.TryGetJsonData(out var response))
            {
                return false;
            }

            if (response.GetValidEntry("UserId", out long userId))
            {
                UserId = userId;
            }
            
            if (response.GetValidEntry("PreId", out long preId))
            {
                PreviousPreId = preId;
                PreId = preId;
            }

            if (response.GetValidEntry("PreSession", out string session))
            {
                PreSession = session;
            }

            if (response.GetValidEntry("NewAccount", out bool newAccount))
            {
                NewAccount = newAccount;
            }

            // The literal "EventSent" must match the key written in Save, which does not use
            // nameof here.
            if (response.GetValidEntry("EventSent", out bool eventSent))
            {
                LoginConvertEventSent = eventSent;
            }

            return HasData();
        }

        private void Save()
        {
            if (!HasData())
            {
                return;
            }

            var prefKey = GetPrefKey();
            LogService.Log($"/preregister : save data : {prefKey}");
            
            // The nameof keys produce "UserId", "PreId", "PreSession" and "NewAccount", which
            // match the literals Load reads. Renaming a property would orphan previously saved
            // data.
            var value = new Dictionary<string, object>
            {
                [nameof(UserId)] = UserId,
                [nameof(PreId)] = PreId,
                [nameof(PreSession)] = PreSession,
                [nameof(NewAccount)] = NewAccount,
                ["EventSent"] = LoginConvertEventSent
            }.GetJsonString();

            // If serialization gives an empty string, nothing is stored and any older saved value
            // stays.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            PlayerPrefs.SetString(prefKey, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Passing newSessionToken true skips the saved data and always asks the server. A loaded
        /// record gets NewRegister if NewAccount is true, else UsePreId. A fresh response gets
        /// NewRegister if newSessionToken is true, else RequestNewUserId.
        /// </summary>
        internal async UniTask RequestData(bool newSessionToken)
        {
            if (!newSessionToken && Load())
            {
                MetricDebug.SetPreId(PreId);
                UserIdType = NewAccount ? GameSessionStart.UserIdType.NewRegister : GameSessionStart.UserIdType.UsePreId;
                LogService.Log($"/preregister : loaded data : user_id: {UserId} - pre_id: {PreId} - type: {UserIdType}");
            }
            else
            {
                LogService.Log("/preregister request data");

                var request = WebServices.PreRegister();
                await request.ToUniTask();

                // All three checks must pass. On failure every field, including UserIdType, keeps
                // its earlier value.
                if (request.ResponseStatus == RequestStatus.Success &&
                    request.ResponseData.GetValidEntry("user_id", out long preId) &&
                    request.ResponseData.GetValidEntry("pre_session", out string preSession))
                {
                    PreId = preId;
                    PreSession = preSession;
                    // A fresh pre-registration has no real user id yet, so any stored one is
                    // dropped.
                    UserId = 0;
                    NewAccount = true;
                    UserIdType = newSessionToken ? GameSessionStart.UserIdType.NewRegister : GameSessionStart.UserIdType.RequestNewUserId;
                    
                    LogService.Log($"/preregister user_id: {PreId}");
                    LogService.Log("/preregister pre_session received");
                    MetricDebug.SetPreId(PreId);
                    Save();
                }
                else
                {
                    LogService.LogError("/preregister failed!");
                }
            }
        }

        internal void UpdateData()
        {
            var save = false;

            if (NewAccount)
            {
                LogService.Log("UpdatePreregisterData - new account converted to full account", Color.magenta);
                NewAccount = false;
                save = true;
            }
            
            // LoginConvertEventSent is saved, so this metric goes out only once per stored record,
            // unless the flag is still unsaved when the record is replaced.
            if (!LoginConvertEventSent && PreId != Services.User.UserID)
            {
                LogService.Log("UpdatePreregisterData - pre_id doesn't match user id - trigger metric", Color.magenta);
                new LoginConvertPreId().Send();
                LoginConvertEventSent = true;
                save = true;
            }

            // Replaces the stored id whenever it is unset or differs from the current user's id.
            // For example, stored 0 with current 42 gives 42 and a save.
            if (UserId == 0 || (UserId != 0 && UserId != Services.User.UserID))
            {
                UserId = Services.User.UserID;
                LogService.Log($"UpdatePreregisterData - updated store user id: {UserId}", Color.magenta);
                save = true;
            }

            // Changes are collected so the record is written once, not after each step.
            if (save)
            {
                LogService.Log("UpdatePreregisterData - save pre-registration data", Color.magenta);
                Save();    
            }
        }
        
        /// <summary>
        /// Deletes only the current environment's record and leaves in-memory fields untouched.
        /// </summary>
        internal static void Logout()
        {
            LogService.Log("Logout - clear pre-registration data", Color.magenta);
            
            PlayerPrefs.DeleteKey(GetPrefKey());
            PlayerPrefs.Save();
        }
        
        internal async UniTask SendGameSessionMetric()
        {
            Location.LocateUser();
            // Polls Location.UserLocated on each Update tick, so the metric waits as long as
            // location takes.
            await UniTask.WaitUntil(Location.UserLocated, PlayerLoopTiming.Update);
            // If UserIdType is None, no GameSessionStart is sent.
            if (UserIdType != GameSessionStart.UserIdType.None)
            {
                // Reports the real user id when known, otherwise the pre id. For example, UserId 0
                // with PreId 7 sends 7.
                new GameSessionStart(UserId > 0 ? UserId : PreId, UserIdType).Send();
                WebService.Handlers.MettricsCacheMonitor.ForceFlush();
            }
        }
    }
}
