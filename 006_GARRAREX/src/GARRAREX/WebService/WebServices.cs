using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService.Session;

namespace GARRAREX.WebService
{
	/// <summary>
	/// The game's web API. Each call builds a WebRequest for its route (a path under the
	/// environment's APIEndpoint, "service/1/resource/1/action"), submits it and hands it back, so
	/// callers attach OnFinished or wait for it. Calls that need a signed-in player carry the
	/// session headers (eWebRequestType.RequiresSession).
	/// </summary>
	public static partial class WebServices
	{
		/// <summary>Queues of requests by purpose; each channel sends its requests independently.</summary>
		public enum eRequestChannel
		{
			Default,
			MetricLogs,
			Search,
			Fashion,
			Ugc,
			Usernames,
			OnDemandService,
		}

		public enum MaintenanceType
		{
			Login,
			Register,
		}

		/// <summary>The kinds of objects the player stores on the server (avatars, outfits, looks, dance routines).</summary>
		public enum Type
		{
			AvakinBody,
			Outfit,
			Look,
			AnimationSequence,
		}

		public enum MediaImageType
		{
			profile_headshot,
			profile_background,
			outfit_snapshot,
		}

		public enum eSiftType
		{
			ChatGroup,
			Photo,
		}

		public enum eAreaAccessLevel
		{
			Public,
			Friends_Only,
			Private,
			/// <summary>No access level known: the area can't be visited.</summary>
			None,
		}

		public enum eAgeRestrictionTier
		{
			Everyone,
			Adult,
		}

		const eWebRequestType Session_JSON = eWebRequestType.RequiresSession | eWebRequestType.RawJSONContent | eWebRequestType.Microservice;
		const eWebRequestType Public_JSON = eWebRequestType.RawJSONContent | eWebRequestType.Microservice;

		/// <summary>Seconds before a request without an answer fails.</summary>
		public static int RequestTimeoutSeconds = 30;

		static global::GARRAREX.WebService.Environment.Environment s_Environment = global::GARRAREX.WebService.Environment.Environment.ProductionEnvironment;

		public static global::GARRAREX.WebService.Environment.Environment Environment => s_Environment;

		public static SessionData Session { get; } = new SessionData();

		/// <summary>The server's clock (UTC), from the Date of the last answer; the local clock until then.</summary>
		public static DateTime ServerTime => PerfMetrics.ServerTime;

		public static AvailabilityData? LoginAvailability { get; set; }
		public static AvailabilityData? RegisterAvailability { get; set; }

		/// <summary>While false, product validation is refused on this client (a subscription flow turns it on).</summary>
		public static bool AllowValidateProduct { get; set; } = true;

		/// <summary>The response header naming the ECom transaction of a prepared order.</summary>
		public const string NativeEComAvakinTransactionIdHeader = "X-Norravik-Transaction-Id";
		/// <summary>The response header telling why an order answered 206.</summary>
		public const string AvakinPartialContentReasonHeader = "X-Norravik-PartialContent-Reason";

		public static void ChangeEnvironment(global::GARRAREX.WebService.Environment.Environment environment)
		{
			if (environment == null)
			{
				return;
			}
			LogService.Log("WebServices environment: " + environment);
			s_Environment = environment;
		}

		/// <summary>A request for the route or URL, not yet sent (SubmitRequest sends it).</summary>
		public static IWebRequest CreateRequest(string endpoint, Dictionary<string, object> parameters, eWebRequestType requestType, eHTTPMethod httpMethod = eHTTPMethod.POST)
		{
			return new WebRequest(endpoint, parameters, requestType, httpMethod);
		}

		/// <summary>A request whose body is given as text.</summary>
		public static IWebRequest CreateRequest(string endpoint, string paramText, eWebRequestType requestType, eHTTPMethod httpMethod = eHTTPMethod.POST)
		{
			return new WebRequest(endpoint, paramText, requestType, httpMethod);
		}

