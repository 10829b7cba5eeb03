/*
 * Drives the front page of the live drawer, a grid of square buttons shown during a live scene,
 * and sends each press to the screen or action it opens. The nested StateData owns the buttons,
 * held by cell ID. Outside code changes their visibility, dot badges, interactable flag and locks
 * through it, and each change that can alter which cells show raises OnBtnCountChanged. On enter,
 * the state asks the data for a squared-button view, hooks the press and count callbacks, then
 * resets. The reset works out visibility from area, shop and avatar state and fills the view
 * again. Exit and suspend unhook those callbacks and the service events, and resume runs enter
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.UI;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DeepLinking.Routing;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Coroutines;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.Tech.Containers;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static GARRAREX.Main;
using UnityEngine;
using Object = UnityEngine.Object;
using Main = GARRAREX.Main;

namespace Brivator.UI.Panels.Components
{
	public class LiveDrawerState_Front : State
	{
		/// <summary>
		/// Shared model for the front page. It outlives enter and exit, so visibility, counts and
		/// locks set while the state is inactive are still in place on the next enter.
		/// </summary>
		public class StateData : LiveDrawerController.StateData
		{
			public const string CELL_ID_EXIT = "Exit";
			public const string CELL_ID_SNAPSHOT = "Snapshot";
			public const string CELL_ID_SPACE_INFO = "SpaceInfo";
			public const string CELL_ID_EDIT_APARTMENT = "EditApartment";
			public const string CELL_ID_POSE = "Pose";
			public const string CELL_ID_MOOD = "Mood";
			public const string CELL_ID_INSPECT_APARTMENT = "InspectApartment";
			public const string CELL_ID_HELP = "Help";
			public const string CELL_ID_GIFT = "Gift";
			public const string CELL_ID_INTERACTION = "Interaction";
			public const string CELL_ID_STATS = "Stats";
			public const string CELL_ID_SHARE = "Share";

			public const string SHARE_SPRITE = "share_android";

			public readonly LiveDrawerController m_Controller;
			/// <summary>
			/// Maps cell ID to button data, and its Values feed the view. TryAdd means a duplicate
			/// ID keeps the first entry.
			/// </summary>
			private readonly SortedValuesDictionary<string, LiveDrawerCellData_SquaredButton> _buttons = new();


			public List<LiveDrawerCellData_SquaredButton> List => _buttons.Values;

			/// <summary>
			/// The state assigns this in OnEnter and clears it in OnExit, so changes made while it
			/// is not entered reach the view only when the next reset fills it again.
			/// </summary>
			public Action OnBtnCountChanged;
			public Action<string> OnPressedEvent;
			public Action OnHelpPressedEvent;
			public Action OnGiftPressedEvent;
			public Action OnStatsPressedEvent;
			public Action OnInteractionPressedEvent;
            
			/// <summary>
			/// Last counts passed to UpdateGiftButton and UpdateInteractionButton. They are used
			/// only to decide whether the badge should animate.
			/// </summary>
			private short m_GiftCount;
			private short m_InteractionCount;
			/// <summary>
			/// Per-cell lock holders, created on the first lock request. An entry exists only while
			/// a cell has a lock.
			/// </summary>
			private Dictionary<string, ObjectLock> _buttonsLock;
            
            

			public StateData(LiveDrawerController controller)
			{
				m_Controller = controller;

				// Eleven built-in cells. Share is not among them, so its press case is reached
				// only after a Share cell is added with AddButton.
				_buttons.TryAdd(CELL_ID_EXIT, new LiveDrawerCellData_SquaredButton(CELL_ID_EXIT, "exit", 1, OnPressed));
				_buttons.TryAdd(CELL_ID_SNAPSHOT, new LiveDrawerCellData_SquaredButton(CELL_ID_SNAPSHOT, "camera", 2, OnPressed));
				_buttons.TryAdd(CELL_ID_SPACE_INFO, new LiveDrawerCellData_SquaredButton(CELL_ID_SPACE_INFO, "space_info", 3, OnPressed));
				_buttons.TryAdd(CELL_ID_EDIT_APARTMENT, new LiveDrawerCellData_SquaredButton(CELL_ID_EDIT_APARTMENT, "edit_apartment", 4, OnPressed));
				_buttons.TryAdd(CELL_ID_POSE, new LiveDrawerCellData_SquaredButton(CELL_ID_POSE, "pose", 5, OnPressed));
				_buttons.TryAdd(CELL_ID_MOOD, new LiveDrawerCellData_SquaredButton(CELL_ID_MOOD, "neutral", 6, OnPressed));
				_buttons.TryAdd(CELL_ID_INSPECT_APARTMENT, new LiveDrawerCellData_SquaredButton(CELL_ID_INSPECT_APARTMENT, "inspect_apartment", 7, OnPressed));
				_buttons.TryAdd(CELL_ID_HELP, new LiveDrawerCellData_SquaredButton(CELL_ID_HELP, "help", 8, OnPressed));
				_buttons.TryAdd(CELL_ID_GIFT, new LiveDrawerCellData_SquaredButton(CELL_ID_GIFT, "gift", 9, OnPressed));
				_buttons.TryAdd(CELL_ID_INTERACTION, new LiveDrawerCellData_SquaredButton(CELL_ID_INTERACTION, "interaction", 10, OnPressed));
				_buttons.TryAdd(CELL_ID_STATS, new LiveDrawerCellData_SquaredButton(CELL_ID_STATS, "stats", 11, OnPressed));
                
				// Help and Stats start hidden and appear only once EnableHelpButton or
				// EnableStatButton supplies the callback their press runs.
				_buttons[CELL_ID_HELP].m_Visible = false;
				_buttons[CELL_ID_STATS].m_Visible = false;
			}

			/// <summary>
			/// Every built-in cell reports its own ID here. The state sets OnPressedEvent to
			/// OnPressedHandle, which picks the action.
			/// </summary>
			private void OnPressed(string cellID) => OnPressedEvent.AttemptInvoke(cellID);

			public void EnableHelpButton(Action callback)
			{
				_buttons[CELL_ID_HELP].m_Visible = true;
				OnHelpPressedEvent = callback;
				_buttons[CELL_ID_HELP].Refresh();
				OnBtnCountChanged.AttemptInvoke();
			}

			public void DisableHelpButton()
			{
				_buttons[CELL_ID_HELP].m_Visible = false;
				// Disabling also clears any dot label, so a later enable starts without a stale
				// badge.
				_buttons[CELL_ID_HELP].m_DotLabel = null;
				OnHelpPressedEvent = null;
				_buttons[CELL_ID_HELP].Refresh();
				OnBtnCountChanged.AttemptInvoke();
			}

			public void EnableStatButton(Action callback)
			{
				_buttons[CELL_ID_STATS].m_Visible = true;
				OnStatsPressedEvent = callback;
				_buttons[CELL_ID_STATS].Refresh();
				OnBtnCountChanged.AttemptInvoke();
			}

			public void DisableStatButton()
			{
				_buttons[CELL_ID_STATS].m_Visible = false;
				_buttons[CELL_ID_STATS].m_DotLabel = null;
				OnStatsPressedEvent = null;
				_buttons[CELL_ID_STATS].Refresh();
				OnBtnCountChanged.AttemptInvoke();
			}

			/// <summary>
			/// Visibility comes from the caller, not from the count. The dot shows when count &gt;
			/// 0, and the badge animates only on a rise over the stored count. For example, 1 then
			/// 3 animates, but 3 then 3 or 3 then 1 does not. The stored count is written after
			/// Refresh, so the comparison always uses the previous value.
			/// </summary>
			public void UpdateInteractionButton(bool visible, short count, Action callback)
			{
				_buttons[CELL_ID_INTERACTION].m_Visible = visible;
				_buttons[CELL_ID_INTERACTION].m_DotOn = count > 0;
				_buttons[CELL_ID_INTERACTION].m_DotIconOn = count > 0;
				_buttons[CELL_ID_INTERACTION].m_Animate = count > m_InteractionCount;
				OnInteractionPressedEvent = callback;
				_buttons[CELL_ID_INTERACTION].Refresh();
                
				m_InteractionCount = count;
                
				OnBtnCountChanged.AttemptInvoke();
			}

			/// <summary>
			/// The gift cell is shown only while count &gt; 0, and the label is the count's text.
			/// For example, 0 hides it, while 4 after 2 shows "4" and animates.
			/// </summary>
			public void UpdateGiftButton(short count, Action callback)
			{
				_buttons[CELL_ID_GIFT].m_Visible = count > 0;
				_buttons[CELL_ID_GIFT].m_DotOn = count > 0;
				_buttons[CELL_ID_GIFT].m_Animate = count > m_GiftCount;
				_buttons[CELL_ID_GIFT].m_DotLabel = count.ToString();
				OnGiftPressedEvent = callback;
				_buttons[CELL_ID_GIFT].Refresh();
                
				m_GiftCount = count;
                
				OnBtnCountChanged.AttemptInvoke();
			}

			public void EnablePhotoModeButton(bool visible)
			{
				_buttons[CELL_ID_SNAPSHOT].m_Visible = visible;
				_buttons[CELL_ID_SNAPSHOT].Refresh();
				OnBtnCountChanged.AttemptInvoke();
			}

			public void SetAnimationInteractable(bool interactable)
			{
				SetButtonInteractable(CELL_ID_POSE, interactable);
			}

			public void SetSnapshotInteractable(bool interactable)
			{
				SetButtonInteractable(CELL_ID_SNAPSHOT, interactable);
			}

			/// <summary>
			/// Unknown IDs are ignored. Refresh runs only when the flag actually changes.
			/// </summary>
			private void SetButtonInteractable(string id, bool interactable)
			{
				if (_buttons.TryGetValue(id, out var data) && data.m_Interactable != interactable)
				{
					data.m_Interactable = interactable;
					data.Refresh();
				}
			}

			/// <summary>
			/// Locks are counted by reference through one ObjectLock per cell ID, so several
			/// callers can each add and remove their own lockReference. Unknown IDs are ignored,
			/// and an unlock request for a cell with no lock entry returns at once.
			/// </summary>
			public void SetButtonLocked(string id, bool locked, string lockReference)
			{
				if (!_buttons.TryGetValue(id, out var buttonData))
				{
					return;
				}
				
				_buttonsLock ??= new Dictionary<string, ObjectLock>();

				if (!_buttonsLock.ContainsKey(id))
				{
					if (!locked)
					{
						return;
					}

					// The first callback marks the cell locked. The second unlocks it and drops
					// the dictionary entry, so a later lock builds a new ObjectLock.
					_buttonsLock.Add(id, new ObjectLock(() =>
					{
						buttonData.m_Locked = true;
						buttonData.Refresh();
					}, () =>
					{
						buttonData.m_Locked = false;
						buttonData.Refresh();

						_buttonsLock.Remove(id);
					}));
				}
				
				if (locked)
				{
					_buttonsLock[id].AddObject(lockReference);
				}
				else
				{
					_buttonsLock[id].RemoveObject(lockReference);
				}
			}
			
			/// <summary>
			/// Returns false and logs if the ID is taken, leaving the existing button in place.
			/// Only a successful add raises the count change.
			/// </summary>
			public bool AddButton(LiveDrawerCellData_SquaredButton btn)
			{
				if (_buttons.TryAdd(btn.m_CellID, btn))
				{
					OnBtnCountChanged.AttemptInvoke();
					return true;
				}

				LogService.LogError(ZString.Format("Could not create a sidebar button as this ID '{0}' is already is use by another button.", btn.m_CellID));
				return false;
			}

			public bool GetButton(string id, out LiveDrawerCellData_SquaredButton btn) => _buttons.TryGetValue(id, out btn);
		
			public void RemoveButton(string id)
			{
				if (_buttons.Remove(id))
				{
					OnBtnCountChanged.AttemptInvoke();
				}
			}

			public void RemoveButtons(IEnumerable<string> ids)
			{
				// Raises one count change for the whole batch, and only when RemoveAll reports
				// that something was removed.
				if (_buttons.RemoveAll(ids))
				{
					OnBtnCountChanged.AttemptInvoke();
				}
			}
		}

		private StateData m_Data;

		private LiveDrawerView_SquaredButton m_View;

		public LiveDrawerState_Front()
		{
			// Id is the type name. It is also the key for the spinner pushed and popped around the
			// area save.
			Id = GetType().Name;
		}

		/// <summary>
		/// Data of any other type is ignored. Matching StateData must be attached before OnEnter,
		/// which uses m_Data without a null check.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj is StateData data)
			{
				m_Data = data;
			}
		}

		protected override void OnEnter()
		{
			m_View = m_Data.ChangeContentViewEvent(typeof(LiveDrawerView_SquaredButton)) as LiveDrawerView_SquaredButton;
			// The top offset depends on whether the top bar panel is active at enter time.
			m_View.SetTopOffset(UIManager.IsActive<Panel_TopBar>());

			// The hooks are set before Reset, so any count change raised during the reset reaches
			// this view.
			m_Data.OnPressedEvent = OnPressedHandle;
			m_Data.OnBtnCountChanged = OnCellCountChanged;

			Reset();
		}

		protected override void OnReset()
		{
			base.OnReset();
			
			if (m_Data.GetButton(StateData.CELL_ID_EDIT_APARTMENT, out var editBtn))
			{
				// Edit is shown only in an Owned area that has a current placement container.
				editBtn.m_Visible = Services.Main.AreaState == Main.eAreaState.Owned && Services.Apartment.GetCurrentPlacementContainer() != null;
			}

			if (m_Data.GetButton(StateData.CELL_ID_INSPECT_APARTMENT, out var inspectBtn))
			{
				// Inspect is shown outside Public areas, and only when the shop's furniture list
				// has at least one item.
				inspectBtn.m_Visible = Services.Main.AreaState != Main.eAreaState.Public && Services.Shop.ApartmentFurnitureList != null && Services.Shop.ApartmentFurnitureList.Count > 0;
			}

			// Removing before adding keeps repeated resets from subscribing the same handler
			// twice. The mood event below does the same.
			Services.Shop.m_OnApartmentFurnitureListRefreshedEvent -= UpdateInspectApartment;
			Services.Shop.m_OnApartmentFurnitureListRefreshedEvent += UpdateInspectApartment;

			if (Ref.UIInteractionHUD.Exists)
			{
				Services.UIInteractionHUD.UpdateLiveDrawerFront();
			}

			if (Services.LifeClient.LiveAvatar != null && Services.LifeClient.LiveAvatar.Avakin != null)
			{
				UpdateMood(Services.LifeClient.LiveAvatar.Avakin.Mood);
                
				Services.LifeClient.LiveAvatar.Avakin.OnMoodChanged -= UpdateMood;
				Services.LifeClient.LiveAvatar.Avakin.OnMoodChanged += UpdateMood;
			}
			
			// Setting m_Visible directly raises no count change, so the view is filled again here
			// to match the new visibility.
			OnCellCountChanged();
		}

		protected override void OnExit()
		{
			m_Data.OnPressedEvent = null;
			m_Data.OnBtnCountChanged = null;

			// Exit unhooks the service events subscribed in OnReset. Suspend shares this path, and
			// resume runs OnEnter again.
			Services.LifeClient.LiveAvatar.Avakin.OnMoodChanged -= UpdateMood;
			Services.Shop.m_OnApartmentFurnitureListRefreshedEvent -= UpdateInspectApartment;
		}

		protected override void OnResume()
		{
			OnEnter();
		}

		protected override void OnSuspend()
		{
			OnExit();
		}

		private void OnCellCountChanged()
		{
			// When Populate reports true, the content view is requested again for the same view
			// type.
			if (m_View.Populate(m_Data.List))
			{
				m_Data.ChangeContentViewEvent(typeof(LiveDrawerView_SquaredButton));
			}
		}

		private void UpdateMood(eMood mood)
		{
			// None keeps the current icon. Otherwise the sprite ID is the lower-cased enum name,
			// so a value named Happy becomes "happy".
			if (mood != eMood.None && m_Data.GetButton(StateData.CELL_ID_MOOD, out var moodBtn))
			{
				moodBtn.m_SpriteID = mood.ToString().ToLower();
				moodBtn.Refresh();
			}
		}
		
		/// <summary>
		/// Called when the shop's furniture list refreshes. Populated cells are refreshed before
		/// the view is filled again, so existing cells pick up the new Inspect visibility.
		/// </summary>
		private void UpdateInspectApartment(List<ShopItem> items)
		{
			if (m_Data.GetButton(StateData.CELL_ID_INSPECT_APARTMENT, out var inspectBtn))
			{
				inspectBtn.m_Visible = items != null && items.Count > 0;
			}
			
			if (m_View != null)
			{
				m_View.RefreshAllPopulatedCells();
				OnCellCountChanged();
			}
		}

		/// <summary>
		/// Maps a cell ID to its action. Help and Stats run whatever callback was given to the
		/// matching Enable method, and unknown IDs are logged as errors.
		/// </summary>
		private void OnPressedHandle(string cellID)
		{
			switch (cellID)
			{
				case StateData.CELL_ID_EXIT:
					ExitScene();
					break;
				case StateData.CELL_ID_SNAPSHOT:
					EnterPhotoMode();
					break;
				case StateData.CELL_ID_SPACE_INFO:
					OpenSpaceInfo();
					break;
				case StateData.CELL_ID_EDIT_APARTMENT:
					OpenEditApartment();
					break;
				case StateData.CELL_ID_POSE:
					OpenPoseDrawer();
					break;
				case StateData.CELL_ID_MOOD:
					OpenMoodDrawer();
					break;
				case StateData.CELL_ID_INSPECT_APARTMENT:
					OpenInspectFurniture();
					break;
				case StateData.CELL_ID_INTERACTION:
					OpenInteractionInbox();
					break;
				case StateData.CELL_ID_GIFT:
					OpenGiftInbox();
					break;
				case StateData.CELL_ID_HELP:
					m_Data.OnHelpPressedEvent.AttemptInvoke();
					break;
				case StateData.CELL_ID_STATS:
					m_Data.OnStatsPressedEvent.AttemptInvoke();
					break;
				case StateData.CELL_ID_SHARE:
					ShareApartmentInvite();
					break;
				default:
					LogService.LogError(ZString.Format("Unknown Cell ID: {0}", cellID));
					break;
			}
		}

		private void OpenMoodDrawer()
		{
			// Each drawer page pushed here gets a close callback that pops the controller back to
			// this page.
			m_Data.m_Controller.Push(LiveDrawerController.ePage.Mood, LiveDrawerController.eExpandState.Expanded, () => m_Data.m_Controller.Pop(), true);
		}

		private void OpenPoseDrawer()
		{
			// A configuration flag picks between the dance item picker page and the animation
			// page. Either way, the page's toggle flag and callbacks are cleared before the push.
			Services.Configuration.GetValue<DanceItemPicker>("DanceItemPicker", out var danceItemPicker);
			if (danceItemPicker.enabled)
			{
				m_Data.m_Controller.DanceItemPickerData.m_TogglePlayAndPause = false;
				m_Data.m_Controller.DanceItemPickerData.m_OnNewAnimPlayedEvent = null;
				m_Data.m_Controller.DanceItemPickerData.m_OnTogglePlayPauseEvent = null;

				m_Data.m_Controller.Push(LiveDrawerController.ePage.DanceItemPicker, LiveDrawerController.eExpandState.Expanded, () => m_Data.m_Controller.Pop(), true);
			}
			else
			{
				m_Data.m_Controller.AnimationData.m_ShowShop = true;
				m_Data.m_Controller.AnimationData.m_TogglePlayAndPause = false;
				m_Data.m_Controller.AnimationData.m_OnNewAnimPlayedEvent = null;
				m_Data.m_Controller.AnimationData.m_OnTogglePlayPauseEvent = null;

				m_Data.m_Controller.Push(LiveDrawerController.ePage.Animation, LiveDrawerController.eExpandState.Expanded, () => m_Data.m_Controller.Pop(), true);
			}
		}

		private void OpenInspectFurniture()
		{
			// Nothing happens when the furniture list is null or empty.
			var list = Services.Shop.ApartmentFurnitureList;
			if (list != null && list.Count > 0)
			{
				Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.InspectApartment);

				var data = ShopMultiItemViewItemPickerGenerator.GenerateShopData(list, "Inspect_Scene_Title", true);
				UIManager.TopBarManager.ToggleVisiblity("IP", false);

				// The first override item, if there is one, is marked selected before the item
				// picker state is pushed with the generated data.
				if (data.InitialData.OverrideItems is { Count: > 0 })
				{
					ItemPickerExternalHandler.SetSelected(new List<string>{ data.InitialData.OverrideItems[0].ID });
				}

				Services.GameStateManager.Push<State_ItemPicker>(data);
			}
		}

		private void OpenGiftInbox()
		{
			// Shows the inbox, opens the gifting progression, and sends a metric event tagged
			// "FromSideBar".
			Services.InteractionManager.ShowInbox();
			Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Gifting_Choose);
			new InteractionsShowInbox("FromSideBar").Send();
		}

		private void OpenInteractionInbox()
		{
			m_Data.m_Controller.Push(LiveDrawerController.ePage.Interaction, LiveDrawerController.eExpandState.Expanded, () => m_Data.m_Controller.Pop(), true);
		}

		private static void OpenSpaceInfo()
		{
			Services.GameStateManager.Push<State_SpaceInfo>();
		}

		private void OpenEditApartment()
		{
			// Edit mode is entered only while blending is off. The HUD, context interactions and
			// indicator are hidden first, and the other case only logs an error.
			if (!LifeClient.BlendEnabled)
			{
				Services.UILiveHUD.Display(false);
				Services.ContextInteractionManager.ForceMinimise();
				Services.UILiveHUD.DisplayNullIndicator(false);
				Services.Main.TransitionToEditMode();
			}
			else
			{
				LogService.LogError("NO! JUST NO!");
			}
		}

		private void EnterPhotoMode()
		{
			// Photo mode is not opened from the dressing room. Otherwise the beat station UI is
			// hidden when that manager exists.
			if (!PlayerLocationHandler.IsInDressingRoom())
			{
				Services.ContextInteractionManager.ForceMinimise();
				Services.GameStateManager.Push<State_PhotoMode>();

				if (Ref.AvaBeatsManager.Exists)
				{
					AvaBeatsManager.HideAvaBeatsStationsUI();
				}
			}
		}
		
		/// <summary>
		/// A Public apartment gets a share link straight away. Otherwise a No/Yes popup offers to
		/// make it public: Yes sets the access level, shows a spinner and saves the header. A
		/// successful save calls this method again, which then takes the Public branch.
		/// </summary>
		private void ShareApartmentInvite()
		{
			if (Services.Apartment == null)
			{
				return;
			}

			if (Services.Apartment.HeaderData.accessLevel == WebServices.eAreaAccessLevel.Public)
			{
				AreaHandler.GenerateBranchLink();
			}
			else
			{
				var text = Localisation.GetText("Share_MakeApartmentPublic");
				var popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, null, text, () =>
				{
					var headerData = Services.Apartment.HeaderData;
					headerData.accessLevel = WebServices.eAreaAccessLevel.Public;
					
					Services.UIManager.PushSpinner(Id, LocalisationKeys.PleaseWait.Localise());

					WebServices.AreaSave(headerData).OnFinished = request => OnAreaSaveFinished(request, headerData);
				}, null, true);

				popup.VisualStyle = PopupData.Style.eTheme.White;
				popup.TopData = null;
				popup.AutoDismiss = true;
				popup.SetSizeToExtraSmall();
				popup.PreferedHeight = 450f;
				PopupController.Show(popup);
			}
		}
		
		/// <summary>
		/// The spinner is popped on both outcomes. On success, the saved header is copied into the
		/// current area and the owned apartments before sharing is retried.
		/// </summary>
		private void OnAreaSaveFinished(IWebRequest request, HeaderData headerData)
		{
			Services.UIManager.PopSpinner(Id);

			if (request.ResponseStatus == eResponseStatus.Complete)
			{
				Services.LifeClient.m_CurrentArea.header = headerData;
				OwnedApartments.UpdateOwnedApartmentHeaderData(headerData);

				ShareApartmentInvite();
			}
			else
			{
				LogService.LogError($"Error in {typeof(LiveDrawerState_Front)}, data saved came back as {request.ResponseStatus}!");

				var error = "GenericError";
				var suspendLayoutRebuild = true;
				// The default message is GenericError. When the first value of the
				// x-norravik-error response header is "area name is not valid", the validation
				// message is used instead and the popup stays at the small size rather than extra
				// small.
				if (request.ResponseHeaders != null && request.ResponseHeaders.TryGetValue("x-norravik-error", out var values))
				{
					if (values is { Count: > 0 } && values[0] == "area name is not valid")
					{
						error = "SpaceInfo_TextFailedValidation";
						suspendLayoutRebuild = false;
					}
				}

				var popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, null, Localisation.GetText(error), null, null, true);
				popup.SetSizeToSmall();
				popup.VisualStyle = PopupData.Style.eTheme.White;
				popup.TopData = null;
				popup.AutoDismiss = true;
				
				if(suspendLayoutRebuild)
				{
					popup.SetSizeToExtraSmall();
				}
				
				PopupController.Show(popup);
			}
		}

		private static void ExitScene()
		{
			// The avatar is stopped first. If it is diving or the top bar is locked, no exit popup
			// is shown.
			if (Services.LifeClient.LiveAvatar != null)
			{
				Services.LifeClient.StopAvatar();
				if (Services.LifeClient.LiveAvatar.IsDiving || UIManager.TopBarManager.IsLocked())
				{
					return;
				}
			}

			// The exit message depends on whether rewarded audio is playing locally.
			var message = AudioMobManager.IsPlayingLocalRewarded ? LocalisationKeys.MapExitMessageReward : LocalisationKeys.InteractionExit;
			var popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, LocalisationKeys.Exit.Localise(), message.Localise(), () =>
				CoroutineService.StartCoroutine(DidConfirmSceneExit()), null, true);

			popup.VisualStyle = PopupData.Style.eTheme.AuraForge;
			popup.AutoDismiss = true;
			popup.PreferedWidth = 700f;
			popup.PreferedHeight = 350f;
			PopupController.Show(popup);
		}

		/// <summary>
		/// Waits for the scene interstitial to finish, marks the exit as on demand with the
		/// scene_exit intention and sidebar context, then starts the exit to the frontend without
		/// awaiting it.
		/// </summary>
		private static IEnumerator DidConfirmSceneExit()
		{
			yield return Services.AppLovinInterstitial.ShowSceneInterstitial(false);
			
			Services.Main.OnDemandExitApartment = true;
			LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.scene_exit);
			
			TravelIntentUtils.CurrentContext = TravelIntentUtils.Context.sidebar_exitscene;
			
			Services.Main.ExitScene(Services.Main.EnterFrontend).Forget();
		}
	}
}
