using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.Graphics;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Pathfinding;
using UnityEngine;

namespace Smartfox.Networking.Components{
	/// <summary>
	/// Acts as a liaison between the local client and the remote server in a single player context.
	///
	/// This component will execute commands using the NetActionCore dispatcher providing the
	/// calls to the handlers that implement the functionality of the server abstraction.
	/// </summary>
	public partial class ClientProxyComponent : NetActorComponent{
		/// <summary>
		/// Spawns the award animation matching the given award type
		/// </summary>
		private void ApplyEffects( Panel_Effects effects, string awardType, bool reverseAnim, string targetId, string xpId, int awardAmount, string imageUrl, Vector3? panelPosition, Vector3 targetPosition ){
			switch( awardType ){
				case "score":
					//! Coin count is not what we want to see here so we do this
					Hub.GetCoins();
					Panel_MiniGameHolder panel = UIManager.GetActive<Panel_MiniGameHolder>();
					if( panel != null ){
						Panel_UIScore panel_ui_score = panel.GetScore( targetId );
						if( panel_ui_score != null ){
							Vector3 start, end;
							if( reverseAnim ){
								// The score icon's world position is turned into the effects
								// panel's local space, and reverseAnim only swaps which end it is.
								start = effects.transform.InverseTransformPoint( panel_ui_score.IconImageTransform.position );
								end = Vector3.zero;
							}else{
								start = Vector3.zero;
								end = effects.transform.InverseTransformPoint( panel_ui_score.IconImageTransform.position );
							}

							effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.MINIGAME, start, end, panel_ui_score, imageUrl );
						}
					}

					break;
				case "coin":
					Vector3 coinStart, coinEnd, targetCoinPosition;
					if( reverseAnim ){
						targetCoinPosition = effects.GetLocalCoinPosition( effects.transform );

						coinStart = targetCoinPosition;
						// Without a panel position the animation starts or ends at the effects
						// panel's local origin.
						coinEnd = panelPosition == null ? Vector3.zero : effects.transform.InverseTransformPoint( panelPosition.Value );
					}else{
						coinStart = panelPosition == null ? Vector3.zero : effects.transform.InverseTransformPoint( panelPosition.Value );

						targetCoinPosition = effects.GetLocalCoinPosition( effects.transform );
						coinEnd = targetCoinPosition;
					}
					effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.COINS, coinStart, coinEnd );
					Hub.GetCoins();

					break;
				
				case "gem":
					Vector3 gemStart, gemEnd, targetGemPosition;
					if( reverseAnim ){
						targetGemPosition = effects.GetLocalGemPosition( effects.transform );

						gemStart = targetGemPosition;
						gemEnd = panelPosition == null ? Vector3.zero : effects.transform.InverseTransformPoint( panelPosition.Value );
					}else{
						gemStart = panelPosition == null ? Vector3.zero : effects.transform.InverseTransformPoint( panelPosition.Value );

						targetGemPosition = effects.GetLocalGemPosition( effects.transform );
						gemEnd = targetGemPosition;
					}
					effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.GEMS, gemStart, gemEnd );
					Hub.GetCoins();

					break;


				case "xp":
					Vector3 xpStart = reverseAnim ? effects.GetLocalXPPosition( effects.transform ) : Vector3.zero;
					Vector3 xpEnd = reverseAnim ? Vector3.zero : effects.GetLocalXPPosition( effects.transform );