		/// <summary>A request whose body is the object written as JSON (its public fields).</summary>
		public static IWebRequest CreateRequest(string endpoint, object body, eWebRequestType requestType, eHTTPMethod httpMethod = eHTTPMethod.POST)
		{
			return new WebRequest(endpoint, global::JsonFx.Json.JsonWriter.Serialize(body), requestType, httpMethod);
		}

		/// <summary>Sends a request made by CreateRequest or new WebRequest, once; hands it back.</summary>
		public static IWebRequest SubmitRequest(IWebRequest request, eRequestChannel channel = eRequestChannel.Default)
		{
			if (request is WebRequest webRequest && !webRequest.IsSubmitted)
			{
				webRequest.Send();
			}
			return request;
		}

		/// <summary>The URL and request type of a route of the Golem (UGC) service.</summary>
		public static (string, eWebRequestType) CreateGolemRequestDetails(string route)
		{
			return (new Uri(new Uri(Environment.APIEndpoint), route).ToString(), Session_JSON);
		}

		static IWebRequest Submit(string route, Dictionary<string, object> parameters, eWebRequestType type = Session_JSON, eRequestChannel channel = eRequestChannel.Default)
		{
			return SubmitRequest(new WebRequest(route, parameters ?? new Dictionary<string, object>(), type), channel);
		}

		static IWebRequest Submit(string route, Dictionary<string, object> parameters, Action<IWebRequest> callback, eWebRequestType type = Session_JSON)
		{
			var request = new WebRequest(route, parameters ?? new Dictionary<string, object>(), type);
			request.OnFinished = callback;
			return SubmitRequest(request);
		}

		static UniTask<IWebRequest> SubmitAsync(string route, Dictionary<string, object> parameters)
		{
			return Submit(route, parameters).ToUniTask();
		}

		#region Boot and login

		/// <summary>
		/// Whether login and registration are open. The emulate flags ask the server to answer as if
		/// they were under maintenance.
		/// </summary>
		public static IWebRequest ServiceAvailability(bool emulateLoginMaintenance, bool emulateRegisterMaintenance)
		{
			var request = new WebRequest("ws/1/availability/1/get", new Dictionary<string, object>
			{
				{ "emulate_login_maintenance", emulateLoginMaintenance },
				{ "emulate_register_maintenance", emulateRegisterMaintenance },
			}, Public_JSON);
			request.OnResponse += MaintenanceMonitor.ReportAvailability;
			return SubmitRequest(request);
		}

		/// <summary>A pre-registration id and session for a device without an account.</summary>
		public static IWebRequest PreRegister()
		{
			return Submit("auth/1/preregister/1/create", new Dictionary<string, object>
			{
				{ "device_id", Session.GetDeviceId() },
				{ "game_session_id", SessionData.GameSessionID },
			}, Public_JSON);
		}

		/// <summary>The one-time signature SmartFox takes as the login password.</summary>
		public static IWebRequest GetSFSLoginToken()
		{
			return Submit("auth/1/sfs/1/token", null);
		}

		public static IWebRequest ResetPassword(string email)
		{
			return Submit("auth/1/password/1/reset", new Dictionary<string, object> { { "email", email } }, Public_JSON);
		}

		public static IWebRequest MaintenanceUnRegister(string maintenanceID, string pushToken)
		{
			return Submit("push/1/maintenance/1/unregister", new Dictionary<string, object>
			{
				{ "maintenance_id", maintenanceID },
				{ "push_token", pushToken },
			}, Public_JSON);
		}

		#endregion

		#region Consents

		public static IWebRequest GetActionableConsents()
		{
			return Submit("gdpr/1/consent/1/actionable", null);
		}

		public static IWebRequest GetConsentsForUser()
		{
			return Submit("gdpr/1/consent/1/user", null);
		}

		public static IWebRequest GetCurrentConsents()
		{
			return Submit("gdpr/1/consent/1/current", null);
		}

		public static IWebRequest GetAdmobMediationConsents()
		{
			return Submit("gdpr/1/consent/1/admob", null);
		}

