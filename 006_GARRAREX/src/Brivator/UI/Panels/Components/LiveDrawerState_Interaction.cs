/*
 * Runs the live drawer's two-user interaction panel as a state. It mirrors the interaction HUD's
 * current context into the view, builds owned-first animation categories, validates and sends a
 * chosen interaction, and handles the accept, decline, ignore and friend-request buttons. OnEnter
 * gets the view through the attached state data, wires the view callbacks and subscribes to friend
 * and user-data events; OnExit undoes the subscriptions, and suspend and resume reuse exit and
 * enter. Most handlers read the other user's id and names from the HUD service rather than from
 * fields, so the HUD must hold that user before the state is entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
	public class LiveDrawerState_Interaction : State
	{
		/// <summary>
		/// Empty subclass; AttachData accepts only this type, so the controller's state data must
		/// be of it to reach this state.
		/// </summary>
		public class StateData : LiveDrawerController.StateData
		{
		}

		private const string LKEY_DESCRIPTION_NO_ITEMS = "Interact_Description_NoItems";

		private const string LKEY_BUTTON_YES = "Yes";

		private const string LKEY_BUTTON_NO = "No";

		private const string LKEY_BUTTON_ADD_FRIEND = "InteractionAddFriend";

		private const string LKEY_BUTTON_APPROVE_FRIEND = "InteractionApproveFriend";

		private const string LKEY_BUTTON_IGNORE = "InteractionIgnore";

		private const string LKEY_BUTTON_IGNORE_SESSION = "Interact_Ignore_ThisSession";

		private const string LKEY_BUTTON_IGNORE_ALWAYS = "Interact_Ignore_Always";

		private const string CELL_ID_TITLE = "Title";

		private const string CELL_ID_ARROW = "Arrow";

		private const string CELL_ID_CANCEL = "Cancel";

		private const string CELL_ID_ADD_FRIEND = "AddFriend";

		/// <summary>
		/// Chooses which half of the paired animation ValidateItemRules requests: true asks for the
		/// "_initiate" variant, false for "_receive". It starts true and only OnTogglePressed flips
		/// it.
		/// </summary>
		private bool m_Sender = true;

		/// <summary>
		/// Set by AttachData and read in OnEnter, so data must be attached before the state is
		/// entered.
		/// </summary>
		private StateData m_Data;

		private LiveDrawerView_Interaction m_View;

		/// <summary>
		/// The tooltip spawned by OnAddFriendPressed when requests are refused; null when none is
		/// shown. The delegate passed at spawn clears it, and SetupFriendState closes it once the
		/// other user accepts requests from everyone.
		/// </summary>
		private Panel_TextTooltip m_DisplayedToolTip;

		/// <summary>
		/// Rows of the scroll list, indexed directly by CellHandling. It stays null until the first
		/// INTERACTION_SELECT visit and is reused on later visits, so categories are fetched from
		/// the shop once per instance. Expanded dropdowns insert their item cells into this same
		/// list.
		/// </summary>
		private List<BaseCellData> m_CellData;

		/// <summary>
		/// Any other object type is ignored and leaves the previous data in place.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj is StateData stateData)
			{
				m_Data = stateData;
			}
		}

		protected override void OnEnter()
		{
			// The view comes from the state data's content-swap event and is initialised before
			// any callback is wired.
			m_View = m_Data.ChangeContentViewEvent(typeof(LiveDrawerView_Interaction)) as LiveDrawerView_Interaction;
			m_View.Initialise();
			m_View.SetTopOffset(GARRAREX.Services.UIManager.IsActive<GARRAREX.UI.Panels.Panel_TopBar>());
			m_View.CellHandling = new Action<LiveDrawerBaseCell, int>(CellHandling);
			m_View.OnBackPressed = new Action(OnBackPressed);
			m_View.OnInfoClosePressed = new Action(OnInfoClosePressed);
			m_View.OnAcceptPressed = new Action(OnAcceptPressed);
			m_View.OnDeclinePressed = new Action(OnDeclinePressed);
			m_View.OnAddFriendPressed = new Action(OnAddFriendPressed);
			m_View.OnIgnorePressed = new Action(OnIgnorePressed);
			m_View.OnIgnoreSessionPressed = new Action(OnIgnoreSessionPressed);
			m_View.OnIgnoreAlwaysPressed = new Action(OnIgnoreAlwaysPressed);
			m_View.OnTogglePressed = new Action(OnTogglePressed);
			// Draws the panel for whatever context the HUD is already in, so entering
			// mid-interaction shows the matching view.
			ChangeState(GARRAREX.Services.UIInteractionHUD.CurrentContext);
			// Back-handler registration doubles as the guard for the event subscriptions, so
			// entering while the view is still registered does not subscribe the friend and
			// user-data handlers twice. OnExit deregisters, which lets the OnEnter call from
			// OnResume subscribe again.
			if (!GARRAREX.Services.ApplicationBackHandler.AlreadyRegistered(m_View.gameObject))
			{
				GARRAREX.Services.ApplicationBackHandler.RegisterBackDelegate(m_View.gameObject, OnBackPressed, true);
				FriendsManager.OnFriendStateChange += OnFriendStateChange;
				LifeClient lifeClient = GARRAREX.Services.LifeClient;
				// Delegate.Combine appends to the existing callback chain instead of replacing
				// other listeners; OnExit takes it off with Delegate.Remove.
				lifeClient.UserDataChangeCallback = (Action<LifeUserData>)Delegate.Combine(lifeClient.UserDataChangeCallback, new Action<LifeUserData>(OnLifeUserDataChange));
			}
		}

		private void ChangeState(UIInteractionHUD.eContextView state)
		{
			// Both panels are hidden first so each case starts from a blank view and only the
			// panel it shows is visible.
			m_View.ToggleInfo(isActive: false);
			m_View.ToggleAccept(isActive: false);
			switch (state)
			{
			case UIInteractionHUD.eContextView.INTERACTION_SELECT:
			{
				// Cell data is built only on the first visit. The reload is handed to a Task
				// created with a count of 3, one per CreateDropDown coroutine below, each of which
				// calls Increment once when it finishes, even if it found no items.
				if (m_CellData == null)
				{
					Task task = new Task(3, delegate
					{
						m_View.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
					});
					// The list is assigned before the coroutines start because each adds its
					// dropdown cell when its shop query returns; categories therefore appear in
					// the order their queries complete, not the order started here.
					m_CellData = new List<BaseCellData>(20);
					m_View.StartCoroutine(CreateDropDown(Localisation.GetText("ItemPicker_Tag_TYPE_interaction"), "interaction", task.Increment));
					m_View.StartCoroutine(CreateDropDown(Localisation.GetText("ItemPicker_Tag_TYPE_dance"), "interdance", task.Increment));
					m_View.StartCoroutine(CreateDropDown(Localisation.GetText("ItemPicker_Tag_TYPE_pose"), "interpose", task.Increment));
				}
				else
				{
					m_View.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
				}
				Localisation.RemoveReplacement("<USERNAME>");
				// The other user's processed name is preferred, falling back to the raw name when
				// it is null; the same fallback is used wherever a name is shown.
				m_View.SetTitle(ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Interact_Description_CategorySelect"), new KeyValuePair<string, string>("<USERNAME>", GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName)));
				ShowTutorial(NUXManager.eActiveProgression.Interaction_Select);
				break;
			}
			case UIInteractionHUD.eContextView.PATHING:
			{
				Localisation.RemoveReplacement("<USERNAME>");
				ProcessedText infoText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Interact_Description_Pathing"), new KeyValuePair<string, string>("<USERNAME>", GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
				string buttonText = GARRAREX.LocalisationKeys.Cancel.Localise();
				m_View.ShowInfo(infoText, buttonText);
				break;
			}
			case UIInteractionHUD.eContextView.WAITING_SENDER:
			case UIInteractionHUD.eContextView.WAITING_RECEIVER:
			{
				Localisation.RemoveReplacement("<USERNAME>");
				ProcessedText infoText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Interact_Description_Waiting"), new KeyValuePair<string, string>("<USERNAME>", GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
				string buttonText = GARRAREX.LocalisationKeys.Cancel.Localise();
				m_View.ShowInfo(infoText, buttonText);
				break;
			}
			case UIInteractionHUD.eContextView.PERFORMING_SENDER:
			case UIInteractionHUD.eContextView.PERFORMING_RECEIVER:
			{
				Localisation.RemoveReplacement("<INTERACTION>");
				Localisation.RemoveReplacement("<USERNAME>");
				string description = Localisation.GetText("Interact_Description_Performing");
				Dictionary<string, string> replacements = new Dictionary<string, string>
				{
					{
						"<INTERACTION>",
						GARRAREX.Services.UIInteractionHUD.ChosenInteraction.Name
					},
					{
						"<USERNAME>",
						GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName
					}
				};
				ProcessedText infoText = ProcessedTextFactory.GetProcessedTextWithReplacements(description, replacements);
				string buttonText = Localisation.GetText("Stop");
				m_View.ShowInfo(infoText, buttonText);
				break;
			}
			case UIInteractionHUD.eContextView.RESPONDING:
			case UIInteractionHUD.eContextView.ACCEPTORDECLINE:
			{
				// Friend button state is refreshed and the ignore confirmation hidden every time
				// the accept panel is shown for either context.
				SetupFriendState(GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId);
				m_View.ToggleIgnore(isActive: false, string.Empty);
				ProcessedText infoText = default(ProcessedText);
				string positiveText = string.Empty;
				string negativeText = string.Empty;
				switch (state)
				{
				// The inner switch only picks tutorial and texts: RESPONDING gets Yes/No,
				// ACCEPTORDECLINE gets Accept/Decline with the chosen interaction named. Both then
				// share the ShowAccept call, and OnAcceptPressed and OnDeclinePressed branch on
				// the same two contexts.
				case UIInteractionHUD.eContextView.RESPONDING:
				{
					ShowTutorial(NUXManager.eActiveProgression.Interaction_Sent);
					Localisation.RemoveReplacement("<USERNAME>");
					infoText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText("Interact_Description_Respond"), new KeyValuePair<string, string>("<USERNAME>", GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
					positiveText = GARRAREX.LocalisationKeys.Yes.Localise();
					negativeText = GARRAREX.LocalisationKeys.No.Localise();
					break;
				}
				case UIInteractionHUD.eContextView.ACCEPTORDECLINE:
				{
					ShowTutorial(NUXManager.eActiveProgression.Interaction_Receive);
					string description = Localisation.GetText("Interact_Description_AcceptDecline");
					Dictionary<string, string> replacements = new Dictionary<string, string>
					{
						{
							"<INTERACTION>",
							GARRAREX.Services.UIInteractionHUD.ChosenInteraction.Name
						},
						{
							"<USERNAME>",
							GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName
						}
					};
					infoText = ProcessedTextFactory.GetProcessedTextWithReplacements(description, replacements);
					positiveText = GARRAREX.LocalisationKeys.Accept.Localise();
					negativeText = GARRAREX.LocalisationKeys.Decline.Localise();
					break;
				}
				}
				m_View.ShowAccept(infoText, positiveText, negativeText);
				break;
			}
			case UIInteractionHUD.eContextView.BUSYUSER:
				// BUSYUSER reuses the info panel with the busy message; its close button only
				// hides the panel, since this context falls to the default case of
				// OnInfoClosePressed.
				ShowBusy(GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName);
				break;
			}
		}

		private IEnumerator CreateDropDown(string id, string animName, Action callback)
		{
			// Waits on the shop query before building cells. A null or empty result adds no
			// category, but callback still runs so the counting Task in ChangeState still gets its
			// increment.
			Future<List<ShopItem>> itemsFuture = GARRAREX.Services.Shop.GetItemListAsync(ascending: true, exclusiveOwned: true, null, "animation", animName, null, null, null, null, null, null);
			yield return itemsFuture;
			List<ShopItem> items = itemsFuture.Get();
			if (items != null && items.Count > 0)
			{
				// Owned items sort before unowned, then by name. Example: x owned and y not gives
				// false.CompareTo(true) = -1, so x comes first; two owned items fall through to
				// x.Name.CompareTo(y.Name).
				items.Sort(delegate(ShopItem x, ShopItem y)
				{
					bool xOwned = GARRAREX.Services.User.IsItemOwned(x, placedOnly: false);
					bool yOwned = GARRAREX.Services.User.IsItemOwned(y, placedOnly: false);
					return (xOwned != yOwned) ? yOwned.CompareTo(xOwned) : x.Name.CompareTo(y.Name);
				});
				// Each item becomes a 208x208 cell keyed by its shop ID; these IDs are what
				// OnDropDownPressed matches when inserting and removing, and what
				// OnPurchaseComplete looks up.
				List<TypedCellData<ShopItem>> animationCells = new List<TypedCellData<ShopItem>>(items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					TypedCellData<ShopItem> typedCellData = new TypedCellData<ShopItem>(items[i].ID, new Vector2(208f, 208f), 1, "Animation");
					typedCellData.SetData(items[i]);
					typedCellData.OnPressed = (Action<ShopItem>)Delegate.Combine(typedCellData.OnPressed, new Action<ShopItem>(OnCellPressed));
					animationCells.Add(typedCellData);
				}
				// The item cells are held inside the dropdown data rather than added to
				// m_CellData; they only join the list when the category is expanded.
				DropDownData<List<TypedCellData<ShopItem>>> dropDownData = new DropDownData<List<TypedCellData<ShopItem>>>
				{
					Id = id,
					Data = animationCells
				};
				// The header cell uses the category's localised title as its Id, which
				// OnDropDownPressed uses to locate it in the list.
				TypedCellData<DropDownData<List<TypedCellData<ShopItem>>>> dropDownCell = new TypedCellData<DropDownData<List<TypedCellData<ShopItem>>>>(id, new Vector2(208f, 64f), 2, "DropDown");
				dropDownCell.SetData(dropDownData);
				dropDownCell.OnPressed = (Action<DropDownData<List<TypedCellData<ShopItem>>>>)Delegate.Combine(dropDownCell.OnPressed, new Action<DropDownData<List<TypedCellData<ShopItem>>>>(OnDropDownPressed));
				m_CellData.Add(dropDownCell);
			}
			callback.AttemptInvoke();
		}

		/// <summary>
		/// Unsubscribes even if OnEnter skipped subscribing; removing an absent handler from a
		/// delegate chain changes nothing. The UnityEngine.Object bool cast skips deregistration
		/// when the view object has been destroyed.
		/// </summary>
		protected override void OnExit()
		{
			FriendsManager.OnFriendStateChange -= OnFriendStateChange;
			LifeClient lifeClient = GARRAREX.Services.LifeClient;
			lifeClient.UserDataChangeCallback = (Action<LifeUserData>)Delegate.Remove(lifeClient.UserDataChangeCallback, new Action<LifeUserData>(OnLifeUserDataChange));
			if ((bool)m_View.gameObject)
			{
				GARRAREX.Services.ApplicationBackHandler.DeregisterBackDelegate(m_View.gameObject);
			}
		}

		/// <summary>
		/// Resume and suspend reuse enter and exit, so a resumed state rewires its view and
		/// resubscribes, while m_CellData and m_Sender carry over.
		/// </summary>
		protected override void OnResume()
		{
			OnEnter();
		}

		protected override void OnSuspend()
		{
			OnExit();
		}

		/// <summary>
		/// Called by the view for each visible row; the cell object is renamed to its data Id and
		/// styled with the row's selected flag, which marks expanded dropdown headers.
		/// </summary>
		private void CellHandling(LiveDrawerBaseCell cell, int index)
		{
			cell.name = m_CellData[index].Id;
			cell.Initialise(m_CellData[index]);
			cell.ToggleSelected(m_CellData[index].Selected);
		}

		/// <summary>
		/// Unowned items open the shop instead of being sent; owned items go through validation,
		/// run as a coroutine on the view.
		/// </summary>
		private void OnCellPressed(ShopItem item)
		{
			if (!item.IsOwned)
			{
				OpenBuyMenu(item);
			}
			else
			{
				m_View.StartCoroutine(ValidateItemRules(item));
			}
		}

		/// <summary>
		/// Each failed check shows an error in the info panel and ends the coroutine, so nothing is
		/// sent. Order: other user busy or unable to interact, incompatible feature version, the
		/// optional send rule, then the item's own rule against the local avatar and then the other
		/// avatar.
		/// </summary>
		private IEnumerator ValidateItemRules(IAnimationItem item)
		{
			string otherUserId = GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId;
			ActionController otherController = GARRAREX.Services.UIInteractionHUD.OtherUserController;
			string otherName = GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName;
			if (!GARRAREX.Services.InteractionManager.AllowedToInteract(otherUserId) || !otherController.CanInteract)
			{
				ShowBusy(otherName);
				yield break;
			}
			string featureName = "avakin-interactions";
			int otherVersion = GARRAREX.Services.LifeClient.GetUserFeatureVersion(otherUserId, featureName);
			if (!FeatureVersions.IsVersionCompatible(featureName, otherVersion))
			{
				ShowErrorMessage(otherName, "Interact_UserOldVersion");
				yield break;
			}
			// The send rule is evaluated only if it exists; its context carries friendship,
			// whether the other user's Bot value is non-zero, and the item as rule-ready JSON. Any
			// failure shows the friends-only message.
			if (AvakinRuleValidator.DoesRuleExist("interact_can_send"))
			{
				LifeUserData userData = GARRAREX.Services.LifeClient.GetUserData(otherUserId);
				Dictionary<string, object> context = new Dictionary<string, object>
				{
					{
						"isFriend",
						FriendsManager.IsFriend(otherUserId)
					},
					{
						"isBot",
						userData != null && userData.Bot != 0
					},
					{
						"item",
						AvakinRuleValidator.ItemToRuleReadyJson(item)
					}
				};
				if (!AvakinRuleValidator.EvaluateContext("interact_can_send", context).success)
				{
					ShowErrorMessage(otherName, "Interact_FriendsOnly");
					yield break;
				}
			}
			string itemRuleId = item.GetRuleSetID(ActionRuleSet.Types.eAction.AvatarInteraction);
			// Items with no rule set for avatar interaction, or whose rule id is not defined, skip
			// both outfit checks.
			if (!string.IsNullOrEmpty(itemRuleId) && AvakinRuleValidator.DoesRuleExist(itemRuleId))
			{
				Future<AvakinRuleValidator.EvaluationResponse> ruleFuture = AvakinRuleValidator.EvaluateConfig(itemRuleId, GARRAREX.Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig);
				yield return ruleFuture;
				if (!ruleFuture.Get().success)
				{
					ShowErrorMessage(otherName, "Interaction_SelfUnderdressed");
					yield break;
				}
				ruleFuture = AvakinRuleValidator.EvaluateConfig(itemRuleId, otherController.AvakinController.m_AvakinConfig);
				yield return ruleFuture;
				if (!ruleFuture.Get().success)
				{
					ShowErrorMessage(otherName, "Interaction_OtherUnderdressed");
					yield break;
				}
			}
			// The drawer shows its waiting panel before the animation lookup; this calls
			// ChangeState directly and does not change the HUD's CurrentContext.
			ChangeState(UIInteractionHUD.eContextView.WAITING_SENDER);
			GARRAREX.Services.ContextInteractionManager.ForceMinimise();
			GARRAREX.Services.UIInteractionHUD.ChosenInteraction = item;
			// The suffix follows m_Sender, so the toggle decides whether the initiating or the
			// receiving half of the animation is sent.
			Future<AnimationItem> animFuture = GARRAREX.Services.Shop.GetAnimationItemAsync(item.ID, m_Sender ? "_initiate" : "_receive");
			yield return animFuture;
			AnimationItem animationItem = animFuture.Get();
			// Daily task progress is counted by the bundle's subcategory, matching the three
			// dropdown filters; any other subcategory counts nothing.
			switch (animationItem.ItemBundle.SubcategoryAsString)
			{
			case "interpose":
				TaskManager.UpdateDailyTasks("dual_pose", 1, animationItem.ItemBundle.ID);
				break;
			case "interaction":
				TaskManager.UpdateDailyTasks("dual_action", 1, animationItem.ItemBundle.ID);
				break;
			case "interdance":
				TaskManager.UpdateDailyTasks("dual_dance", 1, animationItem.ItemBundle.ID);
				break;
			}
			int docType = 2;
			Dictionary<string, object> docData = new Dictionary<string, object>
			{
				{
					"id",
					item.ID
				},
				{
					"anim",
					animationItem.BundleName
				}
			};
			// The document carries the item ID and the resolved bundle name; it goes to a
			// one-element recipient list together with the current friendship flag.
			InteractionDocument document = new InteractionDocument((InteractionDocument.Type)docType, docData);
			GARRAREX.Services.InteractionManager.Send(new List<string>
			{
				otherUserId
			}, document, FriendsManager.IsFriend(otherUserId));
		}

		/// <summary>
		/// Reports the unowned-item event, then pushes the quick shop with the item ID as
		/// completion context, which OnPurchaseComplete receives back as its context argument.
		/// </summary>
		private void OpenBuyMenu(ShopItem item)
		{
			new EditAvakinUnownedItem(item.ID).Send();
			State_QuickShop.AttachmentData attachmentData = new State_QuickShop.AttachmentData
			{
				Item = item,
				Parent = null,
				PurchaseContext = "SceneInteraction",
				m_OnPurchaseComplete = OnPurchaseComplete,
				m_CompleteContext = item.ID
			};
			GARRAREX.Services.GameStateManager.Push<State_QuickShop>(attachmentData);
		}

		/// <summary>
		/// Only a successful purchase updates a cell; ownership is re-read from the user service,
		/// and nothing happens if the view returns no cell for that ID.
		/// </summary>
		private void OnPurchaseComplete(PurchaseManager.ePurchaseState state, ShopItem item, string context)
		{
			if (state == PurchaseManager.ePurchaseState.Success)
			{
				LiveDrawerInteractionCell typedContentCell = m_View.GetTypedContentCell<LiveDrawerInteractionCell>(context);
				if ((bool)typedContentCell)
				{
					typedContentCell.RefreshOwnership(GARRAREX.Services.User.IsItemOwned(item, placedOnly: false));
				}
			}
		}

		/// <summary>
		/// Toggles a category open or closed; whether it is open is judged by whether its first
		/// item's Id is already in m_CellData.
		/// </summary>
		private void OnDropDownPressed(DropDownData<List<TypedCellData<ShopItem>>> data)
		{
			if (data == null)
			{
				return;
			}
			List<TypedCellData<ShopItem>> value = data.Data;
			if (value == null || value.Count <= 0)
			{
				return;
			}
			BaseCellData baseCellData = m_CellData.Find((BaseCellData c) => c.Id == data.Id);
			// Example: list [Dance, Pose] with Dance holding items a and b; pressing Dance inserts
			// after its header to give [Dance, a, b, Pose] and marks the header selected. Pressing
			// again removes every cell whose Id is a or b and clears the selection. If the header
			// is missing, FindIndex gives -1 and items go in at index 0.
			if (m_CellData.Find((BaseCellData c) => c.Id == data.Data[0].Id) == null)
			{
				baseCellData?.SetSelected(selected: true);
				int insertIndex = m_CellData.FindIndex((BaseCellData c) => c.Id == data.Id) + 1;
				m_CellData.InsertRange(insertIndex, data.Data);
			}
			else
			{
				baseCellData?.SetSelected(selected: false);
				for (int i = 0; i < data.Data.Count; i++)
				{
					m_CellData.RemoveAll((BaseCellData c) => c.Id == data.Data[i].Id);
				}
			}
			// Keeps the scroll position so the list does not jump when rows are inserted or
			// removed.
			m_View.ReloadContentKeepPos(GARRAREXAbstractScrollData.CastToInterface(m_CellData));
		}

		/// <summary>
		/// Shows the message in the info panel with a close button; the given name replaces the
		/// username token.
		/// </summary>
		private void ShowErrorMessage(string otherNickname, string errorKey)
		{
			Localisation.RemoveReplacement("<USERNAME>");
			ProcessedText errorText = ProcessedTextFactory.GetProcessedTextWithReplacements(Localisation.GetText(errorKey), new KeyValuePair<string, string>("<USERNAME>", otherNickname));
			m_View.ShowInfo(errorText, Localisation.GetText("Chat_Close"));
		}

		private void ShowBusy(string name)
		{
			ShowErrorMessage(name, "Interact_UserBusy");
		}

		/// <summary>
		/// When the tutorial is disabled the progression is force-finished instead of being left
		/// open.
		/// </summary>
		private static void ShowTutorial(NUXManager.eActiveProgression progression)
		{
			if (GARRAREX.Services.InteractionManager.InterAnimTutorialEnabled)
			{
				GARRAREX.Services.NUXManager.OpenNUX(progression);
			}
			else
			{
				GARRAREX.Services.NUXManager.ForceFinishActiveProgression(progression);
			}
		}

		/// <summary>
		/// Checks run in priority order: an existing friend hides the button, an inbound request
		/// shows it with the approve label, an outbound pending request shows it with the second
		/// flag false and no label, otherwise the other user's privacy setting decides.
		/// </summary>
		private void SetupFriendState(string userId)
		{
			if (FriendsManager.IsFriend(userId))
			{
				m_View.ToggleAddFriend(false, false, string.Empty);
				return;
			}
			if (FriendsManager.IsInboundFriendPending(userId))
			{
				m_View.ToggleAddFriend(true, true, Localisation.GetText("ApproveFriend"));
				return;
			}
			if (FriendsManager.IsOutboundFriendPending(userId))
			{
				m_View.ToggleAddFriend(true, false, string.Empty);
				return;
			}
			// The privacy setting is read from live user data when it is available, and otherwise
			// from the friends list entry. If neither exists, requestsFromEveryone stays false.
			LifeUserData userData = GARRAREX.Services.LifeClient.GetUserData(userId);
			bool requestsFromEveryone;
			if (userData != null)
			{
				requestsFromEveryone = userData.FriendRequestsFrom == PrivacySettings.eOptions.Everyone;
			}
			else
			{
				Friend person = FriendsManager.GetPerson(userId);
				requestsFromEveryone = person != null && person.UserEntry.FriendRequestFrom == PrivacySettings.eOptions.Everyone;
			}
			// Once requests are allowed, a still-open refusal tooltip no longer applies and is
			// closed.
			if (requestsFromEveryone && m_DisplayedToolTip != null)
			{
				m_DisplayedToolTip.OnClose();
			}
			m_View.ToggleAddFriend(true, requestsFromEveryone, Localisation.GetText("Add"));
		}

		/// <summary>
		/// Only changes not flagged as user actions and concerning the current other user refresh
		/// the button; for user actions the callbacks in OnAddFriendPressed update the view.
		/// </summary>
		private void OnFriendStateChange(Person friend, Friend.eState previousState, Friend.eState nextState, bool userAction)
		{
			if (!userAction && friend != null && !(friend.SouqaID != GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId))
			{
				SetupFriendState(GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId);
			}
		}

		/// <summary>
		/// Refreshes only when the update is for the current other user and its friend-request
		/// privacy bit changed; other field changes are ignored.
		/// </summary>
		private void OnLifeUserDataChange(LifeUserData lifeUserData)
		{
			string otherUserSouqaId = GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId;
			if (lifeUserData != null && !(lifeUserData.Controller.SouqaId != otherUserSouqaId))
			{
				if (lifeUserData.HasChanged(LifeUserData.eUserDataBitMask.FriendRequestFrom))
				{
					SetupFriendState(otherUserSouqaId);
				}
			}
		}

		/// <summary>
		/// Reads the HUD's context, which ChangeState does not set, so closing an error shown
		/// during item selection takes the INTERACTION_SELECT branch and closes the whole HUD. Both
		/// case groups drop the current action, revoke sent interactions and close; other contexts
		/// only hide the panel.
		/// </summary>
		private void OnInfoClosePressed()
		{
			switch (GARRAREX.Services.UIInteractionHUD.CurrentContext)
			{
			case UIInteractionHUD.eContextView.NULLUSER:
			case UIInteractionHUD.eContextView.INTERACTION_SELECT:
			case UIInteractionHUD.eContextView.PATHING:
			case UIInteractionHUD.eContextView.WAITING_SENDER:
			case UIInteractionHUD.eContextView.WAITING_RECEIVER:
				GARRAREX.Services.UIInteractionHUD.NopCurrentActionRef();
				GARRAREX.Services.UIInteractionHUD.RevokeSentInteractions();
				GARRAREX.Services.UIInteractionHUD.Close();
				break;
			case UIInteractionHUD.eContextView.PERFORMING_SENDER:
			case UIInteractionHUD.eContextView.PERFORMING_RECEIVER:
				GARRAREX.Services.UIInteractionHUD.NopCurrentActionRef();
				GARRAREX.Services.UIInteractionHUD.RevokeSentInteractions();
				GARRAREX.Services.UIInteractionHUD.Close();
				break;
			default:
				m_View.ToggleInfo(isActive: false);
				break;
			}
		}

		/// <summary>
		/// Only RESPONDING and ACCEPTORDECLINE act: RESPONDING moves the HUD to item selection,
		/// ACCEPTORDECLINE accepts the offer and then moves to waiting. Every other context does
		/// nothing.
		/// </summary>
		private void OnAcceptPressed()
		{
			switch (GARRAREX.Services.UIInteractionHUD.CurrentContext)
			{
			case UIInteractionHUD.eContextView.NULLUSER:
				break;
			case UIInteractionHUD.eContextView.INTERACTION_SELECT:
				break;
			case UIInteractionHUD.eContextView.PATHING:
				return;
			case UIInteractionHUD.eContextView.WAITING_SENDER:
			case UIInteractionHUD.eContextView.WAITING_RECEIVER:
				break;
			case UIInteractionHUD.eContextView.PERFORMING_SENDER:
			case UIInteractionHUD.eContextView.PERFORMING_RECEIVER:
				break;
			case UIInteractionHUD.eContextView.RESPONDING:
				GARRAREX.Services.UIInteractionHUD.SetView(UIInteractionHUD.eContextView.INTERACTION_SELECT);
				break;
			case UIInteractionHUD.eContextView.ACCEPTORDECLINE:
				GARRAREX.Services.UIInteractionHUD.AcceptInteractionOffer(LifeClient.eInteractionResponseReason.MANUALLY);
				GARRAREX.Services.UIInteractionHUD.SetView(UIInteractionHUD.eContextView.WAITING_SENDER);
				break;
			}
		}

		/// <summary>
		/// Declining an offer notifies the other side before closing; RESPONDING only closes; other
		/// contexts ignore the press.
		/// </summary>
		private void OnDeclinePressed()
		{
			if (GARRAREX.Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.ACCEPTORDECLINE)
			{
				GARRAREX.Services.UIInteractionHUD.DeclineInteractionOffer(LifeClient.eInteractionResponseReason.MANUALLY);
				GARRAREX.Services.UIInteractionHUD.Close();
			}
			else if (GARRAREX.Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.RESPONDING)
			{
				GARRAREX.Services.UIInteractionHUD.Close();
			}
		}

		/// <summary>
		/// Three outcomes: an inbound request from this user is approved; a user who accepts
		/// requests from nobody gets a tooltip on the add button; otherwise a request is sent. The
		/// button is hidden before either request goes out.
		/// </summary>
		private void OnAddFriendPressed()
		{
			string userId = GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId;
			LifeUserData userData = GARRAREX.Services.LifeClient.GetUserData(userId);
			Friend friend = FriendsManager.RequestReceived.Find((Friend target) => target.SouqaID == userId);
			if (friend != null)
			{
				m_View.ToggleAddFriend(false, false, string.Empty);
				FriendsManager.ApproveRequest(friend, delegate(FriendsManager.UIResponseState state)
				{
					if (state == FriendsManager.UIResponseState.Success)
					{
						GARRAREX.Services.UIManager.ShowFeedback(GARRAREX.LocalisationKeys.FeedbackAddedAsFriend.LocaliseWithReplacement("<USERNAME>", userData?.DisplayName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
					}
				});
			}
			else if (userData != null ? userData.FriendRequestsFrom == PrivacySettings.eOptions.Nobody : FriendsManager.GetPerson(userId)?.UserEntry.FriendRequestFrom == PrivacySettings.eOptions.Nobody)
			{
				// The privacy check above uses live user data when present, else the friends-list
				// entry; when neither exists the comparison is false and a request is sent
				// instead.
				m_DisplayedToolTip = Panel_TextTooltip.Spawn(m_View.AddButtonRectTransform, null, null, GARRAREX.LocalisationKeys.FriendRequestDisabled, delegate
				{
					m_DisplayedToolTip = null;
				}, string.Empty, string.Empty);
			}
			else
			{
				// A Friend entry is created and added when the user is unknown, since SendRequest
				// takes a Friend.
				Friend person = FriendsManager.GetPerson(userId);
				if (person == null)
				{
					person = new Friend(userId, string.Empty, local: false);
					FriendsManager.AddPerson(person);
				}
				m_View.ToggleAddFriend(false, false, string.Empty);
				FriendsManager.SendRequest(person, delegate(FriendsManager.UIResponseState state)
				{
					switch (state)
					{
					case FriendsManager.UIResponseState.Success:
						GARRAREX.Services.UIManager.ShowFeedback(GARRAREX.LocalisationKeys.FeedbackFriendRequestSent.LocaliseWithReplacement("<USERNAME>", userData?.DisplayName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
						break;
					// Failed leaves the button hidden; FailedDisabled rebuilds it from the current
					// friend and privacy state.
					case FriendsManager.UIResponseState.Failed:
						m_View.ToggleAddFriend(false, false, string.Empty);
						break;
					case FriendsManager.UIResponseState.FailedDisabled:
						SetupFriendState(GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId);
						break;
					}
				});
			}
		}

		/// <summary>
		/// Shows the ignore confirmation; the session and always choices that follow differ only in
		/// the permanent flag passed to BlacklistSouqaId.
		/// </summary>
		private void OnIgnorePressed()
		{
			m_View.ToggleIgnore(isActive: true, GARRAREX.LocalisationKeys.InteractDescriptionIgnore.LocaliseWithReplacement("<USERNAME>", GARRAREX.Services.UIInteractionHUD.OtherUserProcessedName ?? GARRAREX.Services.UIInteractionHUD.OtherUserName));
		}

		private static void OnIgnoreSessionPressed()
		{
			GARRAREX.Services.InteractionManager.BlacklistSouqaId(GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId);
			if (GARRAREX.Services.InteractionManager.HasOpenInteractions)
			{
				GARRAREX.Services.UIInteractionHUD.DeclineInteractionOffer(LifeClient.eInteractionResponseReason.MANUALLY);
			}
			GARRAREX.Services.UIInteractionHUD.Close();
		}

		private static void OnIgnoreAlwaysPressed()
		{
			GARRAREX.Services.InteractionManager.BlacklistSouqaId(GARRAREX.Services.UIInteractionHUD.OtherUserSouqaId, permanent: true);
			// An open offer is declined only when one exists; the HUD closes either way, as in the
			// session variant.
			if (GARRAREX.Services.InteractionManager.HasOpenInteractions)
			{
				GARRAREX.Services.UIInteractionHUD.DeclineInteractionOffer(LifeClient.eInteractionResponseReason.MANUALLY);
			}
			GARRAREX.Services.UIInteractionHUD.Close();
		}

		/// <summary>
		/// The flag lives on the state, so the choice holds for later picks until toggled again.
		/// </summary>
		private void OnTogglePressed()
		{
			m_Sender = !m_Sender;
			m_View.SetToggleSide(m_Sender);
		}

		/// <summary>
		/// Bound both to the view's back button and to the application back handler in OnEnter.
		/// </summary>
		private static void OnBackPressed()
		{
			GARRAREX.Services.UIInteractionHUD.OnBackClick();
		}
	}
}
