/*
 * Lists the user's group invitations received (Invitation) and join requests sent (JoinRequest) in
 * one scroller. Two left-hand buttons switch lists. Each switch rebuilds m_ScrollData from
 * GroupManager, reloads the scroller, and sets the title, empty message and counts. A cell's view
 * action pushes State_GroupDetails onto this state's own machine with the shared Data and a
 * refresh callback. Group updates refresh the list at once while running, or set RefreshUI so
 * OnResume refreshes later. A deeplink carrying a group id opens that group's list and its
 * details, then clears the deeplink.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using DeepLinking.Routing;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.ConfigurationClasses;

namespace GARRAREX.Groups
{
	public class State_GroupPending : StateWithStateMachine
	{
		private const string IdKey = nameof(State_GroupPending);
		/// <summary>
		/// These keys identify the two left-hand buttons for highlighting and badge counts, and
		/// must match the Ids given in GenerateLHSButtons.
		/// </summary>
		private const string PendingKey = "pending";
		private const string PendingSprite = "InviteIcon";
		private const string RequestKey = "request";
		private const string RequestSprite = "icon_invite";

		private global::Panel_GroupPending m_Panel;
		/// <summary>
		/// Created on the first GenerateListData call and refilled in place after that. Scroller
		/// cells read it by index.
		/// </summary>
		private List<SearchGroupCellData> m_ScrollData;

		private GroupsConfig Config { get; set; }
		/// <summary>
		/// Set when an update arrives while this state is not running. OnResume consumes and clears
		/// it.
		/// </summary>
		private bool RefreshUI { get; set; }
		private GroupData.FlagType CurrentListType { get; set; }
		private State_Groups.GroupStateData Data { get; set; }
		/// <summary>
		/// Set by ProcessDeeplink whenever a group id is looked up. While it is non-null, the list
		/// handlers jump the scroller to that group instead of reloading at the top.
		/// </summary>
		private GroupData DeeplinkGroup { get; set; }
        
		public State_GroupPending()
		{
			Id = IdKey;
		}

		public override void AttachData(object obj)
		{
			if (obj is State_Groups.GroupStateData data)
			{
				Data = data;
			}
		}

		protected override void OnEnter()
		{
			base.OnEnter();
            
			Config = Services.GroupManager.Config;
            
			m_Panel = Services.UIManager.Push<global::Panel_GroupPending>();
			m_Panel.Initialise();
			m_Panel.OnBackAction = OnClosePressed;
			m_Panel.OnCellCreated = OnCellCreated;
			m_Panel.OnCreateAction = OnCreatePressed;

			GenerateLHSButtons();

			if (!ProcessDeeplink())
			{
				// OnPendingPressed sets only the invitations badge, so the requests badge is set
				// here as well.
				OnPendingPressed();

				SetScrollBarCount(Services.GroupManager.RequestCount, RequestKey);
			}

			Services.GroupManager.GroupUpdateAction += OnGroupUpdateAction;

			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosePressed);
		}

		protected override void OnExit()
		{
			base.OnExit();
                                
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.GroupManager.GroupUpdateAction -= OnGroupUpdateAction;
			Services.UIManager.Pop<global::Panel_GroupPending>();
		}

		protected override void OnResume()
		{
			base.OnResume();

			if (m_Panel != null)
			{
				m_Panel.Show();
			}

			// A deeplink takes priority. When one is handled, RefreshUI is left as it was for a
			// later resume.
			if (!ProcessDeeplink())
			{
				if (RefreshUI)
				{
					RefreshScroller();
				}

				RefreshUI = false;
			}
		}

		protected override void OnSuspend()
		{
			base.OnSuspend();

			if (m_Panel != null)
			{
				m_Panel.Hide();
                                        
				// Pops the top child state, such as an open details view, when this state is
				// suspended.
				if (m_StateMachine.StateCount > 0)
				{
					m_StateMachine.Pop();
				}
			}
		}

		protected override void OnReset()
		{
			ProcessDeeplink();
		}

		private bool ProcessDeeplink()
		{
			// Looks for the deeplinked id in one list. DeeplinkGroup is assigned before onPressed
			// runs, so the list handler jumps to that group's index. It then pushes the details
			// state and clears the deeplink so a later resume or reset does not open it again.
			bool ProcessGroupData(IReadOnlyCollection<GroupData> groupData, Action onPressed)
			{
				DeeplinkGroup = groupData.FirstOrDefault(entry => entry.Id == Data.GroupDeeplink.GroupId);

				if (DeeplinkGroup == null)
				{
					return false;
				}

				onPressed.AttemptInvoke();

				Data.GroupData = DeeplinkGroup;
				Data.OnRefreshUI = OnSearchCellChanged;
				Data.SearchMetric = null;
				m_StateMachine.Push<State_GroupDetails>(Data);

				Data.GroupDeeplink = null;
				
				return true;
			}
            
			if (Data.GroupDeeplink == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(Data.GroupDeeplink.GroupId))
			{
				return false;
			}

			var pendingCount = Services.GroupManager.PendingCount;
			var requestCount = Services.GroupManager.RequestCount;

			// With both counts at zero, neither list is searched.
			if (pendingCount == 0 && requestCount == 0)
			{
				return false;
			}

			// Invitations are searched first. Join requests are only searched when the id is not
			// found among invitations.
			if (pendingCount > 0)
			{
				var pendingData = Services.GroupManager.GetGroupData(GroupData.FlagType.Invitation);
				if (ProcessGroupData(pendingData, OnPendingPressed))
				{
					return true;
				}
			}

			if (requestCount > 0)
			{
				var requestData = Services.GroupManager.GetGroupData(GroupData.FlagType.JoinRequest);
				return ProcessGroupData(requestData, OnRequestPressed);               
			}

			return false;
		}
        
		private void GenerateLHSButtons()
		{
			var items = new List<GroupOptionButton.ButtonSetup>()
			{
				new()
				{
					Id = PendingKey,
					SpriteId = PendingSprite,
					SpriteSize = new Vector2(70, 70),
					OnPressAction = OnPendingPressed
				},
				new()
				{
					Id = RequestKey,
					SpriteId = RequestSprite,
					SpriteSize = new Vector2(70, 70),
					OnPressAction = OnRequestPressed
				}
			};
                                    
			m_Panel.OptionList.InitialiseButtons(items);
		}
        
		private void OnPendingPressed()
		{
			CurrentListType = GroupData.FlagType.Invitation;
			var pendingData = Services.GroupManager.GetGroupData(GroupData.FlagType.Invitation);
			GenerateListData(pendingData);
				
			// ReloadScrollerGoToIndex runs without being awaited, so the title and counts below
			// are set before the jump finishes.
			if (DeeplinkGroup == null)
			{
				ReloadScroller(false);
			}
			else
			{
				ReloadScrollerGoToIndex(false, FindDeeplinkIndex()).Forget();
			}

			SetScrollBarTitle(LocalisationKeys.GroupsInvitesReceived, LocalisationKeys.GroupsInviteReceivedDescription,
                LocalisationKeys.GroupsInviteEmpty, PendingSprite, PendingKey);

			SetScrollBarCount(Services.GroupManager.PendingCount, PendingKey, LocalisationKeys.GroupsInviteCount);
		}
        
		private void OnRequestPressed()
		{
			CurrentListType = GroupData.FlagType.JoinRequest;
            
			var requestData = Services.GroupManager.GetGroupData(GroupData.FlagType.JoinRequest);
			GenerateListData(requestData);

			if (DeeplinkGroup == null)
			{
				ReloadScroller(false);
			}
			else
			{
				ReloadScrollerGoToIndex(false, FindDeeplinkIndex()).Forget();
			}

			SetScrollBarTitle(LocalisationKeys.GroupsSentRequests, LocalisationKeys.GroupsSentRequestDescription, 
                LocalisationKeys.GroupsSentRequestEmpty, RequestSprite, RequestKey);

			SetScrollBarCount(Services.GroupManager.RequestCount, RequestKey, LocalisationKeys.GroupsSentRequestCount);
		}
        
		private void SetScrollBarTitle(LocalisationKey titleKey, LocalisationKey descriptionKey, LocalisationKey emptyKey, string emptySprite, string key)
		{
			m_Panel.SetTitle(titleKey.Localise(), descriptionKey.Localise());
			m_Panel.SetEmptyLimitMessage(emptyKey.Localise(), emptySprite);
			m_Panel.OptionList.SetHighlight(key);
		}

		/// <summary>
		/// The button badge is always set. The panel's count line is only set when a key is given,
		/// with "&lt;COUNT&gt;" replaced. For example, a count of 3 gives "3" in place of the
		/// token.
		/// </summary>
		private void SetScrollBarCount(int count, string key, LocalisationKey? localisationKey = null)
		{
			m_Panel.OptionList.SetCount(key, count);
			if (localisationKey.HasValue)
			{
				m_Panel.SetCount(localisationKey.Value.LocaliseWithReplacement("<COUNT>", count.ToString()));
			}
		}

		/// <summary>
		/// Matches by reference on Group and returns its first position, for example 2 for the
		/// third entry. If there is no match it returns 0, so the scroller goes to the first cell.
		/// m_ScrollData must already be generated.
		/// </summary>
		private int FindDeeplinkIndex()
		{
			foreach (var entry in m_ScrollData)
			{
				if (entry.Group == DeeplinkGroup)
				{
					return m_ScrollData.FindIndex(x => x == entry);
				}
			}

			return 0;
		}

		/// <summary>
		/// While running, only updates not started by the user trigger a refresh here. While not
		/// running, any Pending or Request update, user-initiated or not, marks the UI for refresh
		/// on resume.
		/// </summary>
		private void OnGroupUpdateAction(GroupManager.eUpdateAction action, bool userInitiated)
		{
			switch (action)
			{
				case GroupManager.eUpdateAction.Pending:
				case GroupManager.eUpdateAction.Request:
					if (Internal == InternalState.IS_RUNNING)
					{
						if (!userInitiated)
						{
							RefreshScroller();
						}
					}
					else
					{
						RefreshUI = true;
					}
					break;
			}
		}
                        
		private void GenerateListData(IReadOnlyCollection<GroupData> data)
		{
			// The same list instance is reused, so the scroller keeps the same reference after a
			// refill.
			m_ScrollData ??= new List<SearchGroupCellData>();
			m_ScrollData.Clear();

			// A null or empty collection leaves the list empty rather than null.
			if (data == null || data.Count == 0)
			{
				return;
			}
            
			foreach (var entry in data)
			{
				m_ScrollData.Add(new SearchGroupCellData(entry));
			}
		}

		/// <summary>
		/// Rebuilds whichever list is shown and refreshes both badges, but only the shown list gets
		/// the panel count line.
		/// </summary>
		private void UpdateListData()
		{
			switch (CurrentListType)
			{
                case GroupData.FlagType.JoinRequest:
                    GenerateListData(Services.GroupManager.GetGroupData(GroupData.FlagType.JoinRequest));
					SetScrollBarCount(Services.GroupManager.RequestCount, RequestKey, LocalisationKeys.GroupsSentRequestCount);
					SetScrollBarCount(Services.GroupManager.PendingCount, PendingKey);
                    break;
                case GroupData.FlagType.Invitation:
                    GenerateListData(Services.GroupManager.GetGroupData(GroupData.FlagType.Invitation));
					SetScrollBarCount(Services.GroupManager.PendingCount, PendingKey, LocalisationKeys.GroupsInviteCount);
					SetScrollBarCount(Services.GroupManager.RequestCount, RequestKey);                
                    break;
			}
		}
        
		private void OnCellCreated(EnhancedScrollerCellView cell, int index)
		{
			// Entries that are null are skipped. The index is assumed to be inside m_ScrollData.
			if (m_ScrollData[index] == null)
			{
				return;
			}

			if (cell is GroupSearchCell searchCell)
			{
				searchCell.Initialise(m_ScrollData[index], true);
				searchCell.OnViewAction = OnViewPressed;
			}
		}

		/// <summary>
		/// Keeps the scroll position, unlike the list switch handlers, which reload from the top or
		/// jump to the deeplinked group.
		/// </summary>
		private void RefreshScroller()
		{
			UpdateListData();
			ReloadScrollerKeepPosition();
		}
        
		private void ReloadScroller(bool instant = true)
		{
			m_Panel.Reload(m_ScrollData.CastToInterface(), instant).Forget();
		}
        
		private async UniTask ReloadScrollerGoToIndex(bool instant = true, int index = 0)
		{
			// The reload is awaited first so the target cell exists before the jump.
			await m_Panel.Reload(m_ScrollData.CastToInterface(), instant);
			await m_Panel.ScrollerJumpToData(index);
		}
        
		private void ReloadScrollerKeepPosition()
		{
			m_Panel.ReloadKeepPosition(m_ScrollData.CastToInterface());
		}
        
		private void OnClosePressed()
		{
			Data.OnClose.AttemptInvoke();
		}

		/// <summary>
		/// Does nothing when CreateConfig is null. With LevelRequired 10, XP level 10 opens the
		/// create state, while level 9 shows a tooltip with "&lt;LEVEL&gt;" replaced by "10".
		/// </summary>
		private void OnCreatePressed()
		{
			if (Config.CreateConfig != null)
			{
				if (Services.User.XPLevel >= Config.CreateConfig.LevelRequired)
				{
					m_StateMachine.Push<State_GroupCreateBase>(Data);
				}
				else
				{
					Panel_TextTooltip.Spawn(m_Panel.CreateRect, m_Panel, null,
						LocalisationKeys.GroupsCreateMinimumLevel.LocaliseWithReplacement("<LEVEL>", Config.CreateConfig.LevelRequired.ToString()));
				}				
			}
		}	
        
        /// <summary>
        /// Data is shared with the parent and sibling states, so these writes replace its
        /// GroupData, refresh callback and metric for every holder.
        /// </summary>
        private void OnViewPressed(GroupSearchCell cell)
        {
            Data.GroupData = cell.Data.Group;
            Data.OnRefreshUI = OnSearchCellChanged;
            Data.SearchMetric = null;
            m_StateMachine.Push<State_GroupDetails>(Data);
        }
        
        /// <summary>
        /// Called from the details state through Data.OnRefreshUI. It uses the same
        /// refresh-now-or-defer rule as OnGroupUpdateAction.
        /// </summary>
        private void OnSearchCellChanged()
        {
            if (Internal == InternalState.IS_RUNNING)
            {
                RefreshScroller();
            }
            else
            {
                RefreshUI = true;
            }
        }
	}
}