		public static IWebRequest ManageMyData(string email)
		{
			return Submit("gdpr/1/data/1/request", new Dictionary<string, object> { { "email", email } });
		}

		#endregion

		#region Profile and account

		/// <summary>A player's profile; without an id, the signed-in player's.</summary>
		public static IWebRequest ProfileGet(string souqaId = null, bool ignoreCache = false)
		{
			var parameters = new Dictionary<string, object> { { "ignore_cache", ignoreCache } };
			if (!string.IsNullOrEmpty(souqaId))
			{
				parameters["user_id"] = souqaId;
			}
			return Submit("profile/1/profile/1/get", parameters);
		}

		/// <summary>The profile fields a player sets himself; null fields are left as they are.</summary>
		public class ProfileSetData
		{
			/// <summary>Unix seconds.</summary>
			public long? DateOfBirth { get; set; }
			public int? ClaimedAge { get; set; }

			internal Dictionary<string, object> ToDictionary()
			{
				var data = new Dictionary<string, object>();
				if (DateOfBirth.HasValue)
				{
					data["dob"] = DateOfBirth.Value;
				}
				if (ClaimedAge.HasValue)
				{
					data["claimed_age"] = ClaimedAge.Value;
				}
				return data;
			}
		}

		public static IWebRequest ProfileSet(ProfileSetData data)
		{
			return Submit("profile/1/profile/1/set", data.ToDictionary());
		}

		public static IWebRequest GetDiscordCode()
		{
			return Submit("auth/1/discord/1/code", null);
		}

		public static IWebRequest CheckPlanetPlayAccount()
		{
			return Submit("auth/1/planetplay/1/check", null);
		}

		public static IWebRequest LinkPlanetPlayAccount()
		{
			return Submit("auth/1/planetplay/1/link", null);
		}

		public static IWebRequest LookupBranchLink(string link)
		{
			return Submit("ws/1/branch/1/lookup", new Dictionary<string, object> { { "link", link } });
		}

		#endregion

		#region Push notifications

		public static IWebRequest PushRegister(string token, string language, string hwid, int timezoneOffset, int deviceType)
		{
			return Submit("push/1/device/1/register", new Dictionary<string, object>
			{
				{ "push_token", token },
				{ "language", language },
				{ "hwid", hwid },
				{ "timezone", timezoneOffset },
				{ "device_type", deviceType },
			});
		}

		public static IWebRequest PushPreferencesGet()
		{
			return Submit("push/1/preferences/1/get", null);
		}

		public static IWebRequest PushPreferencesSet(bool mails, bool gifts, bool friends, bool chat, bool dailyTasks)
		{
			return Submit("push/1/preferences/1/set", new Dictionary<string, object>
			{
				{ "mail_notify", mails },
				{ "gift_notify", gifts },
				{ "buddyreq_notify", friends },
				{ "chat_notify", chat },
				{ "daily_tasks_notify", dailyTasks },
			});
		}

		#endregion

		#region Balance

		/// <summary>The player's balances; the answer updates Services.User.</summary>
		public static IWebRequest GetBalance()
		{
			var request = new WebRequest("shop/1/balance/1/get", new Dictionary<string, object>(), Session_JSON);
			request.OnResponse += ReadBalance;
			return SubmitRequest(request);
		}

		/// <summary>The layer's reading of an answer that carries the balances ("coins", "gems"): Services.User takes them.</summary>
		static void ReadBalance(WebRequest request)
		{
			if (request.ResponseStatus == eResponseStatus.OK)
			{
				Services.User.UpdateBalance(request.ResponseData);
			}
		}

		/// <summary>An inventory answer: the items it adds and its balances.</summary>
		static void ReadInventory(WebRequest request)
		{
			if (request.ResponseStatus == eResponseStatus.OK)
			{
				Services.User.UpdateInventoryItems(request.ResponseData);
			}
		}

		public static async UniTask<IWebRequest> GetBalanceAsync()
		{
			return await GetBalance().ToUniTask();
		}

