/*
 * Runs a community-goals popup as a game state. On enter it pushes and initialises the panel from
 * the attached Settings. It then hands the owner a reference to this state plus an update
 * callback, and routes panel button, timer and back events to the Settings callbacks. Confirm,
 * close and back all pop the state. On exit it unhooks and pops the panel before reporting
 * destruction and pop to the owner.
 */
using System;
using System.Collections.Generic;

using GARRAREX;
using GARRAREX.Utils.Extensions;
using Smartfox.Networking.Components;
using UnityEngine;

namespace States
{
	public class State_MiniGameCommunityGoals : GameState
	{
		/// <summary>
		/// Supplied through AttachData; PanelId, default -1, is echoed back to the setup and pop
		/// callbacks.
		/// </summary>
		public class Settings
		{
			public int                                                     PanelId = -1;
			public Action<int, UIMiniGameProxyComponent.StateNetworkData> OnStateSetupCallback;
			public Action<int, State>                                     OnStatePopCallback;
			public Action                                                 OnConfirmButtonPressedCallback;
			public Action                                                 OnCloseButtonPressedCallback;
			public Action                                                 OnPanelDestroyedCallback;
			public Action                                                 OnInfoButtonPressedCallback;
			public Action                                                 OnTimerIsUpCallback;
			public bool                                                   BlockNux;

			public Panel_CommunityGoals.Settings CommunityGoalsPanelSettings;
		}

		private Panel_CommunityGoals m_Panel;
		private Settings             m_Data;

		public override void AttachData( object data )
		{
			if( data == null ) return;

			// Null or non-Settings data is ignored, leaving any earlier m_Data in place.
			Settings vSettings = data as Settings;

			if( vSettings == null ) return;

			m_Data = vSettings;
		}

		protected override void OnEnter()
		{
			// Without settings nothing is pushed and the state stays on the stack.
			if( m_Data == null ) return;

			m_Panel = Services.UIManager.Push<Panel_CommunityGoals>();

			// If the panel cannot be pushed, the state removes itself at once.
			if( m_Panel == null )
			{
				m_OwningManager.Pop();

				return;
			}

			m_Panel.Initialise( m_Data.CommunityGoalsPanelSettings );

			// Lets the owner route network data to HandleOnUpdateStateData while this state lives.
			m_Data.OnStateSetupCallback.AttemptInvoke( m_Data.PanelId, new UIMiniGameProxyComponent.StateNetworkData
			{
				StateRef = this,
				UpdateStateDataCallback = HandleOnUpdateStateData
			} );

			// The application back action behaves exactly like the close button.
			Services.ApplicationBackHandler.RegisterBackDelegate( m_Panel.gameObject, HandleOnCloseButtonPressed );

			m_Panel.OnClosedButtonPressedCallback += HandleOnCloseButtonPressed;
			m_Panel.OnConfirmButtonPressedCallback += HandleOnConfirmButtonPressed;
			m_Panel.OnInfoButtonPressedCallback += HandleOnInfoButtonPressed;
			m_Panel.OnTimeIsUpCallback += HandleOnTimerIsUpCallback;
		}

		protected override void OnExit()
		{
			if( m_Panel != null )
			{
				m_Panel.OnClosedButtonPressedCallback -= HandleOnCloseButtonPressed;
				m_Panel.OnConfirmButtonPressedCallback -= HandleOnConfirmButtonPressed;
				m_Panel.OnInfoButtonPressedCallback -= HandleOnInfoButtonPressed;
				m_Panel.OnTimeIsUpCallback -= HandleOnTimerIsUpCallback;

				Services.ApplicationBackHandler.DeregisterBackDelegate( m_Panel.gameObject );

				Services.UIManager.Pop( m_Panel );
			}

			m_Panel = null;

			// Destroyed fires before pop, and both fire even if no panel was ever created.
			if( m_Data != null )
			{
				m_Data.OnPanelDestroyedCallback.AttemptInvoke();
				m_Data.OnStatePopCallback.AttemptInvoke( m_Data.PanelId, this );
			}
		}

		/// <summary>
		/// Only hides the panel; OnResume never shows it again.
		/// </summary>
		protected override void OnSuspend()
		{
			if( m_Panel != null )
			{
				m_Panel.Hide();
			}
		}

		/// <summary>
		/// Returning to this state counts as a close: the close callback runs and the state pops.
		/// </summary>
		protected override void OnResume()
		{
			m_Data.OnCloseButtonPressedCallback.AttemptInvoke();
			m_OwningManager.Pop();
		}

		private void HandleOnConfirmButtonPressed()
		{
			m_Data.OnConfirmButtonPressedCallback.AttemptInvoke();
			m_OwningManager.Pop();
		}

		private void HandleOnCloseButtonPressed()
		{
			m_Data.OnCloseButtonPressedCallback.AttemptInvoke();
			m_OwningManager.Pop();
		}

		private void HandleOnInfoButtonPressed()
		{
			m_Data.OnInfoButtonPressedCallback.AttemptInvoke();
		}

		private void HandleOnTimerIsUpCallback()
		{
			// Timer expiry only notifies; the state remains open.
			m_Data.OnTimerIsUpCallback.AttemptInvoke();
		}

		private void HandleOnUpdateStateData( Dictionary<string, object> newData )
		{
			// Updates arriving after OnExit cleared m_Panel are dropped.
			if( m_Panel != null )
			{
				m_Panel.UpdatePanel( newData );
			}
		}
	}
}
