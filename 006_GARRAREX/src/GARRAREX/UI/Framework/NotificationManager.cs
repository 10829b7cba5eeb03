/*
 * Queues in-game toast notifications by priority and shows them one at a time in a single
 * notification panel. PushNotification either starts a delay coroutine on Services.Main for items
 * with nonzero Seconds or adds the item to its priority list and tries to show it. When the panel
 * reports a press or a finish, the current item is popped and ShowNextNotification shows the
 * newest item of the highest non-empty priority, or closes the panel when nothing is left.
 * m_Stack, m_Schedules, m_CurrentNotifications and m_CurrentData are shared by every method.
 * Objects registered through Lock hold display back until the last one is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using DeepLinking;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Framework
{
	public class NotificationManager : MonoBehaviour
	{
		/// <summary>
		/// Cap on queued items as counted by m_CurrentNotifications; scheduled items are not
		/// counted.
		/// </summary>
		private const int MAX_NOTIFICATIONS = 8;

		private Panel_Notification			m_Panel;
		
		/// <summary>
		/// One list per priority, used as a stack: the last element is both shown first and evicted
		/// first.
		/// </summary>
		private Dictionary<ePriority, List<Brivator.NotificationData>>		m_Stack;
		/// <summary>
		/// Pending delayed items keyed by their data object; Dictionary.Add throws if the same
		/// object is scheduled twice while still pending.
		/// </summary>
		private Dictionary<Brivator.NotificationData, Coroutine>			m_Schedules;
		
		/// <summary>
		/// Data last handed to the panel; it is not cleared when popped, so it can refer to an item
		/// no longer queued.
		/// </summary>
		private Brivator.NotificationData 		m_CurrentData;
		/// <summary>
		/// Objects currently holding display back; while Count is above zero Show returns without
		/// showing.
		/// </summary>
		private ObjectLock m_Lock;

		private int				m_CurrentNotifications;
		
		private bool m_DeviceLevelAvailability;
		public bool DeviceLevelAvailability => m_DeviceLevelAvailability;
		
		/// <summary>
		/// Latches true after the first call with setup true, so later calls with false still
		/// recheck.
		/// </summary>
		private bool m_IsGameSetup;

		public event Action<bool> m_DeviceLevelChangedEvent;
		public event Action<Brivator.NotificationData> OnNotificationPressedEvent;

		public NotificationManager()
		{
			m_Lock = new ObjectLock( null, null, true );

			m_Stack		= new Dictionary<ePriority, List<Brivator.NotificationData>>();
			m_Schedules	= new Dictionary<Brivator.NotificationData, Coroutine>();

			// Every enum value, COUNT included, gets a list, so indexing m_Stack by any ePriority
			// never misses.
			foreach (ePriority i in Enum.GetValues(typeof(ePriority)))
			{
				m_Stack.Add(i, new List<Brivator.NotificationData>());
			}
		}

		public void PushNotification( Brivator.NotificationData data)
		{
			// With notifications disabled the item is dropped outright, not queued for later.
			if (!LifeSettings.ShowNotifications)
			{
				return;
			}
			
			if (data.Seconds != 0)
			{
				// ScheduleCR zeroes Seconds when the delay ends and calls back in here, so the
				// item then takes the immediate path.
				m_Schedules.Add(data, Services.Main.StartCoroutine(ScheduleCR(data)));
				return;
			}

			var priority	= GetPriority(data.Type);

			// When full, evict the newest item of the lowest non-empty priority not above the
			// incoming one. Example: 8 Medium items and an incoming High: Low is empty, Medium's
			// last item is popped, then the High is added. With 8 High items and an incoming
			// Medium, the loop reaches High and the incoming item is dropped.
			if (m_CurrentNotifications + 1 > MAX_NOTIFICATIONS)
			{
				for (int i = (int) ePriority.Low; i < (int) ePriority.COUNT; i++)
				{
					ePriority currentPriority = (ePriority) i;
					if (currentPriority > priority) //We can't flush notification,so abort
					{
						return;
					}
					
					if (m_Stack[currentPriority].Count == 0)
					{
						continue;
					}
					
					PopNotification(m_Stack[currentPriority].Last(), false);
					break;
				}
			}
			
			m_Stack[priority].Add(data);
			m_CurrentNotifications++;
			// Not forced, so an already visible toast stays up and this item waits in its list.
			Show(data, false);
		}

		/// <summary>
		/// Removes one item: a scheduled item only has its coroutine stopped, otherwise it leaves
		/// its priority list; the count drops only when Remove actually found it, so a repeat pop
		/// does not skew the count.
		/// </summary>
		public void PopNotification( Brivator.NotificationData data, bool pushNext ) 
		{
			if (m_Schedules.ContainsKey(data))
			{
				Services.Main.StopCoroutine(m_Schedules[data]);
				m_Schedules.Remove(data);
				return;
			}
			
			var priority = GetPriority( data.Type );
			
			if (m_Stack[priority].Remove(data))
			{
				m_CurrentNotifications--;
			}

			if (pushNext)
			{
				ShowNextNotification();
			}
		}

		/// <summary>
		/// Drops every scheduled and queued item of the given type; ToList snapshots the schedules
		/// so entries can be removed while looping.
		/// </summary>
		public void PopNotification(Brivator.NotificationData.eNotificationType type, bool pushNext = true)
		{
			if (m_Schedules.Count > 0)
			{
				foreach (var entry in m_Schedules.ToList())
				{
					if (entry.Key.Type == type)
					{
						Services.Main.StopCoroutine(m_Schedules[entry.Key]);
						m_Schedules.Remove(entry.Key);
					}
				}
			}
			
			var priority = GetPriority(type);

			// Walks backwards so RemoveAt does not shift unvisited elements.
			for (int i = m_Stack[priority].Count - 1; i >= 0; i--)
			{
				if (m_Stack[priority][i].Type == type)
				{
					m_Stack[priority].RemoveAt(i);
					m_CurrentNotifications--;
				}	
			}

			if (pushNext)
			{
				ShowNextNotification();
			}
		}

		/// <summary>
		/// Only the first Lock by a given object hides the panel; repeats are ignored.
		/// </summary>
		public void Lock( object obj )
		{
			if ( !m_Lock.Objects.Contains( obj ) )
			{
				m_Lock.AddObject( obj );

				if ( m_Panel != null )
				{
					m_Panel.Hide( false, false );
				}
			}
		}

		public void Unlock( object obj )
		{
			if ( !m_Lock.Objects.Contains( obj ) )
			{
				return;
			}

			m_Lock.RemoveObject( obj );

			// Display resumes only when the last lock is released: with no panel yet the next
			// queued item is shown, otherwise the existing panel is shown again.
			if ( m_Lock.Count == 0 )
			{
				if ( m_Panel == null )
				{
					ShowNextNotification( );
				}
				else
				{
					m_Panel.Show( false );
				}
			}
		}

		/// <summary>
		/// Check device notifications on game launch or enter game state
		/// </summary>
		public void CheckDeviceNotifications( bool setup )
		{
			if( setup || m_IsGameSetup )
			{
				m_IsGameSetup = true;

				// Subscribe before starting the check so a result raised during the call is not
				// missed; the handler unsubscribes itself after one result.
				Services.PushwooshNotificator.DeviceNotificationAvailabilityEventHandler += OnNotificationAvailability;
				Services.PushwooshNotificator.CheckDeviceNotificationAvailability();
			}
		}
		/// <summary>
		/// Matches identifier against MailID in every priority list; scheduled items are not
		/// searched.
		/// </summary>
		public bool HasNotification(string identifier)
		{
			foreach(KeyValuePair<ePriority, List<Brivator.NotificationData>> pair in m_Stack)
			{
				if (HasNotification( pair.Key, identifier )) {
					return true;
				}
			}

			return false;
		}

		public void ClearNotificationsByTag(Brivator.NotificationData.eTag tag)
		{
			// None is the untagged value, so clearing by it is refused.
			if (tag == Brivator.NotificationData.eTag.None)
			{
				return;
			}
			
			foreach (var entry in m_Stack)
			{
				if(entry.Value.Count > 0)
				{
					// Subtracts the number RemoveIf reports so the count stays in step with the
					// lists.
					m_CurrentNotifications -= entry.Value.RemoveIf(x => x.Tag == tag);
				}
			}
			
			if (m_Schedules.Count > 0)
			{
				foreach (var entry in m_Schedules.ToList())
				{
					if (entry.Key.Tag == tag)
					{
						Services.Main.StopCoroutine(m_Schedules[entry.Key]);
						m_Schedules.Remove(entry.Key);
					}
				}
			}
			
			// If the item last shown carries the tag, the panel moves to the next queued item or
			// closes.
			if (m_CurrentData != null && m_CurrentData.Tag == tag)
			{
				ShowNextNotification();
			}
		}
		
		/// <summary>
		/// Empties all queues; scheduled items are cancelled only when includeScheduled is true.
		/// </summary>
		public void ClearNotifications(bool includeScheduled = false)
		{
			foreach (var entry in m_Stack)
			{
				entry.Value.Clear();
			}
			m_CurrentNotifications = 0;
			
			if (includeScheduled && m_Schedules.Count > 0)
			{
				foreach (var entry in m_Schedules.ToList())
				{
					Services.Main.StopCoroutine(m_Schedules[entry.Key]);
				}
				m_Schedules.Clear();
			}

			// The lists are now empty, so ShowNextNotification finds nothing and closes the panel.
			if (m_CurrentData != null)
			{
				ShowNextNotification();
			}
		}
		#region Utils
		private void Show(Brivator.NotificationData data, bool force )
		{
			// Being blocked here leaves the item in its list, so Unlock or a later pop can still
			// show it.
			if ( m_Lock.Count > 0 || Services.UIManager.InMaintenance || !LifeSettings.ShowNotifications)
			{
				return;
			}

			// The first show picks the data's own override panel or pushes a new one, and
			// subscribes the panel's events just once.
			if ( m_Panel == null )
			{
				var overridePanel = data.PanelOverride;
				if ( overridePanel != null )
				{
					m_Panel = overridePanel;
				}
				else
				{
					m_Panel = Services.UIManager.Push<Panel_Notification>( );
				}
				
				m_Panel.pressedEvent += PressedEvent;
				m_Panel.finishedEvent += FinishedEvent;
			}
			else if ( m_Panel.isActiveAndEnabled && !force )
			{
				return;
			}

			m_CurrentData	= data;
			if (m_CurrentData != null)
			{
				var currentState = Services.GameStateManager.GetCurrentState<State>();
				new ToastNotificationShown(m_CurrentData.Type.ToString(), currentState?.Id).Send();
			}
			m_Panel.Setup( data );
			m_Panel.Show( true );
		}

		/// <summary>
		/// Scans from High down while i &gt; 0, so the Low list at index 0 is never shown. Example:
		/// High holds [A, B] and Medium holds [C]; B is shown.
		/// </summary>
		private void ShowNextNotification( )
		{
			Brivator.NotificationData  data = null;

			for ( int i = ( int ) ePriority.High; i > 0; --i )
			{
				ePriority priority	= ( ePriority ) i;

				if ( m_Stack[priority].Count > 0 )
				{
					data	= m_Stack[priority].Last( );

					break;
				}
			}

			if ( data != null )
			{
				Show( data, true );
			}
			else
			{
				// Nothing left: unsubscribe from the panel and pop it if the UI manager still
				// exists.
				if ( m_Panel != null )
				{
					m_Panel.pressedEvent -= PressedEvent;
					m_Panel.finishedEvent -= FinishedEvent;
				}

				if ( Services.Ref.UIManager.Exists )
				{
					Services.UIManager.Pop<Panel_Notification>( true );
				}
			}
		}

		/// <summary>
		/// Relies on the enum's declared order: every type from Fashion through InteractionAnim,
		/// plus AgeVerification, is High and the rest are Medium; Low is never returned, so its
		/// list stays empty.
		/// </summary>
		private ePriority GetPriority( Brivator.NotificationData.eNotificationType type )
		{
			if ( ( type >= Brivator.NotificationData.eNotificationType.Fashion && type <= Brivator.NotificationData.eNotificationType.InteractionAnim )
			     || type == Brivator.NotificationData.eNotificationType.AgeVerification )
			{
				return ePriority.High;
			}

			return ePriority.Medium;
		}

		private bool HasNotification( ePriority priority, string identifier )
		{
			for ( int i = 0; i < m_Stack[priority].Count; ++i )
			{
				if ( m_Stack[priority][i].MailID == identifier )
				{
					return true;
				}
			}

			return false;
		}
		#endregion
		#region Events
		/// <summary>
		/// Must be paired with DeregisterEvents, or the handler stays on the static event after
		/// this object is destroyed.
		/// </summary>
		public void RegisterEvents()
		{
			TaskManager.OnDailyTasksComplete += OnDailyTaskComplete;
		}
		
		public void DeregisterEvents()
		{
			TaskManager.OnDailyTasksComplete -= OnDailyTaskComplete;
		}

		private void OnDailyTaskComplete(TaskManager.Task task)
		{
			// Unity's overloaded null check guards against a call arriving after this component
			// was destroyed.
			if (this != null && task != null)
			{
				var data = new Brivator.NotificationData(Brivator.NotificationData.eNotificationType.DailyTask)
				{
					Message = Brivator.Localisation.GetText("MyTask_Notification_Complete")
				};
				PushNotification(data);
			}
		}

		/// <summary>
		/// Routes a tap on the current toast by its type to a deep link, a state change or the
		/// friends and profile screens; types not listed only record the press. It then raises
		/// OnNotificationPressedEvent and finishes the toast, which pops it and shows the next one.
		/// </summary>
		private void PressedEvent(float notificationShownTime)
		{
			switch( m_CurrentData.Type )
			{
				case Brivator.NotificationData.eNotificationType.General:
				case Brivator.NotificationData.eNotificationType.Goal:
				case Brivator.NotificationData.eNotificationType.ChatMessage:
					Services.DeepLinkingService.ProcessDeepLinkAsync( m_CurrentData.Deeplink );
					break;
				case Brivator.NotificationData.eNotificationType.Message:
				{
					// Opens the mail messages section, adding the MailID when one is set.
					string deeplink = string.IsNullOrEmpty(m_CurrentData.MailID)
						                  ? "avakinlife://mail/messages"
						                  : ZString.Format("avakinlife://mail/messages/{0}", m_CurrentData.MailID);

					 Services.DeepLinkingService.ProcessDeepLinkAsync( deeplink );
				}
				break;
				case Brivator.NotificationData.eNotificationType.Invite:
				case Brivator.NotificationData.eNotificationType.Fashion:
				{
					string deeplink = string.IsNullOrEmpty(m_CurrentData.MailID)
						                  ? "avakinlife://mail/invites"
						                  : ZString.Format( "avakinlife://mail/invites/{0}", m_CurrentData.MailID );

					Services.DeepLinkingService.ProcessDeepLinkAsync( deeplink );
				}
				break;
				case Brivator.NotificationData.eNotificationType.Gift:
				case Brivator.NotificationData.eNotificationType.IAP:
				{
					string deeplink = string.IsNullOrEmpty(m_CurrentData.MailID)
						                  ? "avakinlife://mail/gifts"
						                  : ZString.Format( "avakinlife://mail/gifts/{0}", m_CurrentData.MailID );
					Services.DeepLinkingService.ProcessDeepLinkAsync( deeplink );
				}
				break;
				case Brivator.NotificationData.eNotificationType.Reward:
					Services.DeepLinkingService.ProcessDeepLinkAsync( "avakinlife://mail/challenges" );
					break;

				// Pops overlay states first so the interaction HUD opens over the game.
				case Brivator.NotificationData.eNotificationType.InteractionAnim:
					Services.GameStateManager.PopExact<State_MysteryBox>();
					Services.GameStateManager.PopExact<State_UserReporting>();
					Services.GameStateManager.PopExact<State_EarnCoins>();
					Services.UIInteractionHUD.OpenCurrent();
					break;
				case Brivator.NotificationData.eNotificationType.InteractionGift:
					Services.GameStateManager.PopExact<State_MysteryBox>();
					Services.GameStateManager.PopExact<State_UserReporting>();
					Services.GameStateManager.PopExact<State_EarnCoins>();
					break;

				case Brivator.NotificationData.eNotificationType.FriendOnline:
				case Brivator.NotificationData.eNotificationType.FriendJoinRoom:
				case Brivator.NotificationData.eNotificationType.FriendRequestAccepted:
					ProcessProfileOpen( m_CurrentData.SouqaID );
				break;
				case Brivator.NotificationData.eNotificationType.FriendRequestReceived:
					ProcessFriendOpen( m_CurrentData.SouqaID, State_Friends.ButtonType.Pending );
				break;
				case Brivator.NotificationData.eNotificationType.FriendsOnlineStart:
					ProcessFriendOpen( m_CurrentData.SouqaID, State_Friends.ButtonType.Friend );
				break;

				case Brivator.NotificationData.eNotificationType.DailyBonus:
					Services.DeepLinkingService.ProcessDeepLinkAsync( "avakinlife://newuserdaily" );
					break;

				case Brivator.NotificationData.eNotificationType.DailyTask:
					Services.GameStateManager.Push<State_DailyTask>(State_DailyTask.eSource.notification);
				break;
				
				case Brivator.NotificationData.eNotificationType.Groups:
				case Brivator.NotificationData.eNotificationType.GroupsChat:
					Services.DeepLinkingService.ProcessDeepLinkAsync( m_CurrentData.Deeplink );
					break;
				case Brivator.NotificationData.eNotificationType.AgeVerification:
					Services.DeepLinkingService.ProcessDeepLinkAsync("avakinlife://ageverification");
					break;
				case Brivator.NotificationData.eNotificationType.SteamSubscriptionEnded:
					Services.DeepLinkingService.ProcessDeepLinkAsync( m_CurrentData.Deeplink );
					break;
				case Brivator.NotificationData.eNotificationType.IAPOfferExpiring:
					Services.DeepLinkingService.ProcessDeepLinkAsync( m_CurrentData.Deeplink );
					break;
			}

			if (m_CurrentData != null)
			{
				var currentState = Services.GameStateManager.GetCurrentState<State>();
				new ToastNotificationPressed(m_CurrentData.Type.ToString(), currentState?.Id, notificationShownTime).Send();
			}

			OnNotificationPressedEvent.AttemptInvoke(m_CurrentData);
			FinishedEvent( );
		}

		private static void ProcessProfileOpen( string userID )
		{
			// Closes the shop state if present so the profile is pushed on top of the game.
			if( Services.GameStateManager.HasState<State_ShopMaster>() )
			{
				Services.GameStateManager.PopExact<State_ShopMaster>();
			}

			Services.GameStateManager.Push<State_Profile>( userID );
		}

		private static void ProcessFriendOpen( string userID, State_Friends.ButtonType type )
		{
			// ExtraData is set before the button press so it is already in place when the press is
			// handled.
			Services.UIManager.TopBarManager.ExtraData = new State_Friends.DeeplinkInfo( type, userID );
			Services.UIManager.TopBarManager.HandleButtonPress( TopBarManager.Type.Friends );
		}
		
		public void ReturnToGame( )
		{
			Services.InteractionManager.ShowInbox( );
		}

		/// <summary>
		/// Called by the panel when a toast ends and at the end of PressedEvent; pops the current
		/// item and advances.
		/// </summary>
		private void FinishedEvent( )
		{
			PopNotification( m_CurrentData, true );
		}

		/// <summary>
		/// One-shot handler: stores the result, unsubscribes, tells listeners, then saves the value
		/// under "device_notifications".
		/// </summary>
		private void OnNotificationAvailability(bool availability)
		{
			m_DeviceLevelAvailability = availability;

			Services.PushwooshNotificator.DeviceNotificationAvailabilityEventHandler -= OnNotificationAvailability;

			m_DeviceLevelChangedEvent.AttemptInvoke( availability );

			Services.Main.ChangeUserData( "device_notifications", availability );
		}

		private IEnumerator ScheduleCR(Brivator.NotificationData data)
		{
			if (data.Seconds != 0)
			{
				yield return new WaitForSeconds(data.Seconds);

				// Prevent popping, immediately push
				data.Seconds = 0;
				// Removes its own entry first so the schedule map no longer claims an item that is
				// now queued.
				if (m_Schedules.ContainsKey(data))
				{
					m_Schedules.Remove(data);
				}

				PushNotification(data);
			}
		}
		#endregion
		/// <summary>
		/// Values are compared and looped over as integers, so the declared order defines rank and
		/// COUNT is the loop bound.
		/// </summary>
		private enum ePriority
		{
			Low,
			Medium,
			High,
			COUNT
		}	
	}
}