		#endregion

		#region Metrics

		static readonly List<KeyValuePair<string, Dictionary<string, object>>> s_QueuedMetrics = new List<KeyValuePair<string, Dictionary<string, object>>>();

		/// <summary>Metrics wait in a queue until a player session exists, then go in one request.</summary>
		public static void SubmitMetric(string key, Dictionary<string, object> body)
		{
			lock (s_QueuedMetrics)
			{
				s_QueuedMetrics.Add(new KeyValuePair<string, Dictionary<string, object>>(key, body));
			}
			CheckMetricsQueue(false);
		}

		/// <summary>Sends the queued metrics when there is a session (or force); true when a request went out.</summary>
		public static bool CheckMetricsQueue(bool force)
		{
			List<Dictionary<string, object>> events;
			lock (s_QueuedMetrics)
			{
				if (s_QueuedMetrics.Count == 0 || (!force && string.IsNullOrEmpty(Session.JWTSessionToken)))
				{
					return false;
				}
				events = new List<Dictionary<string, object>>(s_QueuedMetrics.Count);
				foreach (KeyValuePair<string, Dictionary<string, object>> metric in s_QueuedMetrics)
				{
					events.Add(new Dictionary<string, object> { { "key", metric.Key }, { "body", metric.Value } });
				}
				s_QueuedMetrics.Clear();
			}
			Submit("metrics/1/event/1/submit", new Dictionary<string, object> { { "events", events.ToArray() } },
				eWebRequestType.RawJSONContent | eWebRequestType.Microservice | eWebRequestType.NonCritical, eRequestChannel.MetricLogs);
			return true;
		}

		public static void ProcessQueuedMetrics()
		{
			CheckMetricsQueue(false);
		}

		/// <summary>The telemetry reporter's upload.</summary>
		public static void SubmitTelemetry(Dictionary<string, object> telemetry)
		{
			Submit("metrics/1/telemetry/1/submit", telemetry, eWebRequestType.RawJSONContent | eWebRequestType.Microservice | eWebRequestType.NonCritical, eRequestChannel.MetricLogs);
		}

		#endregion

		#region Usernames and text

		/// <summary>The server's verdict on a username; Signature proves it when the name is then taken.</summary>
		public class UsernameData
		{
			public string Username { get; set; }
			public string ProcessedName { get; set; }
			public string Signature { get; set; }
			public bool Taken { get; set; }
			public bool Profane { get; set; }
			/// <summary>
			/// Time.realtimeSinceStartup after which a suggested name is stale ("expires_in" seconds
			/// from when it arrived); a name without it does not go stale.
			/// </summary>
			public float EpirationTime { get; set; } = float.MaxValue;
			public string Name => Username;

			public bool Validate()
			{
				return !Taken && !Profane && !string.IsNullOrEmpty(Signature);
			}

			internal static UsernameData FromDictionary(Dictionary<string, object> data)
			{
				var username = new UsernameData();
				data.GetValidEntry("username", out string name);
				data.GetValidEntry("processed_name", out string processed, name);
				data.GetValidEntry("signature", out string signature);
				data.GetValidEntry("taken", out bool taken);
				data.GetValidEntry("profane", out bool profane);
				username.Username = name;
				username.ProcessedName = processed;
				username.Signature = signature;
				username.Taken = taken;
				username.Profane = profane;
				if (data.GetValidEntry("expires_in", out float expiresIn))
				{
					username.EpirationTime = UnityEngine.Time.realtimeSinceStartup + expiresIn;
				}
				return username;
			}
		}

		/// <summary>Calls back with the verdict (null without an answer) and the status code.</summary>
		public static IWebRequest ValidateUsername(string username, Action<UsernameData, int?> callback)
		{
			return Submit("profile/1/username/1/validate", new Dictionary<string, object> { { "username", username } }, request =>
			{
				UsernameData data = request.ResponseStatus == eResponseStatus.Successful ? UsernameData.FromDictionary(request.ResponseData) : null;
				callback?.Invoke(data, request.StatusCode == HTTPStatusCode.NULL ? null : request.StatusCode);
			}, Public_JSON);
		}

