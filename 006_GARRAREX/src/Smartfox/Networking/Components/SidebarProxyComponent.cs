using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Homebrew.Data;
using Homebrew.Responses;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Brivator.UI.Panels;
using Brivator.UI.Panels.Components;
using UnityEngine;


namespace Smartfox.Networking.Components {
	/// <summary>
	/// Server actions for this component arrive under "sidebar_proxy" and are routed by the action
	/// names below.
	/// </summary>
	[NetActorComponent("sidebar_proxy")]
	public class SidebarProxyComponent : NetActorComponent {
		#region Actions
		private const string ACTION_BUTTON_CREATE = "sb_button_create";
		private const string ACTION_BUTTON_REMOVE = "sb_button_remove";
		private const string ACTION_BUTTON_SET_ALERT = "sb_button_alert";
		private const string ACTION_BUTTON_SHOW = "sb_button_show";
		private const string ACTION_BUTTON_HIDE = "sb_button_hide";
		private const string ACTION_BUTTON_ENABLE_TOUCH = "sb_button_enable";
		private const string ACTION_BUTTON_DISABLE_TOUCH = "sb_button_disable";
		private const string ACTION_BUTTON_DISABLE_ON_TOUCH = "sb_button_disable_on_touch";
		private const string ACTION_BUTTON_UPDATE_ICON = "sb_button_update_icon";
		private const string ACTION_BUTTON_ICON_COLOUR = "sb_button_icon_colour";
		private const string ACTION_BUTTON_ANIMATE = "sb_button_animate";
		private const string ACTION_BUTTON_INCREMENT_DOT = "sb_button_increment_dot";
		private const string ACTION_BUTTON_SET_DOT_LABEL = "sb_button_dot_label";
		private const string ACTION_BUTTON_SET_DOT_ICON = "sb_button_dot_icon";
		private const string ACTION_BUTTON_REMOVE_DOT = "sb_button_remove_dot";


		#endregion

		#region Constants
		/// <summary>
		/// Used when 'priority' is omitted from sb_button_create.
		/// </summary>
		private const int RemoteButtonsDefaultPriority = 20;
		#endregion

		/// <summary>
		/// These track ids created through this component, for remove, alert toggling and teardown.
		/// Buttons made elsewhere are never removed through them.
		/// </summary>
		private readonly List<string> _spawnedButtons = new();
		private readonly List<string> _spawnedAlerts  = new();

		private LiveDrawerState_Front.StateData _frontData;
		private LiveDrawerState_Alert.StateData _alertsData;


		#region Session
		/// <summary>
		/// Both data references stay null until the HUD exists.
		/// </summary>
		protected override IEnumerator Initialize( Dictionary<string, object> lJsonData, ExecutionContext context ) {
			// Ensure our panel is ready (this is the left sidebar)
			yield return new WaitUntil( () => Services.Ref.UILiveHUD.Exists );

			// Now find our panel
			LiveDrawerController controller = Services.UILiveHUD.DrawerController;

			// Establish list of things we might affect
			_frontData  = controller.FrontData;
			_alertsData = controller.AlertData;
		}

		/// <summary>
		/// Only buttons this component spawned are removed. The data may still be null if
		/// Initialize never finished, and the HUD may already be gone during teardown.
		/// </summary>
		private void OnDestroy() {
			// Clean up nicely!

			// Front buttons
			_frontData?.RemoveButtons( _spawnedButtons );
			_spawnedButtons.Clear();

			// Alert buttons
			_alertsData?.RemoveAlerts( _spawnedAlerts );
			_spawnedAlerts.Clear();

			// Nullify
			_frontData  = null;
			// Cleared so nothing else acts on the drawer through this component after destruction.
			_alertsData = null;

			// Refresh the icon area
			// No need to refresh the alerts
			if ( Services.Ref.UILiveHUD.Exists )
				Services.UILiveHUD.DrawerController.RefreshIconArea();
		}
		#endregion

