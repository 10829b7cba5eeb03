/*
 * Keeps the player's mailbox in step with the message web service and a local mail database, and
 * sends messages and invites. Registration waits for a user ID and the MailConfigV2 configuration,
 * then creates the database and marks the manager initialised, and the welcome-mail task waits on
 * that state as well. The update loop, presence hints passed through a two-second timer, and
 * outside callers all reach GetMessageList, which will not start a second fetch coroutine while
 * m_msgGenRoutine is set. A fetch asks for mail since LastAccessed, synchronises the database,
 * shows a notification for the newest unread record and fires MailUpdated. The send methods share
 * one pending success callback, which SentCallback clears and then invokes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using Brivator.Metrics;
using GARRAREX.Usermail;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Newtonsoft.Json;
using UnityEngine;
using UsernameService = GARRAREX.UsernameService;
using Presence = GARRAREX.Presence;

namespace Brivator
{
	[ServiceImplementation]
	public class MessageManager : IDependsOnServices, IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener
	{
		/// <summary>
		/// Makes the first eligible update tick fetch mail at once, without waiting for the polling
		/// interval.
		/// </summary>
		private bool m_FirstTimeLoad = true;
		/// <summary>
		/// Stays true until a fetch synchronises the database. While it is true, the inventory
		/// refresh on new gifts is skipped and ProcessWelcomeMessage keeps waiting.
		/// </summary>
		public bool InitialLoad { get; private set; } = true;
		/// <summary>
		/// There is a single slot, so a second send made before the first finishes overwrites it,
		/// and only the later caller is told the result.
		/// </summary>
		private Hub.OnSuccessCallback m_SuccessCallback;
		private Timer m_PresenceHintTimer;
		private const float PRESENCE_HINT_TIMER = 2f;
		/// <summary>
		/// Holds the Time.time of the last fetch or connected check. TimeCheck measures elapsed
		/// time from this value.
		/// </summary>
		private float m_LoadMailTime = 0f;
		/// <summary>
		/// The interval in seconds after which a non-forced GetMessageList call is upgraded to a
		/// real fetch.
		/// </summary>
		private const float m_GetMsgListWait = 60f;
		/// <summary>
		/// The polling interval in seconds used by OnUpdate.
		/// </summary>
		private const float m_AutoDownloadTime = 300f;
		private bool m_RefreshCoinTotal = false;
		/// <summary>
		/// Holds a value while a fetch coroutine is running, and is cleared when that coroutine
		/// ends or stops on a server error.
		/// </summary>
		private Coroutine m_msgGenRoutine;

		public Action<bool> MailUpdated; //wasOpened
		
		/// <summary>
		/// Set from the MaintenanceMonitor event, and pauses polling in OnUpdate while true.
		/// </summary>
		private bool m_MaintenanceActive = false;
		/// <summary>
		/// Becomes true only once the enabled feature's database has left the UNKNOWN and
		/// INITIALISING states.
		/// </summary>
		private bool IsInitialised { get; set; }
		public bool FeatureEnabled { get; private set; }

		public bool ShowMaintenance { get; private set; }

		private UserMailLiteDB NewMailLiteDB { get; set; }
		private long LastAccessed
		{
			get { return NewMailLiteDB.LastAccessed; }
		}

		public Type[] DependsOnServices
		{
			get { return new[] { typeof(UsernameService), }; }
		}

		/// <summary>
		/// Guards ProcessWelcomeMessage so its body runs at most once per instance.
		/// </summary>
		private bool SetWelcomeMessage { get; set; }

		#region Public Methods
		/// <summary>
		/// A non-forced call fetches only when TimeCheck reports at least 60 seconds since the last
		/// stamp. For example, with a stamp at 100 s, a call at 170 s while disconnected fetches,
		/// because 70 ≥ 60. A forced call cancels any pending presence-hint timer, because this
		/// fetch covers that hint.
		/// </summary>
		public void GetMessageList(bool forceUpdate = false)
		{
			if (!FeatureEnabled)
			{
				LogService.LogWarning("MSG", "Mail feature currently disabled");
				return;
			}

			LogService.Log("MSG", $"GetMessageList");
			LogService.Log("MSG", $"\tLoadMailTime:({m_LoadMailTime})");
			LogService.Log("MSG", $"\tForce Update:({forceUpdate})");
			LogService.Log("MSG", $"\tLastAccessed:({LastAccessed})");
			if (!forceUpdate && TimeCheck(m_GetMsgListWait))
				forceUpdate = true;

			if (forceUpdate)
			{
				if (m_PresenceHintTimer != null)
				{
					m_PresenceHintTimer.Remove();
					m_PresenceHintTimer = null;
				}
				// The time is stamped before the in-progress check, so a call that gets skipped
				// still restarts the polling interval.
				m_LoadMailTime = Time.time;
				if (m_msgGenRoutine != null)
				{
					LogService.LogWarning("MSG", "mail check in progress...skipping");
					return;
				}
				// The coroutine is hosted on Services.AvakinApi because this class is not a
				// MonoBehaviour and cannot start coroutines itself.
				m_msgGenRoutine = Services.AvakinApi.StartCoroutine(GenerateMessageCoroutine());
			}

		}

		public void DeleteMessage(string messageId)
		{
			if (!FeatureEnabled)
			{
				return;
			}

			// If the database was never created, the null-conditional makes this a silent no-op,
			// and listeners are not notified.
			NewMailLiteDB?.DeleteMessage(messageId, _ => MailUpdated.AttemptInvoke(false)).Forget();
		}

		/// <summary>
		/// When the feature is disabled, the callback still fires so the caller does not wait
		/// forever. When the database is null, neither the callback nor MailUpdated fires.
		/// </summary>
		public void DeleteMessage(DeleteMsg message, System.Action callback)
		{
			if (!FeatureEnabled)
			{
				callback.AttemptInvoke();
				return;
			}

			NewMailLiteDB?.DeleteMessage(message, result =>
			{
				callback.AttemptInvoke();
				MailUpdated.AttemptInvoke(false);
			}).Forget();
		}

		public void DeleteMessages(List<DeleteMsg> deleteList, System.Action callback)
		{
			if (!FeatureEnabled)
			{
				callback.AttemptInvoke();
				return;
			}

			NewMailLiteDB?.DeleteMessages(deleteList, result =>
			{
				callback.AttemptInvoke();
				MailUpdated.AttemptInvoke(false);
			}).Forget();
		}

		/// <summary>
		/// Requires game data because the invite payload embeds Hub.GameData as JSON. The stat is
		/// counted before the request is sent, whatever its outcome.
		/// </summary>
		public void SendInvite(string userID)
		{
			if (!Hub.HasSetGameData || !FeatureEnabled)
				return;

			IncrementInvitesSentStat();

			var request = WebServices.MessageSend(userID, "invite", GenerateSceneInvite());
			request.OnFinished += SentCallback;
		}

		public void SendInvite(List<Friend> userList)
		{
			if (!Hub.HasSetGameData || !FeatureEnabled)
				return;

			IncrementInvitesSentStat();

			var request = WebServices.MessageSend(userList.Select(friend => friend.SouqaID), "invite", GenerateSceneInvite());
			request.OnFinished += SentCallback;
		}

		private static void IncrementInvitesSentStat()
		{
			//only care about invites sent when at home: Task 319
			if (Services.Main.AreaState == Main.eAreaState.Owned)
				Services.Stats.Increase("InvitesSent", 1);
		}

		/// <summary>
		/// The expiry is server time plus 15 minutes, expressed as seconds since the Unix epoch (a
		/// double). For example, a ServerTime 10,000 s after the epoch gives an expiry of 10,900.
		/// </summary>
		private static Dictionary<string, object> GenerateSceneInvite()
		{
			var timeStamp = WebServices.ServerTime.AddMinutes(15);
			var timeSpan = (timeStamp - new DateTime(1970, 1, 1));

			var lData = new Dictionary<string, object>();
			lData.Add("type", "scene");
			lData.Add("expiry", timeSpan.TotalSeconds);
			lData.Add("extra_data", Hub.GameData.GetJsonString());

			return lData;
		}

		/// <summary>
		/// Sends caller-supplied data as an "invite" without the game-data check and without the
		/// invites stat.
		/// </summary>
		public void SendDeeplink(List<Friend> friendList, Dictionary<string, object> data)
		{
			if (!FeatureEnabled)
			{
				return;
			}

			var request = WebServices.MessageSend(friendList.Select(friend => friend.SouqaID), "invite", data);
			request.OnFinished += SentCallback;
		}

		public void MarkMessageRead(string mailId)
		{
			if (!FeatureEnabled)
			{
				return;
			}

			// The MailUpdated delegate itself is handed to the database as its completion
			// callback.
			NewMailLiteDB?.UpdateRead(mailId, MailUpdated).Forget();
		}
		
		/// <summary>
		/// Passes null to the callback when the feature is disabled, and otherwise waits for the
		/// async query as a coroutine.
		/// </summary>
		public IEnumerator GetMessagesOfType(Action<List<Message>> callback, UserMailRecord.MailType type)
		{
			if (!FeatureEnabled)
			{
				callback.AttemptInvoke(null);
				yield break;
			}
			
			yield return ProcessRequest(callback, type).ToCoroutine();
		}
		
		private async UniTask ProcessRequest(Action<List<Message>> callback, UserMailRecord.MailType type)
		{
			var records = await NewMailLiteDB.GetMail(type);
			// An empty or missing result is reported as null rather than as an empty list.
			var messages = records != null && records.Count > 0  ? UserMailLiteDB.ConvertUserMailList(records) : null;
			callback.AttemptInvoke(messages);
		}

		/// <summary>
		/// Maps gift to Gift, invite to Invite and normal to Message. Any other type, including
		/// unknown and currency, counts across All mail.
		/// </summary>
		public int GetUnreadMessageCount(Message.eMessageType type = Message.eMessageType.unknown)
		{
			if (!FeatureEnabled)
			{
				return 0;
			}

			UserMailRecord.MailType mailType;
			switch (type)
			{
				case Message.eMessageType.gift:
					mailType = UserMailRecord.MailType.Gift;
					break;
				
				case Message.eMessageType.invite:
					mailType = UserMailRecord.MailType.Invite;
					break;
				
				default:
					mailType = type == Message.eMessageType.normal ? UserMailRecord.MailType.Message : UserMailRecord.MailType.All;
					break;
			}

			return NewMailLiteDB.UnreadCount(mailType == UserMailRecord.MailType.All ? UserMailRecord.MailType.All : mailType);
		}
		
		/// <summary>
		/// The popup text comes from GetDisableFeatureText, so it shows the maintenance message
		/// only when the config asks for it.
		/// </summary>
		public void DisplayFeatureDisabledPopup(Action onClosePressed = null)
		{
			//Maintenace or error message
			var popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, string.Empty,
				GetDisableFeatureText().Localise(), onClosePressed);
			popupData.VisualStyle = PopupData.Style.eTheme.White;
			popupData.TopData = null;
			popupData.AutoDismiss = true;
			
			popupData.PreferedHeight = 420;
			popupData.PreferedWidth = 766;

			PopupController.Show(popupData);
		}

		public LocalisationKey GetDisableFeatureText()
		{
			return !ShowMaintenance ? LocalisationKeys.GenericError : LocalisationKeys.AppMaintenance;
		}

		/// <summary>
		/// The flag is set before the first await, so a concurrent second call returns at once.
		/// With the feature disabled, IsInitialised is never set, and this task keeps waiting.
		/// </summary>
		public async UniTask ProcessWelcomeMessage()
		{
			if (SetWelcomeMessage)
			{
				return;
			}

			SetWelcomeMessage = true;
			
			await UniTask.WaitUntil(() => IsInitialised && !InitialLoad);
			await UniTask.WaitUntil(() => { return Services.User.AccountStatus == User.eAccountStatus.ACTIVE; }) ;
			
			if (await AddWelcomeMessage())
			{
				// The notification is raised before listeners refresh, so the welcome mail is
				// announced like any newly fetched mail.
				Services.AvakinApi.StartCoroutine(CheckAndFireNotification());
				MailUpdated.AttemptInvoke(false);
			}
		}

		private void OnMaintenanceStatusChanged(bool isActive)
		{
			m_MaintenanceActive = isActive;
		}
		#endregion

		#region Private Methods
		//user initiated message sending
		public void SendMessage(string userID, string message, Hub.OnSuccessCallback callback)
		{
			if (!FeatureEnabled)
			{
				callback(false);
				return;
			}

			Services.UIManager.PushSpinner("Message", LocalisationKeys.SendingMessage.Localise());

			if (!Hub.IsChallengeComplete("Hub_SendMessToFri") && FriendsManager.FriendsCount > 0)
			{
				if (FriendsManager.FriendsList.Find(x => x.SouqaID == userID) != null) Hub.CompleteChallenge("Hub_SendMessToFri", true);
			}

			m_SuccessCallback = callback;
			Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.Mails, 1);
			var request = WebServices.MessageSend(userID, "normal", MessageData(message));
			request.OnFinished += SentCallback;
		}

		public void SendMessage(List<string> userList, string message, Hub.OnSuccessCallback callback)
		{
			if (!FeatureEnabled)
			{
				callback(false);
				return;
			}

			Services.UIManager.PushSpinner("Message", LocalisationKeys.SendingMessage.Localise());

			if (!Hub.IsChallengeComplete("Hub_SendMessToFri") && FriendsManager.FriendsCount > 0)
			{
				// Stops at the first recipient found in the friends list, because one match is
				// enough to complete the challenge.
				for (int i = 0; i < userList.Count; i++)
				{
					if (FriendsManager.FriendsList.Find(x => x.SouqaID == userList[i]) != null) { Hub.CompleteChallenge("Hub_SendMessToFri", true); break; }
				}
			}

			m_SuccessCallback = callback;
			Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.Mails, 1);
			var request = WebServices.MessageSend(userList, "normal", MessageData(message));
			request.OnFinished += SentCallback;
		}

		/// <summary>
		/// If escaping throws, the raw text is sent. The subject is the first 32 characters of the
		/// escaped text, plus "..." when longer. For example, a 40-character message gives a
		/// 35-character subject. Escape sequences count toward the 32.
		/// </summary>
		private static Dictionary<string, object> MessageData(string message)
		{
			try
			{
				message = LifeCompression.EscapeUTF16(message);
			}
			catch(Exception e)
			{
				LogService.LogError($"Failed to escape message content: {e.Message}");
			}
			
			string lSubject = message.Length > 32 ? message.Substring(0, 32) : message;
			if(message.Length > 32)
			{
				lSubject = string.Concat(lSubject, "...");
			}

			return new Dictionary<string, object> {{"message", message}, {"subject", lSubject}};
		}
		#endregion
		
		#region Callbacks

		/// <summary>
		/// Subscribes to maintenance changes, then starts initialisation and the welcome task,
		/// which waits on it. Update-loop polling starts last.
		/// </summary>
		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
			Initialise().Forget();
			ProcessWelcomeMessage().Forget();
			Services.MonoBehaviourEvents.SubscribeToUpdateLoop(this);
		}

		/// <summary>
		/// Stops any in-flight fetch before shutting down the database it writes into.
		/// </summary>
		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			if (m_msgGenRoutine != null)
			{
				Services.AvakinApi.StopCoroutine(m_msgGenRoutine);
			}

			NewMailLiteDB?.Shutdown();
		}

		/// <summary>
		/// Polling is paused until the profile has loaded, during maintenance, and while the
		/// feature is disabled. The first eligible tick fetches; after that, TimeCheck allows a
		/// fetch every 300 s.
		/// </summary>
		void IOnUpdateListener.OnUpdate()
		{
			if (!Services.User.ProfileLoaded || m_MaintenanceActive || !FeatureEnabled)
			{
				return;
			}

			if (TimeCheck(m_AutoDownloadTime) || m_FirstTimeLoad)
			{
				LogService.Log("MSG", "tmr triggering mail check");
				GetMessageList(true);
				m_FirstTimeLoad = false;
			}
		}	

		/// <summary>
		/// While the presence client is connected, the stamp keeps moving forward and this returns
		/// false, so timed polling is off and fetches come from hints or forced calls. Otherwise it
		/// returns true when the wait has elapsed, or when the stamp is negative or in the future.
		/// For example, with a stamp of 50, a time of 400 and a wait of 300, it returns true and
		/// the stamp becomes 400.
		/// </summary>
		private bool TimeCheck(float lWaitTime)
		{
			if (Services.Client.IsConnected())
			{
				m_LoadMailTime = Time.time;
				return false;
			}

			if (m_LoadMailTime < 0 || Time.time - m_LoadMailTime >= lWaitTime || m_LoadMailTime > Time.time)
			{
				m_LoadMailTime = Time.time;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Once the Hub_ReadWelcMess challenge is complete, the welcome mail is never added again.
		/// Otherwise the database decides whether it adds one.
		/// </summary>
		private async UniTask<bool> AddWelcomeMessage()
		{
			if (ChallengeManager.IsChallengeComplete("Hub_ReadWelcMess"))
			{
				return false;  // Already Added
			}

			return await NewMailLiteDB.ProcessAutoWelcomeMail();
		}

		/// <summary>
		/// If MailConfigV2 cannot be read as MailConfig, FeatureEnabled stays false and no database
		/// is created. When initialisation does proceed, any database status other than UNKNOWN or
		/// INITIALISING counts as initialised.
		/// </summary>
		private async UniTask Initialise()
		{
			if (NewMailLiteDB != null)
			{
				//already initialised
				return;
			}

			await UniTask.WaitUntil(() => !string.IsNullOrEmpty(Services.User.SouqaID));
			await UniTask.WaitUntil(() => Services.Configuration.HasValue("MailConfigV2"));

			if (Services.Configuration.GetValue<MailConfig>("MailConfigV2", out var cfg))
			{
				FeatureEnabled = cfg.IsEnabled;
				ShowMaintenance = cfg.DisplayMaintenance;
			}

			if (!FeatureEnabled)
			{
				IsInitialised = false;
				return;
			}

			NewMailLiteDB = new UserMailLiteDB();

			await UniTask.WaitUntil(() =>
			{
				var lStatus = NewMailLiteDB.Status;
				return lStatus != UserMailLiteDB.eInitState.UNKNOWN && lStatus != UserMailLiteDB.eInitState.INITIALISING;
			});

			IsInitialised = true;
		}

		/// <summary>
		/// Waits one frame at a time until initialisation completes. On an "error" entry in the
		/// response, it logs, clears the routine slot and ends without syncing, so InitialLoad
		/// stays true.
		/// </summary>
		private IEnumerator GenerateMessageCoroutine()
		{
			while (!IsInitialised)
			{
				yield return null;
			}
			
			LogService.Log("MSG", "new mail check");

			IWebRequest lWebRequest = WebServices.MessageList(LastAccessed);
			yield return lWebRequest.WaitForCompletionEnumerator();

			if (lWebRequest.ResponseData.GetValidEntry("error", out string lError))
			{
				LogService.LogWarning("MSG", ZString.Format("UserMailDBHandler::OnWebResponse::{0}", lError));
				m_msgGenRoutine = null;
				yield break;
			}

			yield return NewMailLiteDB.SynchroniseMail(lWebRequest.ResponseData).ToCoroutine();

			// A gift can arrive before its inventory item, so the owned-item list is re-requested.
			// This is skipped during the initial load.
			if (NewMailLiteDB.GiftTypeInserted && !InitialLoad)
			{
				//We are grabbing profile and item list here because server deliver the actual message then inventory item as soon
				//as we detect a new gift we grab both again to sync.
				//Need to be careful about spam calls.
				Services.User.GetOwnedItemList();
			}

			// Clearing InitialLoad here releases the wait in ProcessWelcomeMessage.
			InitialLoad = false;
			yield return CheckAndFireNotification();
			MailUpdated.AttemptInvoke(false);
			m_msgGenRoutine = null;
		}

		/// <summary>
		/// Considers only the database's newest record, and only if it converts to a Message and is
		/// unread. The display name comes from the message extras; otherwise a username lookup is
		/// made, preferring ProcessedName over Name.
		/// </summary>
		private IEnumerator CheckAndFireNotification()
		{
			if (!NewMailLiteDB.HasNewMessage)
			{
				yield break;
			}

			NotificationData lNotificationData = null;

			var lCurrentMessage = UserMailRecord.ToMessage(NewMailLiteDB.NewRecord);

			if (lCurrentMessage == null)
			{
				yield break;
			}

			if (!lCurrentMessage.Unread)
			{
				yield break;
			}

			string displayName = string.Empty;

			if (lCurrentMessage.Extras != null && lCurrentMessage.Extras.GetValidEntry("display_name", out displayName))
			{
				//This means user has a been set by some means.
			}
			else
			{
				//Key not found...Lets look up.
				var nameLookup =
					Services.Username.LookUp(lCurrentMessage.SenderID);

				yield return nameLookup;

				if (nameLookup != null && nameLookup.IsSuccess)
				{
					displayName = string.IsNullOrEmpty(nameLookup.Get().ProcessedName)
						? nameLookup.Get().Name
						: nameLookup.Get().ProcessedName;
				}
			}

			// Types not listed here produce no notification. An invite whose Object is a fashion
			// DeepLinkMessage gets the Fashion notification; any other invite, including one with
			// a null Object, gets Invite.
			switch (lCurrentMessage.Type)
			{
				case Message.eMessageType.gift:
				case Message.eMessageType.currency:
					lNotificationData = new NotificationData(
						NotificationData.eNotificationType.Gift, null);
					break;
				case Message.eMessageType.reward:
					lNotificationData = new NotificationData(
						NotificationData.eNotificationType.Reward, null);
					break;
				case Message.eMessageType.normal:
				case Message.eMessageType.convert:
				case Message.eMessageType.subscription:
					lNotificationData = new NotificationData(
						NotificationData.eNotificationType.Message, null);
					break;
				case Message.eMessageType.invite:
					DeepLinkMessage message = lCurrentMessage.Object as DeepLinkMessage;
					lNotificationData = message is { Type: DeepLinkMessage.eType.fashion }
						? new NotificationData(NotificationData.eNotificationType.Fashion, null)
						: new NotificationData(NotificationData.eNotificationType.Invite, null);
					break;
			}
			
			if (lNotificationData != null)
			{
				lNotificationData.MailID = lCurrentMessage.MailID;
				lNotificationData.SouqaID = lCurrentMessage.SenderID;
				// An empty name from both the extras and the lookup falls back to "Unknown".
				lNotificationData.NickName = string.IsNullOrEmpty(displayName) ? "Unknown" : displayName;
				lNotificationData.Message = lCurrentMessage.SenderMessage;

				Services.UIManager.PushNotification(lNotificationData);
			}
		}

		/// <summary>
		/// Pops the send spinner and logs any server error entry. It then reports whether the
		/// response status was Successful to the saved callback. The slot is cleared before the
		/// call, so the callback can start a new send.
		/// </summary>
		private void SentCallback(IWebRequest lRequest)
		{
			Services.UIManager.PopSpinner("Message");

			Dictionary<string, object>  lData = lRequest.ResponseData;

			if (lData != null && lData.Count > 0)
			{
				if (lRequest.ResponseData.GetValidEntry("error", out string lError))
				{
					LogService.LogWarning("MessageManager::CompleteCallback::{0}", lError);
				}
			}

			if (m_SuccessCallback != null)
			{
				Hub.OnSuccessCallback lCallback = m_SuccessCallback;
				m_SuccessCallback = null;
				lCallback(lRequest != null && lRequest.ResponseStatus == eResponseStatus.Successful);
			}
		}

		/// <summary>
		/// Clears the in-flight flag first, so the next GetCurrency hint can request the balance
		/// again even if this request failed.
		/// </summary>
		private void GetCoinsCallback(IWebRequest lRequest)
		{
			m_RefreshCoinTotal = false;

			if (Services.User.ProfileLoaded && lRequest.ResponseStatus == eResponseStatus.Successful)
			{
				Services.User.UpdateInventoryItems(lRequest.ResponseData);
			}
		}
		#endregion

		#region Presence Hints

		/// <summary>
		/// Delegate.Combine appends this handler while keeping any handlers already on
		/// HintCallback. Calling this twice subscribes the handler twice.
		/// </summary>
		internal void SetupPresenceServer()
		{
			Presence.Client client = Services.Client;
			client.HintCallback = (Action<Presence.eHint>)Delegate.Combine(client.HintCallback, new Action<Presence.eHint>(PresenceHintUpdate));
		}

		/// <summary>
		/// When the feature is enabled, mail hints start the two-second timer and reuse the same
		/// Timer object across repeated hints. A currency hint requests the balance unless a
		/// balance request is already in flight.
		/// </summary>
		private void PresenceHintUpdate(GARRAREX.Presence.eHint hint)
		{
			if (IsMailHint(hint))
			{
				if (FeatureEnabled)
				{
					if (m_PresenceHintTimer == null)
					{
						m_PresenceHintTimer = new Timer(PRESENCE_HINT_TIMER, new Timer.OnTimeElapsedDelegate(PresenceHintTimer), Timer.eMode.TimeDelta);
					}

					LogService.Log("MSG", "Presence Hint Timer Started");
					m_PresenceHintTimer.Start();
				}
			}
			else if (hint == Presence.eHint.GetCurrency)
			{
				if (m_RefreshCoinTotal == false)
				{
					m_RefreshCoinTotal = true;
					IWebRequest balanceRequest = WebServices.GetBalance();
					balanceRequest.OnFinished += GetCoinsCallback;
				}
			}
		}

		/// <summary>
		/// The timer removes itself before the forced fetch. GetMessageList then clears
		/// m_PresenceHintTimer, so the next hint creates a new Timer.
		/// </summary>
		private void PresenceHintTimer(Timer lTimer)
		{
			lTimer.Remove();
			GetMessageList(true);
		}

		/// <summary>
		/// Reconnected counts as a mail hint, so mail is fetched again after the presence
		/// connection returns.
		/// </summary>
		private static bool IsMailHint(Presence.eHint hint) =>
			hint == Presence.eHint.GiftMail ||
			hint == Presence.eHint.Mail || 
			hint == Presence.eHint.AutoMail ||
			hint == Presence.eHint.CoinsReceived ||
			hint == Presence.eHint.GiftPurchased ||
			hint == Presence.eHint.Reconnected;
		
		#endregion
	}
}