		public static IWebRequest ObtainUsernameSuggestions(Action<UsernameData[]> callback)
		{
			return Submit("profile/1/username/1/suggest", null, request =>
			{
				var names = new List<UsernameData>();
				if (request.ResponseStatus == eResponseStatus.Successful && request.ResponseData.GetValidEntry("usernames", out Dictionary<string, object>[] list))
				{
					foreach (Dictionary<string, object> entry in list)
					{
						names.Add(UsernameData.FromDictionary(entry));
					}
				}
				callback?.Invoke(names.ToArray());
			}, Public_JSON);
		}

		/// <summary>Renames the player to the name the signature was issued for (null asks whether a rename is allowed).</summary>
		public static IWebRequest UpdateUserName(string signature)
		{
			var parameters = new Dictionary<string, object>();
			if (signature != null)
			{
				parameters["signature"] = signature;
			}
			// A rename after the first is paid for: its answer carries the balances after it.
			var request = new WebRequest("profile/1/username/1/update", parameters, Session_JSON);
			request.OnResponse += ReadBalance;
			return SubmitRequest(request);
		}

		/// <summary>Checks a text against the chat filter; AdditionalData carries the text as the server returns it.</summary>
		public static IWebRequest ValidateTextWithSift(eSiftType type, string text, Action<IWebRequest> callback = null, bool rename = false)
		{
			var request = new WebRequest("ws/1/sift/1/validate", new Dictionary<string, object>
			{
				{ "type", type.ToString() },
				{ "text", text },
				{ "rename", rename },
			}, Session_JSON);
			request.AdditionalData = text;
			request.OnFinished = r =>
			{
				if (r.ResponseData.GetValidEntry("text", out string escaped))
				{
					r.AdditionalData = escaped;
				}
				callback?.Invoke(r);
			};
			return SubmitRequest(request);
		}

		#endregion

		#region Stored objects

		/// <summary>One stored object for UpdateObjects: its id, type and JSON.</summary>
		public class ObjectStore
		{
			public string ID { get; }
			public Type Type { get; }
			public Dictionary<string, object> Json { get; }

			public ObjectStore(string id, Type type, Dictionary<string, object> json)
			{
				ID = id;
				Type = type;
				Json = json;
			}
		}

		public static IWebRequest AddObject(Type type, Dictionary<string, object> json)
		{
			return Submit("obj/1/object/1/add", new Dictionary<string, object> { { "type", type.ToString() }, { "data", json } });
		}

		public static IWebRequest UpdateObject(Type type, Dictionary<string, object> json, string id)
		{
			return Submit("obj/1/object/1/update", new Dictionary<string, object> { { "type", type.ToString() }, { "data", json }, { "id", id } });
		}

		public static IWebRequest UpdateObjects(IEnumerable<ObjectStore> objects)
		{
			var list = new List<Dictionary<string, object>>();
			foreach (ObjectStore store in objects)
			{
				list.Add(new Dictionary<string, object> { { "type", store.Type.ToString() }, { "data", store.Json }, { "id", store.ID } });
			}
			return Submit("obj/1/object/1/update_many", new Dictionary<string, object> { { "objects", list.ToArray() } });
		}

		public static IWebRequest RemoveObject(Type type, string id)
		{
			return Submit("obj/1/object/1/remove", new Dictionary<string, object> { { "type", type.ToString() }, { "id", id } });
		}

		public static IWebRequest RemoveObjects(Type[] types, string[] ids)
		{
			var list = new List<Dictionary<string, object>>();
			for (int i = 0; i < types.Length && i < ids.Length; i++)
			{
				list.Add(new Dictionary<string, object> { { "type", types[i].ToString() }, { "id", ids[i] } });
			}
			return Submit("obj/1/object/1/remove_many", new Dictionary<string, object> { { "objects", list.ToArray() } });
		}