		/// <summary>
		///   Find a button on either the front or alert sidebars and do something with it.
		/// </summary>
		/// <param name="id">The id to find either in the list or in the cell map</param>
		/// <param name="cellAction">The action to perform</param>
		private void ApplyAction( string id, Action<LiveDrawerCellData_GfwButton> cellAction ) {
			// The front and alert copies share one id, so the same action runs on both and they
			// stay in step. A missing front button is logged, but the action still runs on a
			// matching alert copy.
			if ( _frontData.GetButton( id, out LiveDrawerCellData_SquaredButton fCell ) && fCell is LiveDrawerCellData_GfwButton frontCell )
				cellAction?.Invoke( frontCell );
			else
				LogService.LogError( "No front page button found with Golem ID '" + id + "'" );

			// A missing alert copy is not an error here, because alerts exist only when use_alert
			// or sb_button_alert made one.
			if ( _alertsData.GetAlert( id, out LiveDrawerCellData_SquaredButton aCell ) ) {
				// Cells that are not GfwButton are skipped, as if the id were not there.
				if ( aCell is LiveDrawerCellData_GfwButton gfwCell )
					cellAction?.Invoke( gfwCell );
			}
		}

		[NetActionProcessor( ACTION_BUTTON_CREATE )]
		private IEnumerator ActionButtonCreateButton( ExecutionContext _, LifeAction action ) {
			// Essential params
			if ( !action.m_Params.GetValidEntry( "touch_ref", out string onTouchReference ) ) {
				// A missing required parameter aborts without creating anything and without
				// telling the server.
				LogService.LogError( $"No 'touch_ref' parameter found. Type expected 'CustomRef'" );
				yield break;
			}

			if ( !action.m_Params.GetValidEntry( "image_url", out string iconURL ) ) {
				LogService.LogError( $"No 'image_url' parameter found. Type expected 'ResourceUri'" );
				yield break;
			}

			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Platform dependant
			if ( !action.m_Params.GetValidEntry( "key_binding", out string keyBinding ) && Services.PromptManager.CanUsePrompts() )
				LogService.LogWarning( $"No 'key_binding' parameter found. Type expected 'string'" );

			// Key bindings are optional. A warning appears only where prompts can be used;
			// elsewhere null bindings are passed on silently.
			if ( !action.m_Params.GetValidEntry( "key_binding_label", out string keyBindingLabel ) && Services.PromptManager.CanUsePrompts() )
				LogService.LogWarning( $"No 'key_binding_label' parameter found. Type expected 'string'" );


			// Homebrew
			action.m_Params.GetValidEntry( "data_bucket", out string dataBucketName, "" );
			action.m_Params.GetValidEntry( "panel_id", out string panelId, "" );

			// Empty strings mean "not configured", so a response without both bucket and panel
			// aborts before any button is built.
			if ( action.m_Params.GetValidEntry( "homebrew_response", out string homebrewResponse, "" ) ) {
				if ( dataBucketName == "" || panelId == "" ) {
					LogService.LogError( $"'homebrew_response' requires 'data_bucket' and 'panel_id' must be configured if one is used. Type expected 'string'" );
					yield break;
				}
			}

			// The same rule applies to 'enabled_datapath'. Both checks run before the HUD wait, so
			// a bad request never waits.
			if ( action.m_Params.GetValidEntry( "enabled_datapath", out string enabledDatapath, "" ) ) {
				if ( dataBucketName == "" || panelId == "" ) {
					LogService.LogError( $"'enabled_datapath' requires 'data_bucket' and 'panel_id'. Type expected 'string'" );
					yield break;
				}
			}

			// Optional params
			action.m_Params.GetValidEntry( "visible", out bool visible, true );
			// By default a button appears only on the front page.
			action.m_Params.GetValidEntry( "use_alert", out bool useAlert, false );
			action.m_Params.GetValidEntry( "priority", out int priority, RemoteButtonsDefaultPriority );
			action.m_Params.GetValidEntry( "colour", out string hexColour, "#FFFFFF" );
			action.m_Params.GetValidEntry( "auto_disable_on_touch", out bool autoDisable, true );
			action.m_Params.GetValidEntry( "remove_dot_on_touch", out bool removeDot, true );
			action.m_Params.GetValidEntry( "animate", out bool animate, true );
			action.m_Params.GetValidEntry( "on_press_pos", out bool onPressPosRot, false );
			action.m_Params.GetValidEntry( "on_press_stop", out bool onPressStop, false );

			// We can't attempt to create the buttons until the UI Live HUD is up and running
			yield return new WaitUntil( () => Services.UILiveHUD.DrawerController != null );
			// This is captured by OnPressed, so every press of either copy uses the same panel
			// settings.
			HomebrewPanelInfo panelInfo = new( dataBucketName, panelId, enabledDatapath );

			// Function for button pressed
			void OnPressed( string _ ) {
				// Handle on touch (NOTE: `StopImmediateAtCurrentPosition` will still result in a serverside speed bump penalty)
				if ( onPressStop )
					Services.LifeClient.LiveAvatar.StopImmediateAtCurrentPosition();

				// Work out which function to call
				var action = onPressPosRot ? (Action<string, Dictionary<string, object>>) Services.LifeClient.NotifyRemotePosRot : Services.LifeClient.NotifyRemoteNoPos;

				// Send the touch back
				if ( !panelInfo.IsValid ) {
					// This local 'action' shadows the handler's LifeAction parameter; only the
					// notify delegate is visible here. Without a valid panel, a press reports just
					// the button id.
					action( onTouchReference, new Dictionary<string, object> { { "button_id", id } } );

					return;
				}

				// Find the panel
				if ( Services.UIManager.HomebrewManager.GetLoadedPanel( panelInfo.PanelRef ) == null ) {
					string error = $"Sidebar button failed to find Homebrew panel using 'panelRef': {panelInfo.PanelRef}";
					LogService.LogError( error );

					// The server still hears about the press when the panel is missing, with the
					// error attached.
					action( onTouchReference, new Dictionary<string, object> { { "error", error }, { "button_id", id } } );

					return;
				}

				// Handle the response
				var result = PanelResponse.Process( homebrewResponse, panelInfo.PanelRef );

				// A processed Homebrew response reports back only when the result asks for it.
				if ( result.NotifyServer ) // Only notify server on error
					action( onTouchReference, new Dictionary<string, object> { { "error", result.Error }, { "button_id", id } } );
			}

			// Create the buttons
			var frontButton = LiveDrawerCellData_GfwButton.Create( id, visible, priority, iconURL, hexColour, autoDisable, removeDot, keyBinding, keyBindingLabel, panelInfo, false, OnPressed );

			// Front side
			if ( !_frontData.AddButton( frontButton ) ) {
				// Something went wrong, notify the server
				string error = "Failed to create remote button on the front page.";
				// When the front button fails, no alert is attempted and the id is never tracked.
				// The server is told through the touch reference with an 'error' entry.
				LogService.LogError( error );

				// NOTE: No position return, because the balloons are sent over to the server and may still be processing
				Services.LifeClient.NotifyRemoteNoPos( onTouchReference, new Dictionary<string, object> { { "error", error }, { "button_id", id } } );

				yield break;
			}

			// Add the callback
			frontButton.AddAttributeBinding( onTouchReference );

			// Mark the ID as a spawned ID
			_spawnedButtons.Add( id );

			// Alert
			if ( useAlert ) {
				// Create the button
				var alertButton = LiveDrawerCellData_GfwButton.Create( id, visible, priority, iconURL, hexColour, autoDisable, removeDot, keyBinding, keyBindingLabel, panelInfo, true, OnPressed );

				// A failed alert leaves the front button in place. Its id is not tracked as an
				// alert, so later removes won't touch the alert list for it.
				if ( !_alertsData.AddAlert( alertButton ) ) {
					// Something went wrong, notify the server
					string error = "Failed to create remote alert on the alert page.";
					LogService.LogError( error );

					// NOTE: No position return, because the balloons are sent over to the server and may still be processing
					Services.LifeClient.NotifyRemoteNoPos( onTouchReference, new Dictionary<string, object> { { "error", error }, { "button_id", id } } );
				}
				else {
					// Callback & save
					alertButton.AddAttributeBinding( onTouchReference );
					_spawnedAlerts.Add( id );
				}
			}

			// Refresh icon area (added an icon)
			// No need to notify alerts
			Services.UILiveHUD.DrawerController.RefreshIconArea();


			// Animate it after 1 frame
			if ( !animate ) yield break;
			// Animation waits one frame after creation, then looks the id up again through
			// ApplyAction. It therefore animates the alert copy as well, and logs an error if the
			// button was removed in that frame.
			UniTask.Yield().ToUniTask().ContinueWith( () => {
				// Animate the button
				ApplyAction( id, cell => {
					cell.SetAnimate();
					cell.Refresh();
				} );
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_REMOVE )]
		private IEnumerator ActionButtonRemoveButton( ExecutionContext _, LifeAction action ) {
			// Essential params
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// We can't attempt to create the buttons until the UI Live HUD is up and running
			yield return new WaitUntil( () => Services.UILiveHUD.DrawerController != null );

			// Only ids this component spawned are removed, so a remove for an unknown id changes
			// nothing. List.Remove takes out only the first match.
			if ( _spawnedButtons.Remove( id ) )
				_frontData.RemoveButton( id );

			if ( _spawnedAlerts.Remove( id ) )
				_alertsData.RemoveAlert( id );


			// Refresh the icon area, just in case we removed an icon
			// No need to notify alerts
			Services.UILiveHUD.DrawerController.RefreshIconArea();
		}

		/// <summary>
		/// Without 'use_alert', this toggles: an existing alert is removed, otherwise one is made.
		/// The new alert copies the current front cell.
		/// </summary>
		[NetActionProcessor( ACTION_BUTTON_SET_ALERT )]
		private IEnumerator ActionButtonSetAlert( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Use alert
			if ( !action.m_Params.GetValidEntry( "use_alert", out bool useAlert, false ) )
				useAlert = !_alertsData.GetAlert( id, out var _ );

			// Wait
			yield return new WaitUntil( () => Services.UILiveHUD.DrawerController != null );

			// Toggle or throw an error
			if ( useAlert ) {
				// Create
				if ( _frontData.GetButton( id, out LiveDrawerCellData_SquaredButton fCell ) && fCell is LiveDrawerCellData_GfwButton frontCell ) {
					// Create the alert
					var alert = LiveDrawerCellData_GfwButton.Create( frontCell, true );

					// Try and create it
					if ( _alertsData.AddAlert( alert ) )
						_spawnedAlerts.Add( id );
					else
						LogService.LogError( "Failed to create alert page button using ID '" + id + "'" );
				}
				else {
					// Nothing changed, so the icon area refresh is skipped.
					LogService.LogError( "Failed to find front page button with ID '" + id + "'" );
					yield break;
				}
			}
			else if ( _spawnedAlerts.Remove( id ) )
				_alertsData.RemoveAlert( id );
			else
				LogService.LogError( "Failed to remove alert page button. Could not find button with ID '" + id + "'" );

			Services.UILiveHUD.DrawerController.RefreshIconArea();
		}

		[NetActionProcessor( ACTION_BUTTON_SHOW )]
		private IEnumerator ActionButtonShow( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.SetVisible();
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_HIDE )]
		private IEnumerator ActionButtonHide( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.SetVisible( false );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_ENABLE_TOUCH )]
		private IEnumerator ActionButtonEnableTouch( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Optional callback
			Action<string> callback = null;
			// The touch reference is optional. Without it, enabling adds no new press callback.
			if ( action.m_Params.GetValidEntry( "touch_ref", out string touchRef ) ) {
				callback = _ => {
					Services.LifeClient.NotifyRemoteNoPos( touchRef, new Dictionary<string, object> { { "button_id", id } } );
				};
			}

			// Optional params
			action.m_Params.GetValidEntry( "auto_disable_on_touch", out bool autoDisable, true );

			// Find the button
			ApplyAction( id, cell => {
				// This is applied to both the front and alert copies.
				cell.DisableOnTouch = autoDisable;
				if ( callback != null )
					cell.AddPressedEvent( callback );
				cell.SetInteractable();
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_DISABLE_TOUCH )]
		private IEnumerator ActionButtonDisableTouch( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Param
			action.m_Params.GetValidEntry( "disable_ref", out bool removeCallback, false );

			// Find the button
			ApplyAction( id, cell => {
				// With 'disable_ref' true, the press callback is removed as well as the button
				// being disabled.
				if ( removeCallback ) cell.RemoveCallback();
				cell.SetInteractable( false );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_DISABLE_ON_TOUCH )]
		private IEnumerator ActionButtonDisableOnTouch( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Param
			action.m_Params.GetValidEntry( "auto_disable_on_touch", out bool autoDisable, true );

			// Find the button
			ApplyAction( id, cell => {
				cell.DisableOnTouch = autoDisable;
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_UPDATE_ICON )]
		private IEnumerator ActionButtonUpdateIcon( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// New URI
			if ( !action.m_Params.GetValidEntry( "image_url", out string imageURL ) ) {
				LogService.LogError( $"No 'image_url' parameter found. Type expected 'ResourceUri'." );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.SetIconImage( imageURL );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_ICON_COLOUR )]
		private IEnumerator ActionButtonIconColour( ExecutionContext _, LifeAction action ) {
			// ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Error check
			if ( !action.m_Params.GetValidEntry( "colour", out string hexColour ) ) {
				LogService.LogError( $"No 'colour' parameter found. Type expected 'string' in '#FFFFFF' or 'FFFFFF' format. Alpha is ignored and is always at full opacity." );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.SetIconColour( hexColour );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_ANIMATE )]
		private IEnumerator ActionButtonSetAnimate( ExecutionContext _, LifeAction action ) {
			// Get the button ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.SetAnimate();
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_INCREMENT_DOT )]
		private IEnumerator ActionButtonIncrementDot( ExecutionContext _, LifeAction action ) {
			// ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Optional params
			action.m_Params.GetValidEntry( "count", out short count );

			// A missing 'count' reads as 0, so a missing, zero or negative count always adds
			// exactly one, e.g. -3 gives +1.
			if ( count < 1 )
				count = 1;

			action.m_Params.GetValidEntry( "remove_dot_on_touch", out bool removeDot, true );

			// Find the button
			ApplyAction( id, cell => {
				cell.RemoveDotOnTouch = removeDot;
				cell.IncreaseDotLabel( count );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_SET_DOT_LABEL )]
		private IEnumerator ActionButtonSetDotLabel( ExecutionContext _, LifeAction action ) {
			// ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// The count is read as an int and narrowed to short below. Values outside the short
			// range wrap, e.g. 40000 becomes -25536.
			if ( !action.m_Params.GetValidEntry( "count", out int count, 0 ) ) {
				LogService.LogError( $"No 'count' parameter found. Type expected 'integer'." );
				yield break;
			}

			// Optional params
			action.m_Params.GetValidEntry( "remove_dot_on_touch", out bool removeDot, true );

			// Cast
			short countShort = (short) count;

			// Find the button
			ApplyAction( id, cell => {
				cell.RemoveDotOnTouch = removeDot;
				cell.SetDotLabel( countShort );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_SET_DOT_ICON )]
		private IEnumerator ActionButtonSetDotIcon( ExecutionContext _, LifeAction action ) {
			// ID
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// The dot icon count is required and read directly as a short.
			if ( !action.m_Params.GetValidEntry( "count", out short count ) ) {
				LogService.LogError( $"No 'count' parameter found. Type expected 'integer'." );
				yield break;
			}

			// Optional params
			action.m_Params.GetValidEntry( "remove_dot_on_touch", out bool removeDot, true );

			// Find the button
			ApplyAction( id, cell => {
				cell.RemoveDotOnTouch = removeDot;
				cell.SetDotIcon( count );
				cell.Refresh();
			} );
		}

		[NetActionProcessor( ACTION_BUTTON_REMOVE_DOT )]
		private IEnumerator ActionButtonRemoveDot( ExecutionContext _, LifeAction action ) {
			if ( !action.m_Params.GetValidEntry( "id", out string id ) ) {
				LogService.LogError( $"No 'id' parameter found. Type expected 'string'" );
				yield break;
			}

			// Find the button
			ApplyAction( id, cell => {
				cell.RemoveDot();
				cell.Refresh();
			} );
		}
	}
}
