using System.Collections.Generic;

using UnityEngine;

using Brivator;

using GARRAREX.Utils;
using GARRAREX.Utils.Hashing;
using GARRAREX.WebService;
using GARRAREX.WebService.Session;

namespace GARRAREX.Metrics
{
	public class GameSessionStart : MetricEventContainer
	{
		public enum UserIdType
		{
			None = -1,
			FreshInstall,
			PreSession,
			LastLogin,
			/// <summary>A session of an account registered in it.</summary>
			NewRegister,
			UsePreId = PreSession,
			RequestNewUserId = FreshInstall,
		}

		/// <summary>
		/// Indexed by the UserIdType value, so this order must match the enum: FreshInstall 0 is
		/// fresh_install, PreSession 1 is pre-session, and LastLogin 2 is last_login.
		/// </summary>
		readonly List<string> _usedIdTypes = new() { "fresh_install", "pre-session", "last_login" };

		// Optional fields

		// fluent setters
		private void SetUserId ( long value ) { parameters["client_user_id"] = value; }
		/// <summary>
		/// Only values 0 to 2 have a name in the list. None is -1 and has no entry.
		/// </summary>
		private void SetUserIdType(UserIdType value) { if (value != UserIdType.None) parameters["user_id_type"] = _usedIdTypes[(int)value]; }
		private void SetTimestamp (long timestamp) { parameters["timestamp"] = timestamp; }
		private void SetGameSessionId(string value) {parameters["game_session_id"] = value;}
		private void SetVendorIdHash(string value) {parameters["vendor_id_hash"] = value;}
		private void SetDeviceIdHash(string value) {parameters["device_id_hash"] = value;}
		private void SetCountryCode(string value) {parameters["country"] = value;}
		private void SetPlatform(string value) {parameters["platform"] = value;}
		private void SetOSVersion(string value) {parameters["os"] = value;}
		private void SetClientVersion(string value) {parameters["client_version"] = value;}
		private void SetDeviceModel(string value) {parameters["device_model"] = value;}
		private void SetDeviceCPUCount(int value) {parameters["device_cpu_count"] = value;}
		private void SetDeviceCPUFrequency(int value) {parameters["device_cpu_frequency"] = value;}
		private void SetDeviceMemory(int value) {parameters["device_mem"] = value;}

		public GameSessionStart ( long userId, UserIdType idType) : base("game_session_start")
		{
			SetUserId(userId);
			SetUserIdType(idType);

			// The timestamp is taken when the event is built, not later.
			SetTimestamp(UnixTime.Now());
			SetGameSessionId(SessionData.GameSessionID);
			// Both device identifiers go through HashId, so only their hashes are written to
			// parameters.
			SetVendorIdHash(HashId(FirebaseInstallationID.getInstallationID()));
			SetDeviceIdHash(HashId(WebServices.Session.GetDeviceId()));
			SetCountryCode(Location.CountryCode);
			SetPlatform(HostPlatform.GetPlatform().ToString());
			SetOSVersion(HostPlatform.GetOS().ToString());
			SetClientVersion(BuildData.BuildVersion);
			SetDeviceModel(SystemInfo.deviceModel);
			SetDeviceCPUCount(SystemInfo.processorCount);
			// Unity reports processor frequency in MHz and system memory in megabytes.
			SetDeviceCPUFrequency(SystemInfo.processorFrequency);
			SetDeviceMemory(SystemInfo.systemMemorySize);
		}

		private static string HashId(string id) {
			return MD5.GenerateHash(id);
		}
	}
}