		public static IWebRequest GetObjects(Type type)
		{
			return Submit("obj/1/object/1/list", new Dictionary<string, object> { { "type", type.ToString() } });
		}

		/// <summary>
		/// Asks for an upload slot for an image; the answer names where to PUT it ("url"/"uri") and
		/// its "image_id". The callback gets the answer (null when it failed).
		/// </summary>
		public static IWebRequest UploadMedia(MediaImageType type, byte[] raw, Action<IWebRequest> callback)
		{
			return Submit("media/1/image/1/upload", new Dictionary<string, object> { { "type", type.ToString() }, { "size", raw?.Length ?? 0 } },
				request => callback?.Invoke(request.ResponseStatus == eResponseStatus.Successful ? request : null));
		}

		/// <summary>Deletes one of the player's uploaded images.</summary>
		public static IWebRequest DeleteMedia(string imageId)
		{
			return Submit("media/1/image/1/delete", new Dictionary<string, object> { { "image_id", imageId } });
		}

		#endregion

		#region Messages and rewards

		public static IWebRequest MessageList(long lastAccessed)
		{
			return Submit("msg/1/message/1/list", new Dictionary<string, object> { { "last_accessed", lastAccessed } });
		}

		public static IWebRequest MessageSend(string userID, string type, Dictionary<string, object> data)
		{
			return MessageSend(new[] { userID }, type, data);
		}

		public static IWebRequest MessageSend(IEnumerable<string> userIDs, string type, Dictionary<string, object> data)
		{
			return Submit("msg/1/message/1/send", new Dictionary<string, object>
			{
				{ "recipients", new List<string>(userIDs).ToArray() },
				{ "type", type },
				{ "data", data },
			});
		}

		public static IWebRequest RewardReceive(string rewardID)
		{
			return Submit("reward/1/reward/1/receive", new Dictionary<string, object> { { "reward_id", rewardID } });
		}

		/// <summary>Awards a named reward; the answer holds what was given and the new balances.</summary>
		public static IWebRequest AwardReward(string reward, bool once, bool silent)
		{
			return Submit("reward/1/reward/1/award", new Dictionary<string, object> { { "reward", reward }, { "once", once }, { "silent", silent } });
		}

		#endregion

		#region Daily tasks

		public static IWebRequest DailyTasksGet(Action<IWebRequest> callback)
		{
			return Submit("task/1/daily/1/get", null, callback);
		}

		public static IWebRequest DailyTasksUpdate(string taskId, int amount, Action<IWebRequest> callback)
		{
			return Submit("task/1/daily/1/update", new Dictionary<string, object> { { "task_id", taskId }, { "amount", amount } }, callback);
		}

		public static IWebRequest DailyTasksClaim(string taskId, bool isMaster, Action<IWebRequest> callback)
		{
			return Submit("task/1/daily/1/claim", new Dictionary<string, object> { { "task_id", taskId }, { "master", isMaster } }, callback);
		}

		#endregion

		#region Areas

		public static IWebRequest AreaGet(string areaId, long userId)
		{
			return Submit("area/1/area/1/get", new Dictionary<string, object> { { "area_id", areaId }, { "user_id", userId } });
		}

		/// <summary>The headers of one area, or with a null id all areas of the user.</summary>
		public static IWebRequest AreaHeaderGet(string areaId, long userId)
		{
			var parameters = new Dictionary<string, object> { { "user_id", userId } };
			if (areaId != null)
			{
				parameters["area_id"] = areaId;
			}
			return Submit("area/1/header/1/get", parameters);
		}

		public static IWebRequest GetOwnRating(string areaInstanceId)
		{
			return Submit("area/1/rating/1/get", new Dictionary<string, object> { { "area_instance_id", areaInstanceId } });
		}

		/// <summary>Sets the player's rating of an area; the answer holds the area's new "rating" and "count".</summary>
		public static IWebRequest RateArea(string areaInstanceId, int rating)
		{
			return Submit("area/1/rating/1/set", new Dictionary<string, object> { { "area_instance_id", areaInstanceId }, { "rating", rating } });
		}