					if( !string.IsNullOrEmpty( xpId ) ){
						// Server will only provide an ID for custom XP types.
						string xpImageUrl = null;

						// The default XP type keeps xpImageUrl null, while any other id must
						// resolve to a definition with an icon, or no award is spawned.
						if( xpId != "avakinlife" ){
							GARRAREX.XPManager.XPDefinition xpDef = GARRAREX.XPManager.GetDefinition( xpId );
							if( xpDef == null ){
								LogService.LogError( $"ActionAwardCollect - XP definition not found for id: {xpId}" );
								// Break leaves the switch, so XPManager.GetXP is not called on
								// this path or the one below.
								break;
							}
								
							// The small icon is preferred and the large icon is used only when the
							// small path is null.
							xpImageUrl = xpDef.SmallIconPath ?? xpDef.LargeIconPath;
							if( string.IsNullOrEmpty( xpImageUrl ) ){
								LogService.LogError( $"ActionAwardCollect - XP image URL is empty for id: {xpId}" );
								break;
							}
						}
						
						effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.XP, xpStart, xpEnd, null, xpImageUrl );

					}else{
						effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.MINIGAME_XP, xpStart, xpEnd );
					}

					Services.XPManager.GetXP();
					break;
				case "minigame_xp":	// for minigames only
					// An award of zero or less spawns nothing for minigame XP.
					if( awardAmount > 0 ){
						Panel_MiniGameHolder miniGameHolder = UIManager.GetActive<Panel_MiniGameHolder>();

						if( miniGameHolder != null ){
							Panel_UIScore panel_ui_score = miniGameHolder.GetScore( targetId );

							if( panel_ui_score != null ){
								Vector3 fromPosition;
								if( reverseAnim ){
									// Get initial position from MG UI
									fromPosition = panel_ui_score.IconImageTransform.position;
								}else{
									// targetPosition is passed on unconverted in both directions,
									// unlike the score icon position.
									fromPosition = targetPosition;
								}
								
								// Convert to the localspace coordinates to the XPDrawer container
								Vector3 miniGameXpStart = reverseAnim ? effects.transform.InverseTransformPoint( fromPosition ) : targetPosition;
								Vector3 miniGameXpEnd = !reverseAnim ? effects.transform.InverseTransformPoint( panel_ui_score.IconImageTransform.position ) : targetPosition;

								effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.MINIGAME_XP ,miniGameXpStart, miniGameXpEnd, panel_ui_score );
							}
						}
					}

					break;
				case "custom": // annotated custom awards
					Vector3 customStart, customEnd, targetCustomPosition;
					if( reverseAnim ){
						// Custom awards fly to or from the coin counter, with the effects origin
						// as the other end.
						targetCustomPosition = effects.GetLocalCoinPosition( effects.transform );
						customStart = targetCustomPosition;
						customEnd = Vector3.zero;
					}else{
						targetCustomPosition = Vector3.zero;

						customStart = targetCustomPosition;
						customEnd = effects.GetLocalCoinPosition( effects.transform );
					}

					// Only null is rejected here, after both positions are already computed.
					if( imageUrl == null ){
						LogService.LogError( "ActionAwardCollect - Image URL is required for 'custom' award." );
						break;
					}

					effects.SpawnAward( awardAmount, Panel_Effects.eSpawnType.MINIGAME, customStart, customEnd, null, imageUrl );
					break;
				default:
					LogService.LogError( "ActionAwardCollect - unsupported award type: " + awardType );
					break;
			}
		}

		/// <summary>
		/// Apply awarded balances and inventory items to the local user data.
		/// </summary>
		[NetActionProcessor( "client_award_notification" )]
		IEnumerator ActionAwardNotification( ExecutionContext _, LifeAction lAction ){
			// Balances and items are separate optional entries, and either one can be applied
			// without the other.
			if( lAction.m_Params.GetValidEntry( "balance", out Dictionary<string,object> balances, null ) )
				Services.User.UpdateBalance( balances );

			if( lAction.m_Params.GetValidEntry( "items", out string[] items, null ) )
				Services.User.UpdateInventoryItems( items );

			yield break;
		}
			
		/// <summary>
		/// Set a lock on some UI elements
		/// </summary>
		[NetActionProcessor( "client_set_controllock" )]
		IEnumerator ActionSetControlLock( ExecutionContext context, LifeAction action ){
			// ok to ignore context here

			if( action.m_Params.GetValidEntry( "lock_list", out string[] control_lock_list ) ){
				// Without an owner entry the locks are filed under this component's name, and
				// unsetting them needs the same owner.
				action.m_Params.GetValidEntry( "owner", out string lock_owner, this.name );

				_controlLockOwners.Add( lock_owner );
				
				UIManager.ControlLockManager.SetLocks( control_lock_list, lock_owner );
			}

			yield break;
		}

		/// <summary>
		/// Unset a lock on some UI elements
		/// </summary>
		[NetActionProcessor( "client_unset_controllock" )]
		IEnumerator ActionUnsetControlLock( ExecutionContext context, LifeAction action ){
			// ok to ignore context here

			if( action.m_Params.GetValidEntry( "lock_list", out string[] control_lock_list ) ){
				action.m_Params.GetValidEntry( "owner", out string lock_owner, this.name );

				UIManager.ControlLockManager.UnsetLocks( control_lock_list, lock_owner );
				// The owner stays in _controlLockOwners while CheckLocks still reports locks for
				// it, so a partial unlock keeps it tracked.
				if( !UIManager.ControlLockManager.CheckLocks( lock_owner ) ){
					_controlLockOwners.Remove( lock_owner );
				}
			}

			yield break;
		}

		/// <summary>
		/// Server initiated request to show a UI panel.
		///
		/// +++ special care needs to be taken to ensure NetActionCore dispatching because
		/// the client acknowledgement will be a result of a user interaction later
		/// on from the player, and the action needs to be cancelled when the client/flash
		/// acknowledgment occurs
		/// </summary>
		[NetActionProcessor( "client_ui_panel" )]
		IEnumerator ActionUIPanel( ExecutionContext context, LifeAction lAction ){
			// An interrupted action or a missing panel name shows nothing.
			if( context.IsInterrupted || !lAction.m_Params.GetValidEntry( "panel", out string panel ) ){
				yield break;
			}

			IEnumerator subCoroutine = null;
			switch( panel ){
				case "levelup_panel":
					subCoroutine = UIPanelLevelUp( context, lAction );
					break;

				case "nux":
					subCoroutine = UIPanelNux( context, lAction );
					break;

				case "confirm_dialog":
					subCoroutine = UIPanelConfirmDialog( context, lAction );
					break;

				case "item_replacement_dialog":
					subCoroutine = UIPanelItemReplacementDialog( context, lAction );
					break;

				case "workrota_dialog":
					subCoroutine = UIPanelWorkRotaDialog( context, lAction );
					break;

				case "career_workrota_dialog":
					subCoroutine = UIPanelCareerWorkRotaDialog( context, lAction );
					break;

				case "customer_queue_dialog":
					subCoroutine = UIPanelCustomerQueueDialog( context, lAction );
					break;

				case "item_picker":
					subCoroutine = UIPanelItemPicker( context, lAction );
					break;

				case "exchange_dialog":
					subCoroutine = UIPanelExchangeDialog( context, lAction );
					break;

				case "notifications_inbox":
					subCoroutine = UIPanelNotificationsInbox( context, lAction );
					break;

				case "reward_tab":
					subCoroutine = UIPanelRewardTab( context, lAction );
					break;
				case "info_popup":
					subCoroutine = UIPanelInfoPopup( context, lAction );
					break;

				case "confirm_purchase":
					subCoroutine = UIPanelPurchaseConfirmDialog( context, lAction );
					break;

				case "mini_travel_panel":
					subCoroutine = UIPanelMiniTravel( context, lAction );
					break;

				case "information_panel":
					subCoroutine = UIPanelInformation( context, lAction );
					break;

				case "custom_advert_panel":
					subCoroutine = UIPanelCustomAdvert( context, lAction );
					break;

				case "salon_teleport":
					subCoroutine = UIPanelSalonTeleport(context, lAction);
					break;
				// An unknown panel name leaves subCoroutine null, so the action ends with no UI
				// shown.
				default:
					break;
			}

			if( subCoroutine != null ){
				// Nested enumerators are not run by the dispatcher on their own, so the
				// sub-coroutine is stepped here and each value it yields is passed up, letting the
				// panel handler wait as part of this action.
				while( subCoroutine.MoveNext() ){
					yield return subCoroutine.Current;
				}
			}

			yield break;
		}

		/// <summary>
		/// NetActionCore callback/handler to close UI that might be open
		/// when the server interrupts a pending/concurrent client request for a UI request.
		///
		/// +++ special care needs to be taken to ensure NetActionCore dispatching because
		/// the client acknowledgement will be a result of a user interaction later
		/// on from the player, and the action needs to be cancelled when the client/flash
		/// acknowledgment occurs
		/// </summary>
		[NetActionProcessor( "client_close_ui" )]
		IEnumerator ActionUIPanelClose( ExecutionContext _, LifeAction action ){
			if( action.m_Params.GetValidEntry( "action_id", out int origin_action_id, 0 ) ){
				// Pop only when the id was still pending. Button, back and close paths all remove
				// the id first, so whichever comes first closes the panel once and later ones do
				// nothing.
				if( _currentActions.Remove( origin_action_id ) ){
					UIManager.NetActorController.Pop( origin_action_id, ParentActor.ID );
				}
			}

			yield break;
		}

		/// <summary>
		/// Rough integration point into decided flash/UI functionality.
		///
		/// Shows the NUX speech panel with the messages sent by the server.
		///
		/// Each of these elements needs to have matching args or some details which the client will use to react correctly.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="lAction"></param>
		IEnumerator UIPanelNux( ExecutionContext context, LifeAction lAction ){
			string[] messages;
			string imageURL, audioURL, miscIconURL, completedSuccessRef, completedFailRef;

			// Without a messages entry no panel is pushed and no action is registered.
			if( !lAction.m_Params.GetValidEntry( "messages", out messages ) ){
				yield break;
			}
			
			messages = messages.RemoveIf( msg => msg == "" );
			if( messages.Length == 0 ){
				// Nothing to show. Exit early.
				yield break;
			}

			// Get optional panel args
			lAction.m_Params.GetValidEntry( "image_url", out imageURL );
			lAction.m_Params.GetValidEntry( "sfx_url", out audioURL );
			lAction.m_Params.GetValidEntry( "misc_icon_url", out miscIconURL );
			lAction.m_Params.GetValidEntry( "completed_success_ref", out completedSuccessRef );
			lAction.m_Params.GetValidEntry( "completed_fail_ref", out completedFailRef );

			SpeechData.AdditionalImageData additionalImageData = null;
			if( lAction.m_Params.GetValidEntry( "additional_image", out Dictionary<string, object> additionalImage ) ){
				additionalImageData = SpeechData.AdditionalImageData.FromDictionary( additionalImage );
			}

			int actionId = lAction.m_ID;

			// Create panel
			UIManager.NetActorController.PushPanel<Panel_Speech>( actionId, ParentActor.ID, ( panel ) =>{
				// Panel creation callback
				if( panel is Panel_Speech panelSpeech ){
					// Success and fail refs are optional, so the ref sent on completion can be
					// null.
					Services.NUXManager.OpenNUX( messages, imageURL, audioURL, miscIconURL, completed => { // completed callback
						// Notify NUX completed
						Services.LifeClient.NotifyRemote( completed ? completedSuccessRef : completedFailRef );
					}, panelSpeech, additionalImageData );
				}
			}, eShowType.HIDE );

			// Registering the id lets client_close_ui close this panel later.
			_currentActions.Add( actionId );
			yield break;
		}

		IEnumerator UIPanelPurchaseConfirmDialog( ExecutionContext _, LifeAction lAction ){
			// string	item name
			if( !lAction.m_Params.GetValidEntry( "item_name", out string itemName ) ){
				yield break;
			}

			// int	cost
			if( !lAction.m_Params.GetValidEntry( "cost", out int cost ) ){
				yield break;
			}

			// string	currency (optional)
			lAction.m_Params.GetValidEntry( "currency_img_url", out string currencyImgUrl );

			// string	cost currency (optional)
			//		"coins" -> Currency_Coins
			//		"gems" -> Currency_Gems
			//		"crowns" -> Currency_Crown
			ShopItem.Types.eCostType currencyType = ShopItem.Types.eCostType.Free;
			// Without a currency entry no panel is shown, even though a currency image URL was
			// read above.
			if( !lAction.m_Params.GetValidEntry( "currency", out string currency ) ){
				yield break;
			}

			switch( currency ){
				case "coins":
					currencyType = ShopItem.Types.eCostType.Coins;
					break;

				case "gems":
					currencyType = ShopItem.Types.eCostType.Gems;
					break;

				case "crowns":
					currencyType = ShopItem.Types.eCostType.Crowns;
					break;
				default:
					// An unknown currency is accepted only with a currency image, which then takes
					// the place of the cost type in Setup.
					if( string.IsNullOrEmpty( currencyImgUrl ) ){
						LogService.LogError( "UIPurchaseConfirmDialog - currency image URL not provided: " + currency );
						yield break;
					}
					break;
			}

			// string	buy ref (server-side reference for buy action) (optional)
			lAction.m_Params.GetValidEntry( "buy_ref", out string buyRef );

			// string	cancel ref (server-side reference for cancel action) (optional)
			lAction.m_Params.GetValidEntry( "cancel_ref", out string cancelRef );

			int actionId = lAction.m_ID;

			// Push panel
			UIManager.NetActorController.PushPanel<Panel_PurchaseItem>( actionId, ParentActor.ID, ( panel ) => {
				if( panel is Panel_PurchaseItem purchasePanel ){
					//Setup purchase panel
					if( !string.IsNullOrEmpty( currencyImgUrl ) ){
						purchasePanel.Setup( itemName, cost, currencyImgUrl );
					}else{
						purchasePanel.Setup( itemName, cost, currencyType );
					}

					purchasePanel.buttonPressCallback += ( isBuy ) => {	//is buy button or not
						// Removing the id first means only the first of buy, cancel, back or a
						// server close notifies the server and pops the panel.
						if( _currentActions.Remove( actionId ) ){
							// De-register the callback for the back button
							Services.ApplicationBackHandler.DeregisterBackDelegate( purchasePanel.gameObject );

							// Notify remote of button pressed
							Services.LifeClient.NotifyRemote( isBuy ? buyRef : cancelRef );

							UIManager.NetActorController.Pop( actionId, ParentActor.ID );
						}
					};

					// Register call back for the back button
					Services.ApplicationBackHandler.RegisterBackDelegate( purchasePanel.gameObject, () => {
						// Guarded by the same removal as the buttons, so pressing back after a
						// button, or a button after back, sends nothing more.
						if( _currentActions.Remove( actionId ) ){
							// De-register the callback for the back button
							Services.ApplicationBackHandler.DeregisterBackDelegate( purchasePanel.gameObject );

							// Notify cancel
							Services.LifeClient.NotifyRemote( cancelRef );
							
							// Close Panel
							UIManager.NetActorController.Pop( actionId, ParentActor.ID );
						}
					}, true );
				}
			} );
			_currentActions.Add( actionId );

			yield break;
		}

		/// <summary>
		/// Shows a confirmation popup built from the parameters sent by the server.
		/// </summary>
		IEnumerator UIPanelConfirmDialog( ExecutionContext _, LifeAction lAction ){
			int actionId = lAction.m_ID;

			// string		title
			if( !lAction.m_Params.GetValidEntry( "title_text", out string title ) ){
				yield break;
			}

			// string		message
			if( !lAction.m_Params.GetValidEntry( "body_text", out string message ) ){
				yield break;
			}
			
			// Uses the server-sent title and body
			// Add the custom ok and cancel button with their server-sent text, references and color schemes
			// This is to enable custom server notifications
			
			PopupData data = new PopupData();

			// Without a style entry the dark theme is used, and an unknown style falls back to the
			// default theme.
			lAction.m_Params.GetValidEntry( "style", out string colorStyle, "dark");
			switch( colorStyle ){
				case "white":
					data.VisualStyle = PopupData.Style.eTheme.White;
					break;
				case "dark":
					data.VisualStyle = PopupData.Style.eTheme.Dark;
					break;
				default:
					data.VisualStyle = PopupData.Style.eTheme.Default;
					break;
			}
			
			
			data.UseBackground = false;

			data.PreferedWidth = PopupData.LargeSize.x;
			data.PreferedHeight = PopupData.LargeSize.y;

			PopupTopData_Generic topdata = new PopupTopData_Generic(){
				Title = title
			};
			data.TopData = topdata;

			// string		imageURL (optional)
			if( lAction.m_Params.GetValidEntry( "image_url", out string imageURL ) ){
				// The image URL is passed through EvaluateCDNUrl before the picture body loads it.
				imageURL = Globals.EvaluateCDNUrl( imageURL );
				PopupBodyData_Picture body = new PopupBodyData_Picture(){
					Url = imageURL,
					ImageSourceType = PopupBodyData_Picture.eImageSourceType.Url,
					ImageScale = 0.8f,
					ImageAreaPreferredHeight = 350,
					BottomLabel = message,
					BottomAreaPreferredHeight = 80,
					BottomLabelMaxFontSize = 45
				};
				data.BodyData = body;
			}else{
				PopupBodyData_Message body = new PopupBodyData_Message(){
					Text = message,
				};
				data.BodyData = body;
			}

			PopupBottomData_ColoredButton actions = new PopupBottomData_ColoredButton(){
				ButtonDataList = new List<PopupBottomData_ColoredButton.ColoredButtonData>( 2 )
			};

			// string		cancel_text
			// string		cancel_ref
			// string		cancel_colour (optional)
			string cancelRef = null;
			// A button is added only when both its text and its ref are present, and cancel is
			// added before ok.
			if( lAction.m_Params.GetValidEntry( "cancel_text", out string cancelText ) &&
				lAction.m_Params.GetValidEntry( "cancel_ref", out cancelRef ) ){
				PopupBottomData_ColoredButton.ColoredButtonData cancelBtnData = new PopupBottomData_ColoredButton.ColoredButtonData(){
					m_ButtonText = cancelText,
					m_Callback = () => {
						// Notify remote of button pressed
						Services.LifeClient.NotifyRemote( cancelRef );
					},
					m_ColorPreset = PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline
				};
				if( lAction.m_Params.GetValidEntry( "cancel_colour", out string cancelButtonColourString ) ){
					try{
						cancelBtnData.m_CustomBackgroundColor = GARRAREXTools.ParseColor( cancelButtonColourString );
					} catch{
						LogService.Log( $"{nameof(ClientProxyComponent)}::{nameof(UIPanelConfirmDialog)} - Cannot parse colour for Cancel button" );
					}
				}
				
				if( lAction.m_Params.GetValidEntry( "cancel_text_colour", out string cancelTextColourString ) ){
					try{
						cancelBtnData.m_CustomTextColor = GARRAREXTools.ParseColor( cancelTextColourString );
					} catch{
						LogService.Log( $"{nameof(ClientProxyComponent)}::{nameof(UIPanelConfirmDialog)} - Cannot parse colour for Cancel button" );
					}
				}

				actions.ButtonDataList.Add( cancelBtnData );
			}

			// string		ok_text
			// string		ok_ref
			// string		ok_colour (optional)

			if( lAction.m_Params.GetValidEntry( "ok_text", out string okText ) &&
				lAction.m_Params.GetValidEntry( "ok_ref", out string okRef ) ){
				PopupBottomData_ColoredButton.ColoredButtonData okBtnData = new PopupBottomData_ColoredButton.ColoredButtonData(){
					m_ButtonText = okText,
					m_Callback = () => {
						// Notify remote of button pressed
						Services.LifeClient.NotifyRemote( okRef );
					},
					m_ColorPreset = PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm
				};
				if( lAction.m_Params.GetValidEntry( "ok_colour", out string okButtonColourString ) ){
					try{
						okBtnData.m_CustomBackgroundColor = GARRAREXTools.ParseColor( okButtonColourString );
					} catch{
						LogService.Log( $"{nameof(ClientProxyComponent)}::{nameof(UIPanelConfirmDialog)} - Cannot parse colour for OK button" );
					}
				}
				
				if( lAction.m_Params.GetValidEntry( "ok_text_colour", out string okTextColourString ) ){
					try{
						okBtnData.m_CustomTextColor = GARRAREXTools.ParseColor( okTextColourString );
					} catch{
						LogService.Log( $"{nameof(ClientProxyComponent)}::{nameof(UIPanelConfirmDialog)} - Cannot parse colour for OK button" );
					}
				}

				actions.ButtonDataList.Add( okBtnData );
			}

			data.BottomData = actions;

			// string		destroy_ref
			if( lAction.m_Params.GetValidEntry( "destroy_ref", out string destroyRef ) ){
				// Notify remote of destroy
				data.OnDismissEvent = () => {    
					Services.LifeClient.NotifyRemote( destroyRef );
				};
			}

			// bool		on_back_cancel (optional - default: true)
			lAction.m_Params.GetValidEntry( "on_back_cancel", out bool onBackCancel, true );
			// Back sends the cancel ref only when a cancel button was built, since cancelRef is
			// set only when both cancel_text and cancel_ref are present. Otherwise back uses
			// destroyRef, which stays null when destroy_ref was absent.
			if( onBackCancel && cancelRef != null ){
				// if back action set as cancel, then use the cancel action ref
				data.OnDeviceBackPressedEvent = () =>{
					Services.LifeClient.NotifyRemote( cancelRef );
				};
			}else{
				// Assume back event as being a destroy event
				data.OnDeviceBackPressedEvent = () =>{
					Services.LifeClient.NotifyRemote( destroyRef );
				};
			}

			// bool		show_close_button (X) (optional - default: false)
			if( lAction.m_Params.GetValidEntry( "show_close_button", out bool showCloseButton, false ) && showCloseButton ){
				topdata.ShowCloseButton = true;
				// The close button reuses whichever back handler was chosen above, so X and device
				// back always send the same ref.
				topdata.CloseButtonCallback = data.OnDeviceBackPressedEvent;
			}

			// Create panel
			UIManager.NetActorController.PushPanel<Panel_Popup>(
				actionId,
				ParentActor.ID,
				( panelPopup ) =>{
					if( panelPopup is Panel_Popup popup ){
						data.PanelOverride = popup;
						PopupController.Show( data );
					}
				}, eShowType.HIDE );
			
			_currentActions.Add( actionId );
		}

		string CreateLocaBucketName( int actionId ){
			// With ParentActor.ID 12 and actionId 345 this gives "temp_12_345".
			return ZString.Concat( "temp_", ParentActor.ID, "_", actionId );
		}

		IEnumerator UIPanelNotificationsInbox( ExecutionContext _, LifeAction lAction ){
			// Client actions
			int actionId = lAction.m_ID;

			UIManager.NetActorController.PushPanel<Panel_InteractionInbox>( actionId, ParentActor.ID, ( panel ) =>{
				if( panel is Panel_InteractionInbox panelInstance ){
					Services.InteractionManager.ShowInbox( panelInstance );

					// and remove this action reference immediately because there is no
					// interactions with the notifications inbox
					_currentActions.Remove( actionId );
				}
			} );

			_currentActions.Add( actionId );
			yield break;
		}
	}
}
