/*
 * Tracks Homebrew mini-game panels by reference string and drives their showing, hiding and
 * closing through UIManager. PushPanel builds a panel from a JSON definition the first time a ref
 * is pushed, and reuses the loaded panel after that. FinalisePanel then lifts the panel's sorting
 * order above the other visible panels and moves it to the end of _visiblePanels, whose last entry
 * is the current panel that empty-ref calls act on. Hiding goes through InternalHidePanel, whose
 * teardown runs in the hide callback. Named stack groups remember hidden refs so PopPanelStack or
 * PopPanelStackGroup can reopen them, and ClearPanel scrubs a removed ref from every group.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using Homebrew.Panels;
using Homebrew.Responses;
using Homebrew.Templates;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;

namespace Homebrew
{
	/// <summary>
	/// Responsible for showing/hiding GARRAREX UI for the dynamic Homebrew UI system.
	/// </summary>
	public class HomebrewManager : MonoBehaviour
	{
		public readonly DataBucketController DataBucketController = new();
		public readonly TemplateManager TemplateManager = new();

		/// <summary>
		/// Every panel created by PushPanel, keyed by panel ref. Entries stay here while hidden, so
		/// OpenPanel can show them again without rebuilding them.
		/// </summary>
		private readonly Dictionary<string, Panel_HomebrewMiniGame> _loadedPanels = new();
		/// <summary>
		/// Panels in show order; the last entry is the current panel. FinalisePanel moves a panel
		/// to the end, and hiding removes it only when its hide callback runs.
		/// </summary>
		private readonly List<Panel_HomebrewMiniGame> _visiblePanels = new();

		/// <summary>
		/// Per group id, the refs of panels hidden by PushPanelStack, most recent on top.
		/// PopPanelStack and ClearPanel remove a group once they empty it.
		/// </summary>
		private readonly Dictionary<string, Stack<string>> _panelStackGroups = new();

		private const string DefaultStackGroupId = "#default#";

		public void OnDestroy()
		{
			ClearAllPanels();
			DataBucketController.Destroy();
		}

		protected void Start()
		{
			ResourceController.FontSO();
		}

		/// <summary>
		/// Hides a panel, an empty string will hide the current panel
		/// </summary>
		/// <param name="panelRef"></param>
		public string HidePanel(string panelRef = "", bool playHideAnimation = true)
		{
			// A null or empty ref targets the current panel, and an unknown ref hides nothing and
			// returns null. The returned value is the PanelID, not the ref; PushPanelStack only
			// tests it against null.
			var addList = string.IsNullOrEmpty(panelRef) ? GetCurrentPanel()	: _loadedPanels.GetValueOrDefault(panelRef);
			if (addList != null)
			{
				InternalHidePanel(addList, playHideAnimation);
				return addList.PanelID;
			}

			return null;
		}

		public void HideAllPanels(bool playAllAnimations = false)
		{
			// Only the first panel in the list, the one finalised longest ago, animates unless
			// playAllAnimations is set; the rest hide instantly.
			bool playSingleAnimation = true;
			foreach (var panel in _visiblePanels)
			{
				// Passing false keeps the hide callbacks from removing entries from the list being
				// iterated; the list is cleared in one go afterwards.
				InternalHidePanel(panel, playSingleAnimation || playAllAnimations, false);
				playSingleAnimation = false;
			}

			_visiblePanels.Clear();
		}

		/// <summary>
		/// Push panel loaded by reference
		/// </summary>
		/// <param name="panelRef"></param>
		/// <returns></returns>
		public bool OpenPanel(string panelRef)
		{
			if (_loadedPanels.ContainsKey(panelRef))
			{
				// This path passes no responses, so the panel's responses are set to null. The
				// panel is re-finalised as current before ShowPanel runs.
				var openPanel = PushLoadedPanel(panelRef).OpenPanel;
				if (openPanel != null)
				{
					openPanel.ShowPanel();
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Push panel loaded by bucket prefix and panel id
		/// </summary>
		public bool OpenPanel(string bucketPrefix, string panelID)
		{
			// The first key in enumeration order that starts with the prefix and ends with the id
			// is opened. An empty prefix or id matches any key on that side.
			foreach (var key in _loadedPanels.Keys)
			{
				if (key.StartsWith(bucketPrefix) && key.EndsWith(panelID))
				{
					return OpenPanel(key);
				}
			}

			return false;
		}

		/// <summary>
		/// Removes a panel from the system (Panels cleared when back closes a panel usually)
		/// </summary>
		/// <param name="panelRef"></param>
		public void ClearPanel(string panelRef, bool removeFromLoaded = true)
		{
			if (_loadedPanels.ContainsKey(panelRef))
			{
				var panelToClear = _loadedPanels[panelRef];
				_visiblePanels.Remove(panelToClear);
				if (removeFromLoaded)
				{
					_loadedPanels.Remove(panelRef);
				}

				panelToClear.Hide(false, true);

				List<string> groupsToRemove = new List<string>();

				foreach (var stackGroup in _panelStackGroups)
				{
					if (stackGroup.Value.Contains(panelRef))
					{
						// A Stack cannot drop an item from its middle, so it is popped into
						// newStack without panelRef and then popped back to restore the order.
						// Clearing X from bottom-to-top [A, X, B]: the pops give B, X, A; newStack
						// holds A on top of B; pushing back yields [A, B].
						var newStack = new Stack<string>();
						while (stackGroup.Value.Count > 0)
						{
							var item = stackGroup.Value.Pop();
							if (item != panelRef)
							{
								newStack.Push(item);
							}
						}

						while (newStack.Count > 0)
						{
							var item = newStack.Pop();
							stackGroup.Value.Push(item);
						}

						if (stackGroup.Value.Count == 0)
						{
							// Emptied groups are collected and removed after the loop, because
							// removing from _panelStackGroups while enumerating it would throw.
							groupsToRemove.Add(stackGroup.Key);
						}
					}
				}

				foreach (var group in groupsToRemove)
				{
					_panelStackGroups.Remove(group);
				}
			}

			// This runs even when panelRef was not loaded.
			UIManager.NetActorController.Pop(panelRef);
		}

		/// <summary>
		/// Removes all of the panels from the system
		/// </summary>
		public void ClearAllPanels()
		{
			foreach (var panelRef in _loadedPanels.Keys)
			{
				// removeFromLoaded is false because removing keys from _loadedPanels while
				// enumerating them would throw; the dictionary is cleared once afterwards.
				ClearPanel(panelRef, false);
			}

			_loadedPanels.Clear();

			//Safety check, this shouldn't happen
			if (_visiblePanels.Count > 0)
			{
				foreach (var panel in _visiblePanels)
				{
					LogService.LogError(ZString.Format("Homebrew active panel has not been cleared: '{0}'", panel.PanelID));
					panel.Hide(false, true);
				}
				_visiblePanels.Clear();
			}

			ClearAllPanelStack();
		}

		/// <summary>
		/// Pushes the current panel onto the stack
		/// </summary>
		public bool PushPanelStack(string panelRef)
		{
			return PushPanelStack(panelRef, DefaultStackGroupId);
		}

		/// <summary>
		/// Pushes the current panel onto a certain group stack.
		/// </summary>
		private bool PushPanelStack(string panelRef, string groupId)
		{
			// The group is created on the first push to it, even if that push then fails.
			if (!_panelStackGroups.TryGetValue(groupId, out var stack))
			{
				stack = new Stack<string>();
				_panelStackGroups.Add(groupId, stack);
			}

			// An empty ref is resolved to the current panel's ref, so a real ref, not an empty
			// string, is what gets stored.
			if (string.IsNullOrEmpty(panelRef))
			{
				var currentPanel = GetCurrentPanel();
				if (currentPanel == null)
				{
					LogService.LogError("Homebrew has no current panel to push onto stack");
					return false;
				}

				panelRef = currentPanel.PanelRef;
			}

			// The ref is stored only if the hide found a loaded panel. A failed hide leaves the
			// stack unchanged and logs the id from Utils.FetchPanelID.
			bool hideResult = HidePanel(panelRef) != null;

			if (hideResult)
			{
				stack.Push(panelRef);
				return hideResult;
			}


			var panelID = Utils.FetchPanelID(panelRef);
			LogService.LogError(ZString.Format("Homebrew failed to hide panel: '{0}'", panelID));
			return hideResult;
		}

		/// <summary>
		/// Removes the last panel from the stack and re-opens it
		/// </summary>
		public Panel_HomebrewMiniGame PopPanelStack()
		{
			return PopPanelStack(DefaultStackGroupId);
		}

		private Panel_HomebrewMiniGame PopPanelStack(string groupId)
		{
			if (_panelStackGroups.TryGetValue(groupId, out var stack) && stack.Count > 0)
			{
				var panelRef = stack.Pop();

				// The group is dropped when its last ref is popped, so a later push to the same id
				// starts a fresh stack. If the popped panel is no longer loaded, its ref is still
				// discarded and null is returned.
				if (stack.Count == 0)
				{
					_panelStackGroups.Remove(groupId);
				}

				if (OpenPanel(panelRef))
				{
					return _loadedPanels[panelRef];
				}
			}

			return null;
		}

		public void ClearPanelStack(string[] groupIds = null)
		{
			// Null means the default group only. Stacks are emptied but their groups stay in
			// _panelStackGroups, and unknown ids are ignored.
			if (groupIds is null)
			{
				groupIds = new[] { DefaultStackGroupId };
			}

			foreach (var groupId in groupIds)
			{
				if (_panelStackGroups.TryGetValue(groupId, out var stack))
				{
					stack.Clear();
				}
			}
		}

		private void ClearAllPanelStack() => _panelStackGroups.Clear();

		public bool PushPanelStackGroup(string groupId)
		{
			// The refs are copied first because hiding changes _visiblePanels. They are taken
			// newest first, so the oldest visible panel ends on top of the group stack. With [A,
			// B, C] visible, C, B and A are pushed in that order; PopPanelStackGroup then reopens
			// A, B and C in that order, leaving C current again.
			List<string> visibleRefs = new List<string>(_visiblePanels.Count);
			for (int i = _visiblePanels.Count - 1; i >= 0; i--)
			{
				visibleRefs.Add(_visiblePanels[i].PanelRef);
			}

			bool result = true;

			// Every panel is attempted; one failure makes the result false but does not stop the
			// rest.
			foreach (var panelRef in visibleRefs)
			{
				if (!PushPanelStack(panelRef, groupId))
				{
					result = false;
				}
			}

			return result;
		}

		public bool PopPanelStackGroup(string groupId)
		{
			if (_panelStackGroups.TryGetValue(groupId, out var stack))
			{
				// PopPanelStack removes the group when its stack empties, but this local reference
				// still reaches Count 0 and ends the loop. Refs whose panels can no longer be
				// opened are dropped, and the method returns true regardless.
				while (stack.Count > 0)
				{
					PopPanelStack(groupId);
				}
			}

			return true;
		}
		

		public Panel_HomebrewMiniGame GetLoadedPanel(string panelRef)
		{
			if (panelRef == null)
			{
				return null;
			}

			return _loadedPanels.GetValueOrDefault(panelRef);
		}

		/// <summary>
		/// Returns a loaded panel from the bucket
		/// </summary>
		/// <param name="bucketName"></param>
		/// <param name="panelID"></param>
		/// <returns></returns>
		public Panel_HomebrewMiniGame GetLoadedPanel(string bucketName, string panelID)
		{
			if (bucketName == null || panelID == null)
			{
				return null;
			}

			var panelRef = Utils.CreatePanelRef(bucketName, panelID);
			return GetLoadedPanel(panelRef);
		}

		private void InternalHidePanel(Panel_HomebrewMiniGame panel, bool playAnimation = true, bool removeFromVisiblePanels = true)
		{
			panel.HidePanel();

			// The teardown is deferred to the callback passed to InternalHide. Until it runs, the
			// panel stays in _visiblePanels and still counts as current. Afterwards the new
			// current panel refreshes its back-button reference.
			panel.InternalHide(playAnimation, false, () =>
			{
				UIManager.Raycaster.RemovePanel(panel);
				panel.DeregisterBackButton();

				var rootPanel = UIManager.NetActorController.GetRootNetActorPanel();
				rootPanel.DeregisterPanel(panel);
				rootPanel.RemoveOffsetChild(panel);

				panel.gameObject.SetActive(false);
				if (removeFromVisiblePanels)
				{
					_visiblePanels.Remove(panel);
				}

				UIManager.RemoveActive(panel);

				var currentPanel = GetCurrentPanel();
				currentPanel?.UpdateBackButtonReference();
			});
		}

		public string GetCurrentPanelID()
		{
			var currentPanel = GetCurrentPanel();
			return currentPanel ? currentPanel.PanelID : null;
		}

		public string GetCurrentPanelRef()
		{
			var currentPanel = GetCurrentPanel();
			return currentPanel ? currentPanel.PanelRef : null;
		}

		private string GetCurrentBucketName()
		{
			var currentPanel = GetCurrentPanel();
			return currentPanel ? currentPanel.BucketName : null;
		}

		public DataBucket GetCurrentDataBucket()
		{
			var bucketName = GetCurrentBucketName();
			// With no current panel, or one without a bucket name, default is returned without
			// querying DataBucketController.
			if (string.IsNullOrEmpty(bucketName))
			{
				return default;
			}

			return DataBucketController.GetBucket(bucketName);
		}

		public Dictionary<string, List<IPanelResponse>> GetCurrentPanelResponses()
		{
			var currentPanel = GetCurrentPanel();
			return currentPanel == null ? null : currentPanel.Responses;
		}

		public void SetPanelInteractionState(string panelRef = "", bool blockInteraction = true)
		{
			Panel_HomebrewMiniGame panel = null;
			if (string.IsNullOrEmpty(panelRef))
			{
				panel = GetCurrentPanel();
			}
			else
			{
				if (_loadedPanels.TryGetValue(panelRef, out var loadedPanel))
				{
					panel = loadedPanel;
				}
			}

			// Unknown refs, or the lack of a current panel, are ignored silently.
			if (panel != null)
			{
				panel.Interactable = !blockInteraction;
			}
		}

		public Panel_HomebrewMiniGame GetActivePanel(string bucketName, string panelID)
		{
			if (bucketName == null || panelID == null)
			{
				return null;
			}

			var panelRef = Utils.CreatePanelRef(bucketName, panelID);
			return GetActivePanel(panelRef);
		}

		public Panel_HomebrewMiniGame GetActivePanel(string panelRef = "")
		{
			if (string.IsNullOrEmpty(panelRef))
			{
				return GetCurrentPanel();
			}
			else
			{
				if (_loadedPanels.TryGetValue(panelRef, out var panel))
				{
					return panel;
				}

				var currentPanel = GetCurrentPanel();
				// This fallback compares the string with the current panel's PanelID, so a bare
				// panel id also finds the current panel. It is reached only when no loaded panel
				// has that ref; a miss is logged and null returned.
				if (currentPanel != null && currentPanel.PanelID.Equals(panelRef))
				{
					return currentPanel;
				}
			}

			LogService.LogError("Homebrew no current panel found for: " + panelRef);
			return null;
		}

		public void AddImageToLoadingList(string panelRef, GARRAREXImage img)
		{
			var panel = GetActivePanel(panelRef);
			if (panel != null)
			{
				panel.AddLoadingImage(img);
			}
		}

		/// <summary>
		/// Keep panel references & create & Invokes onPush Action.
		/// </summary>
		/// <param name="panelRef">reference of the panel to push</param>
		/// <param name="onPush">called whenever a panel has been pushed</param>
		public void PushPanel(string panelRef,
			Action<Panel_HomebrewMiniGame, string> onPush = null,
			string jsonDefinition = "",
			string panelActionRef = "",
			Dictionary<string, List<IPanelResponse>> responses = null,
			string backResponseKey = "",
			ICollection<string> controlLocks = null)
		{
			// An already loaded panel is reused and re-finalised with the new responses and back
			// settings; jsonDefinition and controlLocks are ignored on this path.
			if (_loadedPanels.ContainsKey(panelRef))
			{
				var (requestedPanel, errorMessage) = PushLoadedPanel(panelRef, panelActionRef, responses, backResponseKey);
				onPush?.Invoke(requestedPanel, errorMessage);
				return;
			}

			if (string.IsNullOrEmpty(jsonDefinition))
			{
				const string errorMessage = "Homebrew failed to push panel without JSON definition: ";
				var message = errorMessage + panelRef;
				LogService.LogError(message);
				onPush?.Invoke(null, message);
				return;
			}

			UIManager.NetActorController.PushPanel<Panel_HomebrewMiniGame>(panelRef, (panel) =>
			{
				if (panel is not Panel_HomebrewMiniGame miniGamePanel)
				{
					const string errorMessage = "Homebrew failed to create panel: ";
					var message = errorMessage + panelRef;
					LogService.LogError(message);
					onPush?.Invoke(null, message);
					return;
				}

				// The panel is recorded before parsing, so a parse failure has to remove it again
				// and pop it from UIManager.
				_loadedPanels.Add(panelRef, miniGamePanel);

				miniGamePanel.Setup(panelRef, responses, controlLocks);

				var panelData = HomebrewPanelData.Parse(panelRef, jsonDefinition);
				if (panelData is null)
				{
					const string errorMessage = "Homebrew failed to parse panel: ";
					var message = errorMessage + panelRef;
					LogService.LogError(message);
					_loadedPanels.Remove(panelRef);
					UIManager.Pop(miniGamePanel, false);
					onPush?.Invoke(null, message);
					return;
				}

				PanelCreator.CreateUI(miniGamePanel, panelData);
				miniGamePanel.Initialize();

				// New panels are finalised with registerPanel false, unlike reopened ones from
				// PushLoadedPanel. onPush gets the panel with a null message on success, or null
				// with the message on failure.
				var (finalisedPanel, finaliseMessage) =
					FinalisePanel(miniGamePanel, panelRef, false, panelActionRef, backResponseKey);
				onPush?.Invoke(finalisedPanel, finaliseMessage);
			}, eShowType.HIDE, eLetterboxStyle.NONE, null, panelRef);
		}

		private(Panel_HomebrewMiniGame OpenPanel, string ErrorMessage) PushLoadedPanel(string panelRef, string panelActionRef = "", Dictionary<string, List<IPanelResponse>> responses = null, string backResponseKey = "" )
		{
			if (_loadedPanels.TryGetValue(panelRef, out var panel))
			{
				panel.SetResponses(responses);
				return FinalisePanel(panel, panelRef, true, panelActionRef, backResponseKey);
			}

			var message = "Homebrew failed to push panel that isn't loaded" + panelRef;
			return (null, message);
		}

		private(Panel_HomebrewMiniGame OpenPanel, string ErrorMessage) FinalisePanel(
			Panel_HomebrewMiniGame panelToShow,
			string panelRef,
			bool registerPanel,
			string panelActionRef = "",
			string backResponseKey = "") 
		{
			// A failed back-button setup stops here, before any change to ordering or visibility.
			bool backToActionSuccess = panelToShow.SetBackButtonReference(panelActionRef, backResponseKey);
			if (!backToActionSuccess)
			{
				const string errorMessage = "Homebrew failed to push panel without back button action ref: ";
				var message = errorMessage + panelRef;
				LogService.LogError(message);

				return (null, message);
			}

			int sortingIdx = panelToShow.SortingIDX;
			LogService.Log(ZString.Format("Homebrew panel ordering: sorting index {0} before with current offset index {1} for panel '{2}'", sortingIdx, panelToShow.OffsetIDX, panelToShow.PanelID));
			// The sorting index is raised to one above any other visible panel whose index is
			// equal or higher. With its own index 5 and others at 3 and 7, 3 is ignored and 7
			// lifts it to 8; a later panel at 6 then stays below 8.
			foreach (var activePanel in _visiblePanels)
			{
				var panelRef1 = activePanel.PanelRef;
				if (panelRef1 != panelToShow.PanelRef)
				{
					LogService.Log(ZString.Format("Homebrew panel ordering checking '{0}', index {1}", panelRef1, activePanel.SortingIDX));

					int activeSortIndex = activePanel.SortingIDX;
					if (activeSortIndex >= sortingIdx)
					{
						sortingIdx = activeSortIndex + 1;
						LogService.Log(ZString.Format("Homebrew panel ordering found '{0}', index {1}", panelRef1, sortingIdx));
					}
				}
			}

			if (sortingIdx != panelToShow.SortingIDX)
			{
				panelToShow.SetSortingOrder(sortingIdx);
			}

			var rootPanel = UIManager.NetActorController.GetRootNetActorPanel();
			var panelRelationships = new PanelRelationships();
			panelRelationships.AddReference(rootPanel, panelToShow.OrderIDX);

			panelToShow.SetOffsetParent(panelRelationships.ReferencePanel, panelRelationships.ReferenceOffsetIDX);
			panelRelationships.ReferencePanel.SetOffsetChild(panelToShow);

			UIManager.SetPanelVisibility(panelToShow, panelRelationships, eShowType.SHOW);

			//registers the panel with the root panel
			if (registerPanel)
			{
				rootPanel.RegisterPanel(panelToShow);
				UIManager.AddPanelToHierarchy(panelToShow, null);
			}
			// Removing before adding moves an already visible panel to the end without a
			// duplicate, which makes it the current panel.
			_visiblePanels.Remove(panelToShow);
			_visiblePanels.Add(panelToShow);

			return (panelToShow, null);
		}

		public void ClosePanel(string panelRef = "")
		{
			// Closing leaves any stack-group entries for the ref in place; unknown refs are
			// ignored.
			if (string.IsNullOrEmpty(panelRef))
			{
				var currentPanel = GetCurrentPanel();
				if (currentPanel != null)
				{
					Pop(currentPanel);
				}
			}
			else
			{
				//panel ref
				if (_loadedPanels.TryGetValue(panelRef, out var panel))
				{
					Pop(panel);
				}
			}
		}

		private Panel_HomebrewMiniGame GetCurrentPanel()
		{
			return _visiblePanels.Count > 0 ? _visiblePanels[^1] : null;
		}

		private void Pop(Panel_HomebrewMiniGame panel)
		{
			if (panel == null)
			{
				return;
			}

			LogService.Log("Homebrew pop " + panel.PanelRef);

			// The panel is taken out of both collections before its hide starts, so it can't be
			// reopened by ref and the previous panel is current at once. When the hide callback
			// runs, that panel is re-finalised through PushLoadedPanel, which also sets its
			// responses to null.
			_loadedPanels.Remove(panel.PanelRef);
			_visiblePanels.Remove(panel);

			UIManager.Raycaster.RemovePanel(panel);
			panel.DeregisterBackButton();

			panel.InternalHide(true, true, () =>
			{
				var currentPanel = GetCurrentPanel();
				if (currentPanel != null)
				{
					LogService.Log("Homebrew pushing previous panel: " + currentPanel.PanelRef);
					PushLoadedPanel(currentPanel.PanelRef);
				}
			});
		}
	}
}