		/// <summary>An area's mean rating over all players ("rating") and how many rated it ("count").</summary>
		public static IWebRequest AreaRatingLookUp(string areaInstanceId)
		{
			return Submit("area/1/rating/1/lookup", new Dictionary<string, object> { { "area_instance_id", areaInstanceId } });
		}

		#endregion

		#region Store, subscriptions and age verification

		/// <summary>The store this build buys through.</summary>
		public static string PurchasePlatform()
		{
			switch (UnityEngine.Application.platform)
			{
				case UnityEngine.RuntimePlatform.IPhonePlayer:
				case UnityEngine.RuntimePlatform.OSXPlayer:
					return "apple";
				case UnityEngine.RuntimePlatform.Android:
					return "google";
				default:
					return "steam";
			}
		}

		public static string SubscriptionStore() => PurchasePlatform();

		public static IWebRequest IAPRequestData()
		{
			return Submit("iap/1/store/1/products", new Dictionary<string, object> { { "platform", PurchasePlatform() } });
		}

		/// <summary>
		/// Has the server check a store receipt and credit it. While AllowValidateProduct is off,
		/// the request fails here with 403 without being sent.
		/// </summary>
		public static IWebRequest IAPValidateProduct(string store, string transactionId, string payload, string signature, Dictionary<string, object> extraData)
		{
			var request = new WebRequest("iap/1/store/1/validate", new Dictionary<string, object>
			{
				{ "store", store },
				{ "transaction_id", transactionId },
				{ "payload", payload },
				{ "signature", signature },
				{ "extra_data", extraData },
			}, Session_JSON);
			if (!AllowValidateProduct)
			{
				request.Fail(403, "validation not allowed");
				return request;
			}
			return SubmitRequest(request);
		}

		public static IWebRequest SubscriptionRequestData()
		{
			return Submit("iap/1/subscription/1/products", new Dictionary<string, object> { { "platform", SubscriptionStore() } });
		}

		public static IWebRequest SubscriptionGet()
		{
			return Submit("iap/1/subscription/1/get", null);
		}

		public static IWebRequest SubscriptionReprocess()
		{
			return Submit("iap/1/subscription/1/reprocess", null);
		}

		public static IWebRequest AgeVerificationStartFlow()
		{
			return Submit("av/1/verification/1/start", null);
		}

		public static IWebRequest AgeVerificationStatus()
		{
			return Submit("av/1/verification/1/status", null);
		}

		/// <summary>Has the server check a subscription receipt; the server answers unpaid.</summary>
		public static IWebRequest SubscriptionProcessData(string store, string transactionId, string originalTransactionId, string payload, string signature, Dictionary<string, object> extraData)
		{
			return Submit("iap/1/subscription/1/validate", new Dictionary<string, object>
			{
				{ "store", store },
				{ "transaction_id", transactionId },
				{ "original_transaction_id", originalTransactionId },
				{ "payload", payload },
				{ "signature", signature },
				{ "extra_data", extraData },
			});
		}

		/// <summary>Sends a face image for age estimation.</summary>
		public static IWebRequest AgeVerificationFaceCapture(byte[] image)
		{
			return Submit("av/1/verification/1/face", new Dictionary<string, object> { { "image", System.Convert.ToBase64String(image ?? new byte[0]) } });
		}

		public static IWebRequest RewardListDetails(string[] rewards, bool includeAwarded)
		{
			return Submit("reward/1/reward/1/list", new Dictionary<string, object> { { "rewards", rewards }, { "include_awarded", includeAwarded } });
		}

		public static IWebRequest GetContestLeaderboardRequest(int contestId)
		{
			return Submit("fashion/1/contest/1/leaderboard", new Dictionary<string, object> { { "contest_id", contestId } });
		}

		public static IWebRequest MysteryBoxGetOdds()
		{
			return Submit("shop/1/mysterybox/1/odds", null);
		}

