/*
 * Turns a server-sent LifeAction into a minigame popup panel or game state, using the action's
 * parameter dictionary. Most methods read their parameters through GetValidEntry with defaults,
 * build a settings object and push a panel through UIManager.NetActorController.PushPanel. Each
 * push passes a callback that configures the created panel and then reports it with the action ID
 * through onPanelAddedCallback. Reference strings in the parameters become callbacks that call
 * LifeClient.NotifyRemote when a button is pressed or a panel is destroyed. Some methods await a
 * data refresh or wait until an earlier instance of the same state or panel has gone. The tutorial
 * and community goals methods push a game state instead of a panel, passing the caller's push and
 * pop callbacks into its settings.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.DailyBonus;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using States;
using UI.Overhaul.Panel.CountdownTimer;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Smartfox.Networking.Components.UI
{
	public static class UIMinigameProxyPanels
	{
		/// <summary>
		/// Pops the panel without its hide animation. The button, exit and failure callbacks below
		/// all close their panel through this one path.
		/// </summary>
		private static void ClosePanel(Panel panel)
		{			
			UIManager.Pop(panel, showAnimation: false);
		}

		/// <summary>
		/// Shows the insufficient-funds popup by handing the pushed Panel_OnDemand to the
		/// OnDemandManager as its override, so the manager fills the panel that the push created.
		/// </summary>
		public static void OpenInsufficientFundsDialog( string actorID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{
			// A missing price falls back to 0, and the popup is still shown.
			action.m_Params.GetValidEntry<int>( "price", out int price, 0 );
			ShopItem.Types.eCostType costType;
			// A valid "isCoins" flag decides between Coins (true) and Gems (false). Without one,
			// the "currency" string decides: "crowns" gives Crowns, "gems" gives Gems, and any
			// other value, or the "coins" default, gives Coins.
			if( !action.m_Params.GetValidEntry<bool>( "isCoins", out bool coins, false ) )
			{
				action.m_Params.GetValidEntry<string>( "currency", out string currencyTypeString, "coins" );
				switch( currencyTypeString )
				{
					case "crowns":
						costType = ShopItem.Types.eCostType.Crowns;
						break;

					case "gems":
						costType = ShopItem.Types.eCostType.Gems;
						break;

					default:
						costType = ShopItem.Types.eCostType.Coins;
						break;
				}
			}
			else
			{
				// When the flag is present this branch can only give Coins or Gems. Crowns is
				// reachable only through the "currency" string.
				costType = coins
				               ? ShopItem.Types.eCostType.Coins
				               : ShopItem.Types.eCostType.Gems;
			}
			
			action.m_Params.GetValidEntry<bool>( "force", out bool force, false );
			// A null default means no dismissal notification is set up unless the server supplies
			// this reference.
			action.m_Params.GetValidEntry<string>( "dismiss_popup_ref", out string dismissPopupRef, null );

			var actionID = action.m_ID;
			// This is the only push in this class that uses eShowType.HIDE. Every other method
			// pushes with SHOW.
			UIManager.NetActorController.PushPanel<Panel_OnDemand>
			(
				actionID, actorID,
				( panel ) =>
				{
					if( panel is Panel_OnDemand panelOnDemand )
					{
						// The delegate stays null when there is no dismiss reference, so the
						// manager gets no dismiss callback. Using += on a null delegate simply
						// assigns the lambda.
						Action<bool, bool> onPanelClosedCallback = null;
						if( dismissPopupRef.IsNullOrWhiteSpace() == false )
						{
							// The server receives two flags at dismissal: whether a purchase
							// happened and whether the store was visited.
							onPanelClosedCallback += ( wasPurchased, storeVisited ) =>
                            {
                                Services.LifeClient.NotifyRemote( dismissPopupRef, new Dictionary<string, object>
                                    {
                                        { "wasPurchased", wasPurchased },
                                        { "storeVisited", storeVisited }
                                    } );
                            };
						}
						
						// The price and cost type resolved above are passed through with the force
						// flag. The manager returns the panel it actually used.
						var panel_OnDemand = Services.Main.OnDemandManager.ShowInsufficientPlacement
						(
							purchasePrice: price,
							costType: costType,
							onDismissCallback: onPanelClosedCallback,
							force: force,
							panelOverride: panelOnDemand
						);

						// When the manager returns null, the method returns without reporting the
						// panel to the caller.
						if( panel_OnDemand == null )
							return;

						onPanelAddedCallback?.Invoke( actionID, panel_OnDemand );
					}
				},
				ePanelShowType: eShowType.HIDE
			);
		}

		/// <summary>
		/// Shows the award popup. Any requested balance or XP refresh finishes before the panel is
		/// pushed, so the panel is set up after the fresh values have been fetched.
		/// </summary>
		public static async UniTask OpenAwardItemDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{	
			action.m_Params.GetValidEntry<string>( "title", out string title, null );

			// The balance refresh and the XP refresh are awaited one after the other, never in
			// parallel. Each runs only when its flag is true.
			action.m_Params.GetValidEntry<bool>( "refresh_balances", out var refreshBalance, false );
			if( refreshBalance )
			{
				await WebServices.GetBalanceAsync();
			}

			action.m_Params.GetValidEntry<bool>( "refresh_xp", out var refreshXP, false );
			if( refreshXP )
			{
				await Services.XPManager.GetXPAsync( postFetchDelay: false );
			}

			// These two parameters are read now but used inside the push callback below.
			action.m_Params.GetValidEntry<bool>( "update_owned_items", out bool updateOwnedItems, false );
			action.m_Params.GetValidEntry<string>( "on_destroyed_ref", out string onPanelDestroyedRef, null );

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_AwardItem>
			(
				actionID, actorID,
				( panel ) =>
				{
					if( panel is Panel_AwardItem panelAwardItem )
					{
						if( !string.IsNullOrWhiteSpace( onPanelDestroyedRef ) )
						{
							panelAwardItem.OnPanelDestroyedCallback = () =>
							{
								Services.LifeClient.NotifyRemote( onPanelDestroyedRef );
							};
						}

						Dictionary<string, object> rewardsJsonData;
						// A "reward" JSON string takes precedence over a "rewards" dictionary. The
						// dictionary is read only when no valid "reward" string is present.
						if( action.m_Params.GetValidEntry<string>( "reward", out string rewardString, null ) )
						{
							rewardString.TryGetJsonData( out rewardsJsonData );
						}
						else
						{
							action.m_Params.GetValidEntry<Dictionary<string, object>>( "rewards", out rewardsJsonData, null );
						}
						
						action.m_Params.GetValidEntry<Dictionary<string, object>>( "badge_data", out Dictionary<string, object> badgeJsonData, null );
						action.m_Params.GetValidEntry<Dictionary<string, object>>( "level_up_data", out Dictionary<string, object> levelUpJsonData, null );
						action.m_Params.GetValidEntry<Dictionary<string, object>>( "shop_items_data", out Dictionary<string, object> shopItemsData, null );

						// Shop item UI comes from the same helper as the badge and level-up UI.
						// That helper returns null when its dictionary is absent, which triggers
						// the fallback below.
						var shopDataUI = GetRewardDataUIFromAction( shopItemsData );

						if( shopDataUI == null )
						{
							// Fallback if no shop item data was provided
							shopDataUI = new BaseClaimData.RewardUI();
							shopDataUI.EffectColour = Color.white;
						}

						// Badge and level-up UI stay null when their data is absent. Only the shop
						// item UI always has a value, because of the fallback above.
						var settings = new Panel_AwardItem.Settings
						{
							Title = title,
							Reward = new BaseReward( rewardsJsonData ),
							BadgeDataUI = GetRewardDataUIFromAction( badgeJsonData ),
							LevelUpDataUI = GetRewardDataUIFromAction( levelUpJsonData ),
							ShopItemDataUI = shopDataUI
						};

						if( settings.Reward.HasItemList && updateOwnedItems )
						{
							// We've awarded a new item so we need to update the list
							Services.User.GetOwnedItemList();
						}					
						
						panelAwardItem.SetupPanel( panelID, action.m_ID, settings );
						onPanelAddedCallback.Invoke( actionID, panelAwardItem );
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Shows the equip-badge popup for a badge looked up by ID, and tells the server when the
		/// panel is destroyed.
		/// </summary>
		public static void OpenEquipBadgeDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{
			action.m_Params.GetValidEntry<string>( "on_destroyed_ref", out string onPanelDestroyedRef, null );
			action.m_Params.GetValidEntry<string>( "badge_id", out string badgeId, null );

			// The lookup happens before the push, so a missing badge means no panel is created at
			// all.
			var badge = Services.BadgesManager.GetBadgeWithID( badgeId );

			// If we couldn't find our badge we need to close out of this panel cleanly
			if( badge == null )
			{
				Services.LifeClient.NotifyRemote( onPanelDestroyedRef );
				return;
			}

			action.m_Params.GetValidEntry<string>( "apply_badge_message", out string applyBadgeText, null );
			action.m_Params.GetValidEntry<string>( "badge_applied_message", out string badgeAppliedText, null );
			action.m_Params.GetValidEntry<string>( "apply_button_text", out string applyButtonText, null );
			action.m_Params.GetValidEntry<string>( "apply_badge_button_bg_colour", out string applyButtonBgColour, null );
			action.m_Params.GetValidEntry<string>( "apply_later_button_text", out string applyLaterButtonText, null );
			action.m_Params.GetValidEntry<string>( "apply_later_badge_button_bg_colour", out string applyLaterButtonBgColour, null );
			action.m_Params.GetValidEntry<string>( "continue_button_text", out string continueButtonText, null );
			action.m_Params.GetValidEntry<string>( "continue_button_bg_colour", out string continueButtonBgColour, null );
			// A default of -1 falls outside the accepted range below, so the mood stays Neutral
			// when no mood is sent.
			action.m_Params.GetValidEntry<int>( "avatar_mood", out int avatarMood, -1 );
			action.m_Params.GetValidEntry<string>( "avatar_effect_colour", out string avaterEffectColour, null );
			action.m_Params.GetValidEntry<bool>( "enable_avakin_lighting", out bool enableAvakinLighting, false );

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_EquipBadge>
			(
				actionID, actorID,
				( panel ) =>
				{
					if( panel is Panel_EquipBadge panelEquipBadge )
					{
						if( !string.IsNullOrWhiteSpace( onPanelDestroyedRef ) )
						{
							panelEquipBadge.OnPanelDestroyedCallback = () =>
							{
								Services.LifeClient.NotifyRemote( onPanelDestroyedRef );
							};
						}

						var mood = Person.eMood.Neutral;
						// Only the values 0 to 7 are cast to a mood. For example, 3 maps to the
						// mood with value 3, while 8 or -1 leaves Neutral.
						if( avatarMood > -1 && avatarMood < 8 )
						{
							mood = (Person.eMood)avatarMood;
						}
						
						var settings = new Panel_EquipBadge.Settings
						{
							Badge = badge,
							ApplyBadgeText = applyBadgeText,
							ApplyBadgeButtonText = applyButtonText,
							ApplyBadgeButtonBackgroundColour = applyButtonBgColour,
							ApplyLaterButtonText = applyLaterButtonText,
							ApplyLaterButtonBackgroundColour = applyLaterButtonBgColour,
							BadgeAppliedMessage = badgeAppliedText,
							ContinueButtonText = continueButtonText,
							ContinueButtonBackgroundColour = continueButtonBgColour,
							AvatarMood = mood,
							AvatarEffectColour = avaterEffectColour,
							EnableAvakinLighting = enableAvakinLighting,
						};

						// If setup fails, the already pushed panel is popped and never reported to
						// the caller.
						if( !panelEquipBadge.SetupPanel( panelID, action.m_ID, settings ) )
						{
							ClosePanel( panel );
							return;
						}

						onPanelAddedCallback.Invoke( actionID, panelEquipBadge );
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Shows the weekly rewards overview. The user can swipe between weeks, and both the exit
		/// button and the device back action close the panel through one shared exit action.
		/// </summary>
		public static void OpenRewardsOverviewDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{	
			action.m_Params.GetValidEntry<string>( "title", out string title, null );
			action.m_Params.GetValidEntry<string>( "subTitle", out string subTitle, null );
			action.m_Params.GetValidEntry<string>( "data", out string dataAsString, null );
			// weekId defaults to 0, the first set. It is clamped below once the number of sets is
			// known.
			action.m_Params.GetValidEntry<int>( "weekId", out int weekId, 0 );
			action.m_Params.GetValidEntry<string>( "claim_tick_icon_colour", out string tickIconColour, null );
			action.m_Params.GetValidEntry<string>( "padlock_icon_colour", out string padlockIconColour, null );
			// The entry background type is read directly as the enum, with Blue as the default.
			action.m_Params.GetValidEntry<Panel_DailyBonus.EntryBackGroundTypes>( "entry_background_type", out var entryBackgroundType, Panel_DailyBonus.EntryBackGroundTypes.Blue );
			
			action.m_Params.GetValidEntry<string>( "dismiss_popup_ref", out string dismissPopupRef, null );

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_RewardsOverview>
			(
				actionID, actorID,
				( panel ) =>
				{		
					if( panel is Panel_RewardsOverview rewardsPanel )
					{
						// The exit action notifies the server, pops the panel and deregisters the
						// back delegate, so the back handler does not keep a delegate for a panel
						// that is gone.
						rewardsPanel.m_OnExitAction = () =>
						{
							Services.LifeClient.NotifyRemote( dismissPopupRef, null );
							ClosePanel( panel );
							Services.ApplicationBackHandler.DeregisterBackDelegate( panel.gameObject );
						};

						// A back press runs the same exit action as the exit button, so both
						// routes notify the server and close the panel in the same way.
						Services.ApplicationBackHandler.RegisterBackDelegate( panel.gameObject, () =>
						{
							rewardsPanel.m_OnExitAction.AttemptInvoke();
						}, true );

						// SetupPanel runs before the JSON is parsed. If parsing fails, the panel
						// stays pushed but is never filled or reported.
						rewardsPanel.SetupPanel( panelID, action.m_ID );
					
						// The "data" string must parse as JSON into a dictionary. It is wrapped in
						// DailyBonusData, whose SetCount gives the number of weekly sets.
						if( dataAsString.TryGetJsonData( out var dict ) )
						{
							var rewardsData = new DailyBonusData( dict );
							var setup = new DailyBonusSetup( rewardsData)
							{
								Title = title,
								SubTitle = subTitle
							};
							rewardsPanel.SetupData( setup );
							rewardsPanel.SetEntryBackgroundColour( entryBackgroundType);
							if( !string.IsNullOrEmpty( tickIconColour ) )
							{
								// The panel's default tick colour is passed together with the HTML
								// colour string.
								var tickIconColourActual = UIUtils.GetColourFromHTML( rewardsPanel.DefaultTickIconColour, tickIconColour );
								
								// I'm going to add some transparency to all the colours as we are overlaying it with a sprite that will need to show through
								tickIconColourActual.a = 0.7f;
								
								rewardsPanel.SetEntryTickIconColour( tickIconColourActual );
							}

							if( !string.IsNullOrEmpty( padlockIconColour ) )
							{

								var lockIconColourActual = UIUtils.GetColourFromHTML( rewardsPanel.DefaultLockerIconColour, padlockIconColour );
								
								// I'm going to add some transparency to all the colours as we are overlaying it with a sprite that will need to show through
								lockIconColourActual.a = 0.6f;
								
								rewardsPanel.SetEntryPacklockIconColour( lockIconColourActual );

							}

							// Keeps the requested week inside the available sets. For example,
							// with SetCount 4, a weekId of 7 becomes 3 and a weekId of -2 becomes
							// 0.
							weekId = Mathf.Clamp( weekId, 0, rewardsData.SetCount - 1 );
							// The two flags tell the panel whether an earlier week and a later
							// week exist. With SetCount 4 and weekId 3, they are true and false.
							rewardsPanel.Initialise( rewardsData.GetData( weekId ), weekId != 0, weekId < rewardsData.SetCount - 1 );

							// The closure captures weekId and updates it on every swipe. Later
							// swipes therefore move relative to the week currently on screen, not
							// the one first opened.
							rewardsPanel.m_OnSwipeAction = ( swipeLeft, swipeRight ) =>
							{
								// A left swipe moves to the next week and any other swipe moves to
								// the previous one. For example, from week 1 a left swipe gives 2
								// and a right swipe gives 0.
								var newWeekId = swipeLeft ? weekId + 1 : weekId - 1;

								newWeekId = Mathf.Clamp( newWeekId, 0, rewardsData.SetCount - 1 );

								// At either end, clamping returns the same week. For example, with
								// SetCount 3 and weekId 2, a left swipe gives 3, which clamps back
								// to 2, so no transition plays.
								if( newWeekId != weekId )
								{
									weekId = newWeekId;
									rewardsPanel.Transition( swipeLeft, rewardsData.GetData( newWeekId ), weekId != 0, weekId < rewardsData.SetCount - 1 );
								}			

							};
							

							onPanelAddedCallback?.Invoke( actionID, rewardsPanel );
						}
						else
						{
							// Only an error is logged on a parse failure. No dismissal
							// notification is sent.
							LogService.LogError( $"Failed to parse Daily Bonus JSON" );
						}
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Parses and initialises a daily bonus reward, and only then pushes the claim panel.
		/// </summary>
		public static async UniTask OpenRewardsClaimDialog( string actorID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{
			action.m_Params.GetValidEntry<string>( "rewardsData", out string rewardsDataString, null );
			action.m_Params.GetValidEntry<string>( "title", out string title, null );
			action.m_Params.GetValidEntry<string>( "dismiss_popup_ref", out string dismissPopupRef, null );

			// If the JSON fails to parse, nothing is pushed and only an error is logged.
			if( rewardsDataString.TryGetJsonData( out var dict ) )
			{					
				var rewardData = new DailyBonusReward( dict );
				
				// The reward's Initalise step is awaited before the push, so the panel receives
				// data that has finished initialising.
				await rewardData.Initalise();
				
				var actionID = action.m_ID;
				UIManager.NetActorController.PushPanel<Panel_DailyBonusClaim>
				(
					actionID, actorID,
					( panel ) =>
					{
						if( panel is Panel_DailyBonusClaim panelClaim )
						{
							// The first argument is passed as null. The closing action notifies
							// the dismissal reference and then pops the panel.
							panelClaim.Initialise( null, rewardData, title, () =>
							{
								Services.LifeClient.NotifyRemote( dismissPopupRef, null );
								ClosePanel( panel );
							} );

							onPanelAddedCallback?.Invoke( actionID, panelClaim );
						}
					},
					ePanelShowType: eShowType.SHOW
				);
			}
			else
			{
				LogService.LogError( $"Failed to parse Daily Bonus Reward JSON" );
			}	
		}

		/// <summary>
		/// Shows the entry-requirements panel for a gated scene area. Its settings are built before
		/// the push so the destroy callback can read them later.
		/// </summary>
		public static void OpenSceneEntryRequirementsDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback)
		{
			action.m_Params.GetValidEntry<string>("dismiss_popup_ref", out var onPanelDestroyedRef, null);
			// -1 is the default when no next scene area is given.
			action.m_Params.GetValidEntry<int>("next_scene_area_id", out var nextSceneAreaId,-1);
			
			action.m_Params.GetValidEntry<string>("title", out var title, null);
			action.m_Params.GetValidEntry<string>("description", out var description, null);
			action.m_Params.GetValidEntry<string>("button_text", out var buttonText, null);
			action.m_Params.GetValidEntry<string>("requirements_text", out var requirementsText, null);
			action.m_Params.GetValidEntry<string>("select_requirements_text", out var selectRequirementsText, null);			
			action.m_Params.GetValidEntry<string>("requirements_met_text", out var requirementsMetText, null);
			action.m_Params.GetValidEntry<string>("image_url", out var imageUrl, null);
			// The entry rules and the tick colours are loaded from the whole parameter dictionary
			// by their own helpers.
			var sceneEntryRules = GatedSpaceRequirementsPanelParams.GetSceneEntryRulesData(action.m_Params);
			
			var settings = new GatedSpaceRequirementsPanelParams {
				Title = title,
				Description = description,
				ButtonText = buttonText,
				RequirementsText = requirementsText,
				SelectRequirementsText = selectRequirementsText,
				RequirementsMetText = requirementsMetText,
				SpaceImageUrl = imageUrl,
				NextSceneAreaId = nextSceneAreaId,
				SceneEntryRules = sceneEntryRules,
				RuleTickColours = TravelSceneRequirements.ColourSettings.LoadColours(action.m_Params)
			};

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_GatedSpaceRequirements>
			(
				actionID, actorID,
				(panel) =>
				{
					if (panel is Panel_GatedSpaceRequirements panelRequirements) {
						if (!string.IsNullOrWhiteSpace(onPanelDestroyedRef)) {
							panelRequirements.OnPanelDestroyedCallback = () =>
							{
								// EnterSelected is read when the panel is destroyed, not when this
								// lambda is created. It reports whatever the shared settings
								// object holds at that moment.
								Services.LifeClient.NotifyRemote(onPanelDestroyedRef, new Dictionary<string, object> {
									{"enter_selected", settings.EnterSelected}
								});
							};
						}
						
						panelRequirements.SetupPanel( panelID, actionID, settings );
						onPanelAddedCallback?.Invoke( actionID, panelRequirements );
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}
		
		/// <summary>
		/// Shows a tutorial speech bubble built from generic panel settings. Setup waits until
		/// other speech panels have finished showing.
		/// </summary>
		public static void OpenTutorialDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{
			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_Speech>
			(
				actionID, actorID,
				( panel ) =>
				{
					if( panel is Panel_Speech speechPanel )
					{					
						var speechPanels = UIManager.GetAll<Panel_Speech>();
						// The wait is not awaited: the push callback returns at once, and setup
						// runs in the continuation once no other speech panel from this list is
						// Showing or Shown. The list is taken once, before waiting, so speech
						// panels opened during the wait are not checked.
						UniTask.WaitUntil( () =>
						{
							foreach( var p in speechPanels )
							{
								// A panel counts as busy only while it is Showing or Shown, and
								// the new panel itself is excluded. Panels in any other animation
								// state do not delay this one.
								if( p != speechPanel && p.AnimationState is Panel.eAnimationState.Showing or Panel.eAnimationState.Shown )
								{
									// The panel is still showing/opening - we'll have to hang on until its gone
									return false;
								}
							}

							return true;
						}, PlayerLoopTiming.Update ).ContinueWith( () =>
						{
							// The generic settings helper also returns the server visibility
							// variables and the destroy reference through its out parameters.
							var genericPanelSettings = GetGenericPanelSettingsFromAction( out var visibilityVarSplit, out string onPanelDestroyedRef, action, panel );

							// The result is kept and checked only after the speech data has been
							// applied, so a failed setup still gets Setup called before the panel
							// is closed.
							bool successfullySetup = speechPanel.SetupPanel( panelID, action.m_ID, genericPanelSettings );

							var buttons = genericPanelSettings.Buttons;
							// Button settings are taken by position: the first kept entry and the
							// second kept entry, each null when the list is shorter. Entries that
							// had neither text nor an icon were already dropped, which shifts
							// these positions.
							var declineButtonSettings = ( buttons?.Count ?? 0 ) > 0 ? genericPanelSettings.Buttons[ 0 ] : null;
							var acceptButtonSettings = ( buttons?.Count ?? 0 ) > 1 ? genericPanelSettings.Buttons[ 1 ] : null;

							string speechAcceptButtonText = acceptButtonSettings?.ButtonText;
							string speechAcceptIconUrl = declineButtonSettings?.ButtonText;
							Action speechOnAccept = acceptButtonSettings?.ButtonCallback;
							Action speechOnDecline = declineButtonSettings?.ButtonCallback;

							// The body text from the generic settings becomes the speech text. The
							// title and the other generic fields are not copied into the speech
							// data.
							SpeechData data = new SpeechData( SpeechData.eSpeechType.Generic, genericPanelSettings.BodyText );
							if( !string.IsNullOrEmpty( speechAcceptButtonText ) || !string.IsNullOrEmpty( speechAcceptIconUrl ) )
							{
								data.OnAccept = speechOnDecline;
								data.OnDecline = speechOnAccept;
								data.AcceptButtonText = speechAcceptIconUrl;
								data.DeclineButtonText = speechAcceptButtonText;
							}
							else if( speechOnDecline != null )
							{
								data.OnDismiss = speechOnDecline;
							}
							else if( speechOnAccept != null )
							{
								data.OnDismiss = speechOnAccept;
							}

							data.ImageURL = genericPanelSettings.TutorImagePath;

							// If we don't have any action callbacks add one to close the panel
							if( speechOnDecline == null && speechOnAccept == null )
							{
								// Without any button callbacks, a decline handler is added so the
								// bubble can still close its own panel.
								data.OnDecline = () =>
								{
									ClosePanel( panel );
								};
							}

							speechPanel.Setup( data );
					
							if( !successfullySetup )
							{
								ClosePanel( panel );
								return;
							}

							if( !string.IsNullOrWhiteSpace( onPanelDestroyedRef ) )
							{
								speechPanel.OnPanelDestroyedCallback = () =>
								{
									Services.LifeClient.NotifyRemote( onPanelDestroyedRef );
								};
							}

							// Visibility variables are applied only when "visibility_vars" was
							// present.
							if( visibilityVarSplit != null )
							{
								speechPanel.SetupServerVisibilityVars(visibilityVarSplit);
							}

							onPanelAddedCallback?.Invoke( actionID, speechPanel );
						} );
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Shows minigame information in a Panel_OnDemand and maps its info, cancel and destroy
		/// events to server references.
		/// </summary>
		public static void OpenOnDemandDialog( string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback )
		{
			action.m_Params.GetValidEntry<string>( "message_text", out string messageText, null );
			action.m_Params.GetValidEntry<string>( "button_text", out string buttonText, null );
			action.m_Params.GetValidEntry<string>( "background_url", out string backgroundUrl, null );
			action.m_Params.GetValidEntry<string>( "thumbnail_url", out string thumbnailUrl, null );
			action.m_Params.GetValidEntry<string>( "info_button_ref", out string infoButtonRef, null );
			action.m_Params.GetValidEntry<string>( "cancel_button_ref", out string cancelButtonRef, null );
			action.m_Params.GetValidEntry<string>( "on_destroyed_ref", out string destroyPanelRef, null );

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_OnDemand>
			(
			    actionID, actorID,
			    ( panel ) =>
			    {
				    if( panel is Panel_OnDemand panelOnDemand )
				    {
					    // force is always false here, unlike the insufficient-funds popup, which
					    // takes force from the parameters.
					    var panel_OnDemand = Services.Main.OnDemandManager.ShowMinigameInfo
					    (
						    title: messageText,
						    backgroundUrl: backgroundUrl,
						    thumbnailUrl: thumbnailUrl,
						    buttonText: buttonText, force: false,
						    panelOverride: panelOnDemand
					    );

					    // When the manager declines to show the info, the pushed panel is popped
					    // so it is not left empty.
					    if( panel_OnDemand == null )
					    {
						    ClosePanel(panel);
							return;
					    }
						
					    // SetupPanel runs only after the manager has filled the panel.
					    panel_OnDemand.SetupPanel( panelID, action.m_ID );

					    // Each callback is assigned only when its reference is present. Otherwise
					    // any existing callback on the panel stays as it is.
					    if( !string.IsNullOrWhiteSpace( infoButtonRef ) )
					    {
						    panel_OnDemand.m_OnInfoCallback = () =>
						    {
							    Services.LifeClient.NotifyRemote( infoButtonRef );
						    };
					    }

					    if( !string.IsNullOrWhiteSpace( cancelButtonRef ) )
					    {
						    panel_OnDemand.m_OnCancelCallback = () =>
						    {
							    Services.LifeClient.NotifyRemote( cancelButtonRef );
						    };
					    }

					    if( !string.IsNullOrWhiteSpace( destroyPanelRef ) )
					    {
						    panel_OnDemand.OnPanelDestroyedCallback = () =>
						    {
							    Services.LifeClient.NotifyRemote( destroyPanelRef );
						    };
					    }

					    onPanelAddedCallback?.Invoke( actionID, panel_OnDemand );
				    }
			    },
			    ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Queues a minigame tutorial as a game state. If one is already active, it waits for that
		/// one to end, then pushes a new state whose panel buttons notify the server.
		/// </summary>
		public static async UniTask OpenMiniGameTutorial( string actorID, LifeAction action, Action<int,UIMiniGameProxyComponent.StateNetworkData> onStatePushCallback, Action<int,State> onStatePopCallback )
		{
			string confirmButtonRef;
			string cancelButtonRef;

			action.m_Params.GetValidEntry<string>( "on_destroyed_ref", out string destroyedRef, null );
			action.m_Params.GetValidEntry<bool>( "nux_checks", out var hasNuxChecksToOpen, false );

			// Panel settings are loaded from the raw parameters. A null result ends the method
			// before any waiting, with no state pushed and no notification sent.
			var panelData = Panel_MiniGameTutorial.Settings.Load( action.m_Params );

			if( panelData == null )
			{
				return;
			}

			// Polls until no State_MiniGameTutorial exists, so tutorials are shown one at a time
			// in the order they got past this wait.
			await UniTask.WaitUntil( () =>
			{
				return Services.GameStateManager.HasState<State_MiniGameTutorial>() == false;
			} );
			
			// A confirm or cancel reference replaces the callback that Settings.Load prepared.
			// Without a reference, the loaded callback is kept.
			action.m_Params.GetValidEntry<string>( "confirm_button_ref", out confirmButtonRef, null );
			action.m_Params.GetValidEntry<string>( "cancel_button_ref", out cancelButtonRef, null );
			
			// We're going to override the premade callbacks with our own action's NotifyRemote calls.
			if( !string.IsNullOrWhiteSpace( confirmButtonRef ) )
			{
				panelData.OnConfirmButtonPressedEvent = () =>
				{
					Services.LifeClient.NotifyRemote( confirmButtonRef );
				};
			}

			if( !string.IsNullOrWhiteSpace( cancelButtonRef ) )
			{
				panelData.OnCancelButtonPressedEvent = () =>
				{
					Services.LifeClient.NotifyRemote( cancelButtonRef );
				};
			}

			if( !string.IsNullOrWhiteSpace( destroyedRef ) )
			{
				panelData.OnDestroyedCallback = () =>
				{
					Services.LifeClient.NotifyRemote( destroyedRef );
				};
			}

			// The action ID doubles as the panel ID. BlockNux carries the "nux_checks" flag.
			var stateDate = new State_MiniGameTutorial.Settings
			{
				PanelId = action.m_ID,
				OnStateSetupCallback = onStatePushCallback,
				OnStatePopCallback = onStatePopCallback,
				PanelSettings = panelData,
				BlockNux = hasNuxChecksToOpen
			};

			// The state is pushed through the same net actor controller as panels, keyed by action
			// ID and actor.
			UIManager.NetActorController.PushGameState<State_MiniGameTutorial>( action.m_ID, actorID, stateDate );
		}

		/// <summary>
		/// Builds GenericPanelSettings from an action's parameters. It returns the visibility
		/// variables and the destroy reference through out parameters, and each button callback
		/// closes the given panel.
		/// </summary>
		private static GenericPanelSettings GetGenericPanelSettingsFromAction( out string[] visibilityVarSplit, out string onPanelDestroyedRef, LifeAction action, Panel panel )
		{
			visibilityVarSplit = null;

			if( action.m_Params.GetValidEntry<string>( "visibility_vars", out string visibilityVars, null ) )
			{
				// For example, "a,b" splits into ["a","b"]. No trimming is applied, so "a, b"
				// keeps the leading space on " b".
				visibilityVarSplit = visibilityVars.Split( ',' );
			}

			action.m_Params.GetValidEntry<string>( "title_text", out string title, null );
			action.m_Params.GetValidEntry<string>( "body_text", out string bodyText, null );
			action.m_Params.GetValidEntry<string>( "below_panel_text", out string belowPanelText, null );
			action.m_Params.GetValidEntry<string>( "tutor_image_path", out string tutorImagePath, null );
			action.m_Params.GetValidEntry<bool>( "close_on_time_is_up", out bool closeOnTimeIsUp, false );
			action.m_Params.GetValidEntry<bool>( "disable_button_on_time_is_up", out bool disableButtonOnTimeIsUp, false );
			action.m_Params.GetValidEntry<string>( "ui_colours", out string uiColoursStr, null );
			// Each time value defaults to -1 when it is not provided.
			action.m_Params.GetValidEntry<long>( "time_now", out long timeNow, -1 );
			action.m_Params.GetValidEntry<long>( "time_remaining", out long timeRemaining, -1 );
			action.m_Params.GetValidEntry<long>( "bottom_text_time_remaining", out long bottomTimeRemaining, -1 );

			action.m_Params.GetValidEntry<Dictionary<string, object>[]>( "buttons_data", out var buttonsData, null );
			// The list capacity comes from the number of button entries. Entries may still be
			// skipped below.
			var buttons = new List<DialogButtonSettings>( buttonsData.Length );

			foreach( var buttonData in buttonsData )
			{
				buttonData.GetValidEntry<string>( "text", out string buttonText, null );
				buttonData.GetValidEntry<string>( "iconURL", out string buttonIconUrl, null );
				buttonData.GetValidEntry<string>( "callback", out string buttonRef, null );
				buttonData.GetValidEntry<bool>("enabled", out var buttonEnabled, true);


				// A button is kept only if it has text or an icon URL. An entry with neither is
				// dropped even when it has a callback reference.
				if( !String.IsNullOrEmpty( buttonText ) || !String.IsNullOrEmpty( buttonIconUrl ) )
				{
					Action buttonCallback = null;
					// A button without a reference only closes the panel. With a reference, it
					// notifies the server first and then closes.
					if( string.IsNullOrWhiteSpace( buttonRef ) )
					{
						buttonCallback = () =>
						{
							ClosePanel( panel );
						};
					}
					else
					{
						buttonCallback += () =>
						{
							Services.LifeClient.NotifyRemote( buttonRef );
							ClosePanel( panel );
						};
					}

					// All kept buttons pass true as the third argument. Selectability comes from
					// "enabled", which defaults to true.
					buttons.Add( new DialogButtonSettings( buttonCallback, buttonText, true, buttonIconUrl, null, -1 ) {ButtonIsSelectable = buttonEnabled});
				}
			}

			// The close button is shown by default.
			action.m_Params.GetValidEntry<bool>( "show_close_button", out bool showCloseButton, true );

			action.m_Params.GetValidEntry<string>( "close_button_ref", out string closeButtonRef, null );

			// The destroy reference is returned to the caller rather than put into the settings.
			// The tutorial dialog uses it to set the panel's destroy callback.
			action.m_Params.GetValidEntry<string>( "on_destroyed_ref", out onPanelDestroyedRef, null );

			// The variant stays DEFAULT with null settings unless the variant data below produces
			// content.
			GenericPanelVariant.eVariantType variantType = GenericPanelVariant.eVariantType.DEFAULT;
			GenericPanelVariantSettings variantSettings = null;

			if( action.m_Params.GetValidEntry<Dictionary<string, object>>( "variant_data", out var variantData, null ) )
			{
				DialogButtonSettings dialogButtonSettings = null;
				variantData.GetValidEntry<GenericPanelVariant.eVariantType>( "variantType", out var variantTypeValue, GenericPanelVariant.eVariantType.DEFAULT );
				variantData.GetValidEntry<string>( "mainText", out string mainText, null );
				variantData.GetValidEntry<string>( "subText", out string subText, null );
				variantData.GetValidEntry<string>( "imageUrl", out var currencyIconUrl, null );
				variantData.GetValidEntry<string>( "shopItemId", out var shopItemId, null );

				if( variantData.GetValidEntry<Dictionary<string, object>>( "buttonData", out var buttonData, null ) )
				{
					buttonData.GetValidEntry<string>( "text", out var buttonText2, null );
					buttonData.GetValidEntry<string>( "iconURL", out var buttonIconUrl2, null );
					buttonData.GetValidEntry<string>( "callback", out string buttonRef2, null );

					// A shop item ID alone is enough to allow the button, whereas the default
					// button needs both text and an icon URL.
					bool canShowBuyButton = !string.IsNullOrEmpty( shopItemId );
					bool canShowDefaultButton = !string.IsNullOrEmpty( buttonText2 ) && !string.IsNullOrEmpty( buttonIconUrl2 );

					if( canShowBuyButton || canShowDefaultButton )
					{
						Action buttonCallback = null;
						if( !string.IsNullOrWhiteSpace( buttonRef2 ) )
						{
							buttonCallback = () =>
							{
								Services.LifeClient.NotifyRemote( buttonRef2 );
								ClosePanel( panel );
							};
						}

						// Without a callback reference the callback stays null, and false is
						// passed as the third argument, unlike the main buttons.
						dialogButtonSettings = new DialogButtonSettings( buttonCallback, buttonText2, buttonCallback != null, buttonIconUrl2, null, -1 );
					}
				}

				// Variant settings exist only if at least one field has content. A "variantType"
				// sent with otherwise empty data leaves the type at DEFAULT.
				if( !string.IsNullOrEmpty( mainText ) || !string.IsNullOrEmpty( subText ) || !string.IsNullOrEmpty( currencyIconUrl ) || dialogButtonSettings != null )
				{
					variantSettings = new GenericPanelVariantSettings
					{
						MainText = mainText,
						SubText = subText,
						CurrencyIconUrl = currencyIconUrl,
						Button = dialogButtonSettings,
						ShopItemId = shopItemId
					};
					variantType = variantTypeValue;
				}
			}

			// The close callback always notifies closeButtonRef and then closes the panel, whether
			// or not a reference was sent.
			return new GenericPanelSettings
			{
				VariantType = variantType,
				TitleText = title,
				BodyText = bodyText,
				BelowPanelText = belowPanelText,
				UiColours = uiColoursStr,
				ShowCloseButton = showCloseButton,
				CloseButtonCallback = () =>
				{
					Services.LifeClient.NotifyRemote( closeButtonRef );
					ClosePanel( panel );
				},
				ServerTimeNow = timeNow,
				TimeRemaining = timeRemaining,
				Buttons = buttons,
				ClosePanelOnTimeIsUp = closeOnTimeIsUp,
				DisableButtonOnTimeIsUp = disableButtonOnTimeIsUp,
				VariantsData = variantSettings,
				BottomTextTimeRemaining = bottomTimeRemaining,
				TutorImagePath = tutorImagePath
			};
		}

        /// <summary>
        /// Pushes the community goals state once any earlier one has ended. It builds panel
        /// settings from the parameters and resolves one gift per goal that suits the user's
        /// gender.
        /// </summary>
        public static async UniTask OpenCommunityGoalsDialog(string actorID, LifeAction action, Action<int, UIMiniGameProxyComponent.StateNetworkData> onStatePushCallback, Action<int,State> onStatePopCallback)
        {
			string closeButtonRef;
			string infoButtonRef;

            action.m_Params.GetValidEntry<string>("on_destroyed_ref", out string destroyedRef, null);

            // The "goals_data" array is required. Without it, the method returns before waiting or
            // pushing anything.
            if (action.m_Params.GetValidEntry<Dictionary<string, object>[]>("goals_data", out var goalsData) == false) {
                return;
            }

            action.m_Params.GetValidEntry<bool>("nux_checks", out var hasNuxChecksToOpen, false);

            // Polls each frame until no State_MiniGameCommunityGoals exists, so these panels open
            // one at a time.
            await UniTask.WaitUntil(() => {
                return !Services.GameStateManager.HasState<State_MiniGameCommunityGoals>();
            });


            action.m_Params.GetValidEntry<string>("confirm_button_ref", out var confirmButtonRef, null);
			action.m_Params.GetValidEntry<string>("close_button_ref", out closeButtonRef, null);
			action.m_Params.GetValidEntry<string>("info_button_ref", out infoButtonRef, null);

            // The panel settings object is created empty and filled field by field through out
            // parameters below, after it has been attached to the state settings.
            var settings = new Panel_CommunityGoals.Settings();
            var stateDate = new State_MiniGameCommunityGoals.Settings
            {
                PanelId = action.m_ID,
                OnStateSetupCallback = onStatePushCallback,
                OnStatePopCallback = onStatePopCallback,
                CommunityGoalsPanelSettings = settings,
                BlockNux = hasNuxChecksToOpen
            };


            // These two values use the GetValidEntry overload without a default.
            action.m_Params.GetValidEntry<int>("current_value", out stateDate.CommunityGoalsPanelSettings.CurrentValue);
            action.m_Params.GetValidEntry<int>("community_target_value", out stateDate.CommunityGoalsPanelSettings.TargetValue);
			action.m_Params.GetValidEntry<long>("time_remaining", out stateDate.CommunityGoalsPanelSettings.TimeRemaining, 0L);
			action.m_Params.GetValidEntry<bool>("visible_timer", out stateDate.CommunityGoalsPanelSettings.VisibleTimer, true);
			
            action.m_Params.GetValidEntry<string>("title", out stateDate.CommunityGoalsPanelSettings.TitleText, null);
            action.m_Params.GetValidEntry<string>("description", out stateDate.CommunityGoalsPanelSettings.MessageText, null);
            action.m_Params.GetValidEntry<string>("total_count_text", out stateDate.CommunityGoalsPanelSettings.TotalCountText, null);
            action.m_Params.GetValidEntry<string>("next_goal_text", out stateDate.CommunityGoalsPanelSettings.NextGoalText, null);
            action.m_Params.GetValidEntry<string>("background_url", out stateDate.CommunityGoalsPanelSettings.BackgroundUrl, null);
            action.m_Params.GetValidEntry<string>("progress_bar_url", out stateDate.CommunityGoalsPanelSettings.ProgressBarImageUrl, null);
            action.m_Params.GetValidEntry<string>("total_count_icon_url", out stateDate.CommunityGoalsPanelSettings.TotalCountIconUrl, null);
            
            // Colours
            action.m_Params.GetValidEntry<string>("timer_banner_colour", out stateDate.CommunityGoalsPanelSettings.TimerBannerColourCode, null);
            action.m_Params.GetValidEntry<string>("timer_colour", out stateDate.CommunityGoalsPanelSettings.TimerColourCode, null);
            action.m_Params.GetValidEntry<string>("background_colour", out stateDate.CommunityGoalsPanelSettings.BackgroundColourCode, null);
            action.m_Params.GetValidEntry<string>("total_count_text_colour", out stateDate.CommunityGoalsPanelSettings.TotalCountTextColourCode, null);
            action.m_Params.GetValidEntry<string>("total_count_bg_colour", out stateDate.CommunityGoalsPanelSettings.TotalCountBackgroundColourCode, null);
            action.m_Params.GetValidEntry<string>("next_goal_text_colour", out stateDate.CommunityGoalsPanelSettings.NextGoalTextColourCode, null);
            action.m_Params.GetValidEntry<string>("marker_colour", out stateDate.CommunityGoalsPanelSettings.MarkerColourCode, null);
            action.m_Params.GetValidEntry<string>("progress_bar_colour", out stateDate.CommunityGoalsPanelSettings.ProgressBarColourCode, null);
            action.m_Params.GetValidEntry<string>("progress_bar_bg_colour", out stateDate.CommunityGoalsPanelSettings.ProgressBarBgColourCode, null);
            action.m_Params.GetValidEntry<string>("goal_bg_colour", out stateDate.CommunityGoalsPanelSettings.CardBackgroundColourCode, null);
            action.m_Params.GetValidEntry<string>("goal_text_colour", out stateDate.CommunityGoalsPanelSettings.CardTextColourCode, null);
            action.m_Params.GetValidEntry<string>("goal_tick_colour", out stateDate.CommunityGoalsPanelSettings.CardTickImageColourCode, null);
            action.m_Params.GetValidEntry<string>("goal_glow_colour", out stateDate.CommunityGoalsPanelSettings.CardGlowColourCode, null);
			
			action.m_Params.GetValidEntry<bool>("visible_confirm_button", out var visibleConfirmButton, false);
			
            // One goal entry is added per element of "goals_data", in order, including entries
            // flagged as invalid.
            stateDate.CommunityGoalsPanelSettings.CommunityGoals = new List<CommunityGoalUI.Settings>(goalsData.Length);
            
            // The user's gender is read once and compared against each candidate gift below.
            var isFemale = Services.User.CurrentConfig.Config.IsFemale;
            foreach (var data in goalsData) {
                data.GetValidEntry<int>("targetCount", out int giftCount);

                string giftForUserGender = null;
                // Gift IDs are looked up one at a time and each lookup is awaited. The loop stops
                // at the first match, so later IDs are not fetched.
                if (data.GetValidEntry<string[]>( "giftIds", out var giftIds)) {
                    foreach (var giftId in giftIds) {
                        var shopItem = await Services.Shop.GetItem(giftId);
                        if (shopItem != null) {
                            var isGiftForFemale = shopItem.Gender == ShopItem.eGender.FEMALE;
                            // A gift matches when it is genderless or its gender matches the
                            // user's. For example, for a female user with gifts [male, female],
                            // the second gift is chosen. Items the shop cannot find are skipped.
                            if (shopItem.Gender == ShopItem.eGender.NONE || isFemale == isGiftForFemale) {
                                giftForUserGender = giftId;
                                break;
                            }
                        }
                    }
                }
                
                CommunityGoalUI.Settings entrySettings = new CommunityGoalUI.Settings {
                    ShopItemId = giftForUserGender,
                    GoalValue = giftCount
                };

                data.GetValidEntry<string>("text", out entrySettings.Text, null);
                // Sub text defaults to an empty string and its colour to "#000000", while the
                // other fields default to null.
                data.GetValidEntry<string>("subText", out entrySettings.SubText, "");
                data.GetValidEntry<string>("subTextColour", out entrySettings.SubTextColourStr, "#000000");
                data.GetValidEntry<string>("backgroundImageUrl", out entrySettings.BackgroundImage, null);
                data.GetValidEntry<string>("prizeImageUrl", out entrySettings.ImageUrl, null);

                // If we don't have a shopItemId OR an image url the entry is invalid.
                if (entrySettings.ShopItemId == null && entrySettings.ImageUrl == null) {
                    LogService.LogError("CommunityGoal entry requires ShopItemId or ImageUrl");
                }
                
                // An entry with neither a shop item nor an image is still added after the error is
                // logged.
                stateDate.CommunityGoalsPanelSettings.CommunityGoals.Add(entrySettings);
            }
            
			// The close callback exists only when a close reference is present. Its presence also
			// decides the confirm fallback below.
			bool allowCloseButton = !string.IsNullOrWhiteSpace(closeButtonRef);
			if(allowCloseButton)
            {
                stateDate.OnCloseButtonPressedCallback = () => {
					Services.LifeClient.NotifyRemote(closeButtonRef);
                };
				
            }
			
			if( !string.IsNullOrWhiteSpace( infoButtonRef ) )
			{
				stateDate.OnInfoButtonPressedCallback = () =>
				{
					Services.LifeClient.NotifyRemote( infoButtonRef );
				};
			}
			
			if( !string.IsNullOrWhiteSpace( destroyedRef ) )
			{
				stateDate.OnPanelDestroyedCallback = () =>
				{
					Services.LifeClient.NotifyRemote( destroyedRef );
				};
			}
			
            // A confirm reference takes precedence. Without one, a visible confirm button reuses
            // the close callback, and only when a close callback exists. Otherwise no confirm
            // callback is set.
            if (!string.IsNullOrWhiteSpace(confirmButtonRef)) {
                stateDate.OnConfirmButtonPressedCallback = () => {
					Services.LifeClient.NotifyRemote( confirmButtonRef );
				};
			} else if (visibleConfirmButton && allowCloseButton)
            {
				stateDate.OnConfirmButtonPressedCallback = stateDate.OnCloseButtonPressedCallback;
            }
			
            UIManager.NetActorController.PushGameState<State_MiniGameCommunityGoals>(action.m_ID, actorID, stateDate);
        }
		
		/// <summary>
		/// Shows a quick-time-event slider. The server receives the pointer position when stop is
		/// pressed and a "close" state when the panel is destroyed. Input problems are reported
		/// back through action_ref.
		/// </summary>
		public static void OpenQuickTimeEventSlider(string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback)
		{
			// Without "action_ref" there is nowhere to report errors, so the method only logs and
			// returns.
			if(!action.m_Params.GetValidEntry<string>("action_ref", out var actionRef))
			{
                LogService.LogError($"Quick Time Event Slider - 'action_ref' is required");
				return;
			}
            
            // Settings
            action.m_Params.GetValidEntry<string>("state", out var state, "start");
            action.m_Params.GetValidEntry<string>("info_text", out var infoText, "");
            action.m_Params.GetValidEntry<string>("stop_text", out var stopButtonText, "");
            action.m_Params.GetValidEntry<string>("stop_icon", out var stopButtonIconUrl, null);
            action.m_Params.GetValidEntry<string>("slider_pointer", out var sliderPointerUrl, null);
            action.m_Params.GetValidEntry<string>("slider_background", out var sliderBackgroundUrl, null);
            // A missing slider background aborts the push and sends an error payload to
            // action_ref.
            if (string.IsNullOrEmpty(sliderBackgroundUrl))
            {
                LogService.LogError($"Quick Time Event Slider - 'slider_background' parameter is required but was not provided.");
                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>
                {
                    {"error", "failed to push panel due to invalid 'slider_background'"}
                });
                return;
            }
   
			float timerDuration = 0;
			// The duration is the number of seconds from now until the given time. For example, a
			// time 30 s ahead gives 30. A time already past gives a negative value, and no time at
			// all gives 0.
			if( action.m_Params.GetValidEntry<string>("timer_end_iso", out var timerEndIso, null) ) {
				// Here an unparseable time aborts the push, whereas the countdown timer's
				// TryParseTimer logs and continues with 0.
				if(!DateTime.TryParse(timerEndIso, out var dateTime))
				{
					LogService.LogError($"Quick Time Event Slider - 'timer_end_iso' was not in the correct format: {timerEndIso}");
					Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object> { 
						{ "error", "failed to push panel due to invalid 'timer_end_iso'" } 
					});
					return;
				}
				timerDuration = Convert.ToSingle( (dateTime - DateTime.Now).TotalSeconds);
			}
			

			// Pointer speed defaults to 0, and control locks default to on.
			action.m_Params.GetValidEntry<float>("pointer_speed", out var pointerSpeed, 0.0f);
			action.m_Params.GetValidEntry<bool>("auto_close", out var autoClose, false);
            action.m_Params.GetValidEntry<bool>("apply_control_locks", out var applyControlLocks, true);

			var settings = new Panel_QTESlider.QteSliderSettings
			{
				InfoText = infoText,
				StopButtonText = stopButtonText,
				StopButtonIconUrl = stopButtonIconUrl,
				TimerDuration = timerDuration,
                PointerSpeed = pointerSpeed,
                SliderPointerUrl = sliderPointerUrl,
                SliderBackgroundUrl = sliderBackgroundUrl,
				AutoClose = autoClose,
				ApplyControlLocks = applyControlLocks,
                State = state
			};

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_QTESlider>(
				actionID, 
				actorID, 
				(panel) => {
					if (panel is Panel_QTESlider qteSliderPanel) {
                        if (!string.IsNullOrWhiteSpace(actionRef)) {
                            qteSliderPanel.OnPanelDestroyedCallback = () =>
                            {
                                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>
                                {
                                    {"state", "close"}
                                });
                            };
                        }
                        
                        if (!string.IsNullOrWhiteSpace(actionRef)) {
                            qteSliderPanel.OnStopPressed = () =>
                            {
                                // The stop payload carries both the raw and the normalised pointer
                                // position, read from the panel when stop is pressed.
                                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>
                                {
                                    {"state", "stop"},
                                    {"pointer_pos", qteSliderPanel.pointerPosition},
                                    {"normalised_pointer_pos", qteSliderPanel.normalisedPointerPosition},
                                });
                            };
                        }
                        
						qteSliderPanel.SetupPanel( panelID, actionID, settings );
						onPanelAddedCallback?.Invoke( actionID, qteSliderPanel );
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Shows a countdown timer panel, with a duration and a start-showing point taken from ISO
		/// times. The server is notified through action_ref when the panel is destroyed.
		/// </summary>
		public static void OpenCountdownTimer(string actorID, string panelID, LifeAction action, Action<int, Panel_BaseMiniGame> onPanelAddedCallback)
		{
			action.m_Params.GetValidEntry<string>("action_ref", out string actionRef, null);

			// Settings
			action.m_Params.GetValidEntry<string>("timer_end_text", out var timerEndText, "");

			// Each bad time logs its own error and notifies action_ref, but still returns 0, so
			// the panel is pushed in any case.
			float timerDuration = TryParseTimer(action, "timer_end_iso", actionRef);
			// This is converted the same way as the end time: seconds from now until the given
			// time.
			float showFromTimeRemaining = TryParseTimer(action, "show_from_time_iso", actionRef);
			action.m_Params.GetValidEntry<bool>("show_info_text", out var showInfoText, false);
			action.m_Params.GetValidEntry<string>("info_text", out var infoText, "");
			// These are the visual defaults used when a value is missing: text size 450, scale
			// 1.8, "quad_out" easing, and 0.2 s fade and 0.25 s scale durations.
			action.m_Params.GetValidEntry<float>("countdown_text_size", out var countdownTextSize, 450F);
			action.m_Params.GetValidEntry<float>("countdown_scale_size", out var countdownScaleSize, 1.8F);
			action.m_Params.GetValidEntry<string>("countdown_ease_type", out var countdownEaseType, "quad_out");
			action.m_Params.GetValidEntry<bool>("animation_fade_out", out var animationFadeOut, false);
			action.m_Params.GetValidEntry<float>("animation_fade_duration", out var animationFadeDuration, 0.2F);
			action.m_Params.GetValidEntry<float>("animation_scale_duration", out var animationScaleDuration, 0.25F);
			action.m_Params.GetValidEntry<bool>("apply_control_locks", out var applyControlLocks, true);

			var settings = new Panel_CountdownTimer.CountdownTimerSettings
			{
				TimerEndText = timerEndText,
				TimerDuration = timerDuration,
				ShowFromTimeRemaining = showFromTimeRemaining,
				InfoText = infoText,
				ShowInfoText = showInfoText,
				CountdownTextSize = countdownTextSize,
				CountdownScaleSize = countdownScaleSize,
				CountdownEaseType = countdownEaseType,
				AnimationFadeOut = animationFadeOut,
				AnimationFadeDuration = animationFadeDuration,
				AnimationScaleDuration = animationScaleDuration,
				ApplyControlLocks = applyControlLocks,
			};

			var actionID = action.m_ID;
			UIManager.NetActorController.PushPanel<Panel_CountdownTimer>(
				actionID,
				actorID,
				(panel) =>
				{
					if (panel is Panel_CountdownTimer countdownTimerPanel)
					{
						if (!string.IsNullOrWhiteSpace(actionRef))
						{
							countdownTimerPanel.OnPanelDestroyedCallback = () =>
							{
								Services.LifeClient.NotifyRemote( actionRef );
							};
						}

						countdownTimerPanel.SetupPanel(panelID, actionID, settings);
						onPanelAddedCallback?.Invoke(actionID, countdownTimerPanel);
					}
				},
				ePanelShowType: eShowType.SHOW
			);
		}

		/// <summary>
		/// Returns null for a null dictionary, which lets callers tell missing data apart and apply
		/// their own fallback.
		/// </summary>
		private static BaseClaimData.RewardUI GetRewardDataUIFromAction(Dictionary<string, object> actionParams)
		{
			if(actionParams == null)
			{
				return null;
			}

			actionParams.GetValidEntry<string>( "messageText", out string messageText, null );
			actionParams.GetValidEntry<string>( "mainImageURL", out string mainImgURL, null );
			actionParams.GetValidEntry<string>( "baseImageURL", out string baseImgURL, null );
			actionParams.GetValidEntry<string>( "effectColour", out string effectColour, null );

            // Missing strings stay null. The effect colour is parsed from the HTML string with
            // white passed as the default colour.
            return new BaseClaimData.RewardUI
            {
                MessageText = messageText,
                ImageURL = mainImgURL,
                BaseImageURL = baseImgURL,
                EffectColour = UIUtils.GetColourFromHTML( Color.white, effectColour )
            };
		}

		/// <summary>
		/// Converts an ISO time parameter into the seconds between now and that time. It returns 0
		/// when the parameter is absent or cannot be parsed.
		/// </summary>
		private static float TryParseTimer(LifeAction action, string paramName, string actionRef)
		{
			float timerDuration = 0;
			if( action.m_Params.GetValidEntry<string>(paramName, out var timerEndIso, null) ) {
				if(DateTime.TryParse(timerEndIso, out var dateTime))
				{
					// For example, a parsed time 2.5 minutes ahead gives 150. A time 10 s ago
					// gives -10.
					timerDuration = Convert.ToSingle( (dateTime - DateTime.Now).TotalSeconds );
				}
				else
				{
					LogService.LogError($"{paramName} was not in the correct format: {timerEndIso}");
					// The error payload names the failing parameter, so a caller that parses two
					// times can tell which one failed.
					Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object> { 
						{ "error", "failed to push panel due to invalid " + paramName } 
					});
				}
			}		
	
			return timerDuration;
		}		
    }
}
