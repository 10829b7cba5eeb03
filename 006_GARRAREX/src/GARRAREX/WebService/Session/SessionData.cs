/*
 * Holds per-session tokens, the device id and values taken from the user profile, and fronts one
 * static PreSessionData shared by all instances. The static constructor creates that
 * PreSessionData and a new GameSessionID GUID once per type load. Static wrappers pass
 * pre-registration calls and values through to it. The Set... methods ignore null or empty input,
 * so they cannot clear a value; only Reset clears fields.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace GARRAREX.WebService.Session
{
    public class SessionData
    {
        public string? SocialNetworkID { get; set; }
        public string? SessionToken { get; set; }
        public string? JWTSessionToken { get; set; }
        public string? ClientVersion { get; set; }

        private int m_SequenceId;

        public static readonly string GameSessionID;
        public string? ApplicationToken { get; private set; }
        private string? DeviceId { get; set; }
        public static PreSessionData PreSessionInfo { get; }
        
        public string? SouqaID { get; private set; }

        /// <summary>
        /// Each read returns the current value and then increments it, so successive reads after
        /// Reset give 0, 1, 2 and so on. Even a debugger watch advances it.
        /// </summary>
        public int SequenceID { get => m_SequenceId++; }
        public string? HelpshiftHMAC { get; private set; }
        public string? ClientToken { get; private set; }
        public bool IsDebug { get; private set; }
        public bool DevServer { get; private set; }
        public bool Developer { get; private set; }
        public static long PreId => PreSessionInfo.PreId;
        public static string? PreSession => PreSessionInfo.PreSession;
        public static long PreviousPreId => PreSessionInfo.PreviousPreId;
        public static bool NewAccount => PreSessionInfo.NewAccount;
        public static bool LoginConvertPreIdEventSent => PreSessionInfo.LoginConvertEventSent;

        /// <summary>
        /// A null or empty hmac is ignored, so an earlier value survives.
        /// </summary>
        public void SetHelpshiftHMAC(string? hmac)
        {
            if (!string.IsNullOrEmpty(hmac))
            {
                HelpshiftHMAC = hmac;
            }
        }

        public void SetClientToken(string? token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                ClientToken = token;
            }
        }

        public bool HasClientToken()
        {
            return !string.IsNullOrEmpty(ClientToken);
        }

        public void SetApplicationToken(string? token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                ApplicationToken = token;
            }
        }

        static SessionData()
        {
            PreSessionInfo = new PreSessionData();
            GameSessionID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Client token, HelpshiftHMAC and the profile flags are not cleared. Setting DeviceId to
        /// null makes the next GetDeviceId reload or regenerate it.
        /// </summary>
        public void Reset()
        {
            SouqaID = string.Empty;
            ApplicationToken = string.Empty;
            DeviceId = null;
            SessionToken = "";
            m_SequenceId = 0;
        }

        /// <summary>
        /// Takes the first key present in the order user_id, souqa_id, id. If none is present,
        /// SouqaID keeps its previous value.
        /// </summary>
        public void ProcessProfileUserId(Dictionary<string, object> userData)
        {
            if (userData.ContainsKey("user_id"))
            {
                SouqaID = userData["user_id"].ToString();
            }
            else if (userData.ContainsKey("souqa_id"))
            {
                SouqaID = userData["souqa_id"].ToString();
            }
            else if (userData.ContainsKey("id"))
            {
                SouqaID = userData["id"].ToString();
            }
        }

        public void ProcessProfileDebugData(Dictionary<string, object> userData)
        {
            // True if the app was launched for debugging or the profile has a true "debug" entry.
            IsDebug = Services.DeepLinkingService.IsDebugLaunch() ||
                      (userData.GetValidEntry("debug", out bool debugEntry) && debugEntry);
            // Developer changes only when a "flags" dictionary is present, while DevServer is
            // reassigned on every call.
            if (userData.GetValidEntry("flags", out Dictionary<string, object> flags))
            {
                Developer = flags.GetValidEntry("admin", out bool devEntry) && devEntry;
            }

            DevServer = userData.GetValidEntry("dev_server", out bool serverEntry) && serverEntry;
        }

        public static void LogoutPreregisterData() => PreSessionData.Logout();
        public static void ResetPreregisterData() => PreSessionInfo.Reset();
        public static async Cysharp.Threading.Tasks.UniTask RequestPreregisterData(bool newSessionToken = false)
        {
            await PreSessionInfo.RequestData(newSessionToken);

            if (!newSessionToken)
            {
                // Runs without waiting, so the caller is not held up by the location wait inside
                // the metric.
                PreSessionInfo.SendGameSessionMetric().Forget();
            }
        }
        
        public static void UpdatePreregisterData(bool deleteLogoutKey = false)
        {
            PreSessionInfo.UpdateData();

            if (deleteLogoutKey)
            {
                PreSessionData.DeleteConsentLogoutUserId();
            }
        }

        /// <summary>
        /// The cached value is returned until Reset clears it. On Unity3D the id comes from saved
        /// preferences. Elsewhere it is the first 8 characters of a new GUID, meaning the hex
        /// digits before the first hyphen, and it is not saved.
        /// </summary>
        public string GetDeviceId()
        {
            if (!string.IsNullOrEmpty(DeviceId))
            {
                return DeviceId;
            }
            
            if (Platform.IsUnity3D)
            {
                DeviceId = GenerateDeviceId();
            }
            else
            {
                string cdid = Guid.NewGuid().ToString();
                var len = cdid.Length;
                var len1 = cdid.Length;
                while (len < 8)
                {
                    cdid += cdid[len % len1].ToString();
                    len++;
                }

                DeviceId = cdid.Substring(0, 8);
            }

            return DeviceId;
        }

        /// <summary>
        /// On first use this creates an 8-character id and stores it under WSDeviceID; later calls
        /// return the stored value, so the id survives restarts.
        /// </summary>
        private static string GenerateDeviceId()
        {
            string deviceId;

            if (!PlayerPrefManager.HasKey(PlayerPrefKeys.WSDeviceID))
            {
                string cdid = Guid.NewGuid().ToString();
                var len = cdid.Length;
                var len1 = cdid.Length;

                while (len < 8)
                {
                    cdid += cdid[len % len1].ToString();
                    len++;
                }

                deviceId = cdid.Substring(0, 8);
                PlayerPrefManager.Set(PlayerPrefKeys.WSDeviceID, deviceId, false);
            }
            else
            {
                // Returns "" if the stored entry cannot be read as a string.
                deviceId = PlayerPrefManager.GetString(PlayerPrefKeys.WSDeviceID, "");
            }

            return deviceId;
        }
    }
}