		/// <summary>
		/// Opens the mystery box for the option's currency ("coins" or "gems"): the server takes the
		/// box's price and answers the prize it drew ("prize": type, value) with the balances after it.
		/// </summary>
		public static IWebRequest MysteryBoxOpen(string currency)
		{
			var request = new WebRequest("shop/1/mysterybox/1/open", new Dictionary<string, object> { { "currency", currency } }, Session_JSON);
			request.OnResponse += ReadBalance;
			return SubmitRequest(request);
		}

		#endregion

		#region Groups

		public static IWebRequest GroupGetCurrentGroup() => Submit("grp/1/group/1/current", null);
		public static IWebRequest GroupCheckGroupName(string name) => Submit("grp/1/group/1/check_name", new Dictionary<string, object> { { "name", name } });
		public static IWebRequest GroupJoin(string groupId) => Submit("grp/1/group/1/join", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupLeave(string groupId) => Submit("grp/1/group/1/leave", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupDisband(string groupId) => Submit("grp/1/group/1/disband", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest RefreshGroupData(string groupId) => Submit("grp/1/group/1/get", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupMemberList(string groupId) => Submit("grp/1/member/1/list", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupMemberKick(long userId, string groupId) => Submit("grp/1/member/1/kick", new Dictionary<string, object> { { "user_id", userId.ToString() }, { "clan_id", groupId } });
		public static IWebRequest GroupTransferOwnership(long userId, string groupId) => Submit("grp/1/member/1/transfer", new Dictionary<string, object> { { "user_id", userId.ToString() }, { "clan_id", groupId } });
		public static IWebRequest GroupJoinRequestSend(string groupId) => Submit("grp/1/join_request/1/send", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupJoinRequestCancel(string joinRequestId) => Submit("grp/1/join_request/1/cancel", new Dictionary<string, object> { { "join_request_id", joinRequestId } });
		public static IWebRequest GroupJoinRequestApprove(string joinRequestId) => Submit("grp/1/join_request/1/approve", new Dictionary<string, object> { { "join_request_id", joinRequestId } });
		public static IWebRequest GroupJoinRequestReject(string joinRequestId) => Submit("grp/1/join_request/1/reject", new Dictionary<string, object> { { "join_request_id", joinRequestId } });
		public static IWebRequest GroupJoinRequestOwnerList(string groupId) => Submit("grp/1/join_request/1/owner_list", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupJoinRequestUserList() => Submit("grp/1/join_request/1/user_list", null);
		public static IWebRequest GroupUserPendingInvitations() => Submit("grp/1/invite/1/user_list", null);
		public static IWebRequest GroupOwnerPendingInvitations(string groupId) => Submit("grp/1/invite/1/owner_list", new Dictionary<string, object> { { "clan_id", groupId } });
		public static IWebRequest GroupAcceptInvite(string token) => Submit("grp/1/invite/1/accept", new Dictionary<string, object> { { "token", token } });
		public static IWebRequest GroupRejectInvite(string token) => Submit("grp/1/invite/1/reject", new Dictionary<string, object> { { "token", token } });
		public static IWebRequest GroupRevokeSentInvite(string token) => Submit("grp/1/invite/1/revoke", new Dictionary<string, object> { { "token", token } });
		public static IWebRequest RefreshInviteData(string token) => Submit("grp/1/invite/1/get", new Dictionary<string, object> { { "token", token } });
		public static IWebRequest GroupSendInviteViaFriendCode(string groupId, string friendCode) => Submit("grp/1/invite/1/send", new Dictionary<string, object> { { "clan_id", groupId }, { "friend_code", friendCode } });
		public static IWebRequest GroupSendInviteViaUserId(string groupId, IEnumerable<long> userIds) => Submit("grp/1/invite/1/send", new Dictionary<string, object> { { "clan_id", groupId }, { "user_ids", new List<long>(userIds).ConvertAll(id => id.ToString()).ToArray() } });

		#endregion
	}
}
