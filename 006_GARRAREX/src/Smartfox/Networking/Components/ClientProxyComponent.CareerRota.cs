/*
 * Coroutine handlers turn server-sent LifeAction requests into client work: creating a dynamic
 * sprite atlas, aiming the cinematic camera at named scene nodes or at raw positions, and opening
 * the career work-rota panel. Each handler reads its inputs from the action's m_Params. The camera
 * and dialog handlers log an error when a required entry is missing. Both camera handlers share
 * the m_isCinematicMode flag: the first call enters cinematic mode and sets the flag, and later
 * calls only retarget the running mode. The rota dialog waits across frames for two image
 * downloads, then pushes a panel whose callbacks are guarded by the action id's presence in
 * _currentActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Smartfox.Networking.Components
{
	public partial class ClientProxyComponent : NetActorComponent
	{
		#region UI Actions
        /// <summary>
        /// Finishes in a single step. It only acts when id is non-empty. A supplied atlasSizes
        /// array selects the multi-size overload, and without one the single-size overload is used.
        /// Both overloads receive 60f as their last argument.
        /// </summary>
        [NetActionProcessor("client_dynamic_atlas_create")]
        private IEnumerator ActionCreateDynamicAtlas(ExecutionContext context, LifeAction action)
        {

	        // optional sizes (for better performance)
	        int[] sizesParam;
	        // When the entry is absent, sizesParam stays null, and that is what routes the call
	        // below to the overload without sizes.
	        action.m_Params.GetValidEntry("atlasSizes", out sizesParam, null);
	       
	        int maxAtlases;
	        action.m_Params.GetValidEntry("maxAtlasCount", out maxAtlases, 0);

	        // pull key out of Action
	        string key;
	        action.m_Params.GetValidEntry("id", out key, null);

	        // optional fixedSegmentSize
	        Vector2? fixedSegmentSize = null;
	        var sizeVec = Vector2.zero;
	        // fixedSegmentSize stays null unless the entry is valid, so an omitted size reaches
	        // the manager as null rather than as Vector2.zero.
	        if (action.m_Params.GetValidVector2("fixedSegmentSize", ref sizeVec))
	        {
		        fixedSegmentSize = sizeVec;
	        }

	        // Without an id nothing is created and the coroutine simply ends, with no error
	        // logged.
	        if (!string.IsNullOrEmpty(key))
	        {
		        // if caller provided sizes, use the multi-size API
		        if (sizesParam != null)
		        {
			        Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(
				        key,
				        sizesParam,
				        fixedSegmentSize,
				        maxAtlases,
				        60f);
		        }
		        else
		        {
			        Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(
				        key,
				        fixedSegmentSize,
				        maxAtlases,
				        60f);
		        }

		        // override auto-repack interval if present
		        float interval;
		        // The interval is applied only when the lookup succeeds, so the -1 default never
		        // reaches SetAutoRepackInterval.
		        if (action.m_Params.GetValidEntry("autoRepackInterval", out interval, -1f))
		        {
			        Services.UIManager.DynamicSpriteAtlasManager.SetAutoRepackInterval(key, interval);
		        }
	        }

	        // This lone yield break is what makes the method a coroutine; it completes on its
	        // first MoveNext.
	        yield break;
        }
		#endregion

		/// <summary>
		/// Places the camera at a named node plus cam_offset, looking at a helper object set on a
		/// second named node plus look_at_offset.
		/// </summary>
		[NetActionProcessor("client_enter_camera_look_at_nodes")]
		private IEnumerator ActionEnterCameraLookAtNodes(ExecutionContext context, LifeAction lAction)
		{
			const string cCallingMethodName = "ActionEnterCameraLookAtNode";

			var lCamOffset = Vector3.zero;
			var lLookAtOffset = Vector3.zero;
			if (!lAction.m_Params.GetValidEntry("cam_node_name", out string lCamNodeName, null))
			{
				LogService.LogError($"{cCallingMethodName} - Required parameter ´lCamNodeName´ not found");
				yield break;
			}
			
			if (!lAction.m_Params.GetValidEntry("look_at_node_name", out string lLookAtNodeName, null))
			{
				LogService.LogError($"{cCallingMethodName} - Required parameter ´lLookAtNodeName´ not found");
			}

			// When these entries are absent, the max distance is 1000 and snap is false. Both
			// offsets start at zero, so a missing offset leaves that position unshifted.
			lAction.m_Params.GetValidEntry("maxDistance", out float lMaxDistance, defaultValue:1000.0f);
			lAction.m_Params.GetValidEntry("snap", out bool lSnap, defaultValue:false);
			lAction.m_Params.GetValidVector3("cam_offset", ref lCamOffset);
			lAction.m_Params.GetValidVector3("look_at_offset", ref lLookAtOffset);

			// GameObject.Find matches only active objects by name. The null-conditional turns a
			// failed search into a null transform, which the checks below catch.
			var lCamNode = GameObject.Find(lCamNodeName)?.transform;
			var lLookAtNode = GameObject.Find(lLookAtNodeName)?.transform;
			if (!lCamNode)
			{
				LogService.LogError($"{cCallingMethodName} - Could not find gameObject with name {lCamNodeName}");
				yield break;
			}

			if (!lLookAtNode)
			{
				LogService.LogError($"{cCallingMethodName} - Could not find gameObject with name {lLookAtNodeName}");
				yield break;
			}


			const string lookAtName = "lookAtGO";
			// One helper named lookAtGO is reused across calls. It is found if it exists and
			// created otherwise, so repeated actions move the same object instead of adding new
			// ones.
			var lLookAt = (GameObject.Find(lookAtName) ? GameObject.Find(lookAtName) : new GameObject(lookAtName)).transform;

			// Parenting the helper under the target node's parent and then copying world position
			// and rotation puts it in that parent's space, so it follows the parent from then on.
			lLookAt.parent = lLookAtNode.parent;
			lLookAt.position = lLookAtNode.position;
			lLookAt.rotation = lLookAtNode.rotation;
			
			// The camera offset is added to a copy of the node's position; the node stays put.
			var lCamPosition = lCamNode.position + lCamOffset;
			// The look-at offset is added in world space to the helper, never to the target node.
			lLookAt.position += lLookAtOffset;

			var cameraManager = Services.CameraManager;

			// Once cinematic mode is active, only the look-at target, the tripod and the max
			// distance are updated; snap is passed to each of those calls.
			if (m_isCinematicMode)
			{
				cameraManager.SetCinematicLookAt(lLookAt, lSnap);
				cameraManager.SetCinematicTripod(lCamPosition, lSnap);
				cameraManager.SetCinematicMaxDistance(lMaxDistance, lSnap);
			}
			else
			{
				cameraManager.EnterCinematicModeLookAtFromTripod(
					lLookAt,
					lCamPosition,
					lMaxDistance,
					lSnap
				);
				
				m_isCinematicMode = true;
			}

			CheckCameraCompleteRef(lAction, cameraManager, true);
		}
		
		/// <summary>
		/// Same flow as the node handler, but it takes world positions straight from the
		/// parameters, so no helper object is involved. It reads max_distance, whereas the node
		/// handler reads maxDistance.
		/// </summary>
		[NetActionProcessor("client_enter_camera_look_at_position")]
		private IEnumerator ActionEnterCameraLookAtPosition(ExecutionContext context, LifeAction lAction)
		{
			var lLookAtPosition = Vector3.zero;
			var lCamPosition = Vector3.zero;
			
			// Both positions are required. The || short-circuits, so cam_position is not read when
			// look_at_position is missing.
			if (!lAction.m_Params.GetValidVector3("look_at_position", ref lLookAtPosition) ||
			    !lAction.m_Params.GetValidVector3("cam_position", ref lCamPosition))
			{
				LogService.LogError("ActionEnterCameraLookAtPosition - One or more of the required parameters not found.");
				yield break;
			}

			lAction.m_Params.GetValidEntry("max_distance", out float lMaxDistance, defaultValue:1000.0f);
			lAction.m_Params.GetValidEntry("snap", out bool lSnap, defaultValue:false);

			var cameraManager = Services.CameraManager;

			if (m_isCinematicMode)
			{
				cameraManager.SetCinematicLookAt(lLookAtPosition, lSnap);
				cameraManager.SetCinematicTripod(lCamPosition, lSnap);
				cameraManager.SetCinematicMaxDistance(lMaxDistance, lSnap);
			}
			else
			{
				cameraManager.EnterCinematicModeLookAtFromTripod(
					lLookAtPosition,
					lCamPosition,
					lMaxDistance,
					lSnap
				);
				
				m_isCinematicMode = true;
			}
			
			CheckCameraCompleteRef(lAction, cameraManager, true);
		}

        #region Dialog Actions

        /// <summary>
        /// Reads the rota and career settings, starts two image downloads, creates the user-list
        /// bindings, waits for the images, then pushes Panel_CareerWorkRota keyed by the action id.
        /// </summary>
        private IEnumerator UIPanelCareerWorkRotaDialog(ExecutionContext context, LifeAction lAction)
        {
	        #region Params
			// title_text is the only entry whose absence stops the dialog; every other entry is
			// optional.
			if (!lAction.m_Params.GetValidEntry("title_text", out string titleText))
			{
				LogService.LogError("UIPanelCareerWorkRotaDialog - Required parameter 'title_text' not found.");
				yield break;
			}
			
			lAction.m_Params.GetValidEntry("column_user", out string usernameText);
			lAction.m_Params.GetValidEntry("column_status", out string statusText);

			lAction.m_Params.GetValidEntry("finish_ref", out string finishRef);
			
			lAction.m_Params.GetValidEntry("binding_target", out string bindingTarget);
			
			lAction.m_Params.GetValidEntry("waiting_user_list_title", out string waitingUserListTitle);
			
			lAction.m_Params.GetValidEntry("active_user_list_binding", out string activeUserListBinding);
			
			lAction.m_Params.GetValidEntry("waiting_user_list_binding", out string waitingUserListBinding);
			
			// NEW PARAMS FOR CAREER CONTENT
			lAction.m_Params.GetValidEntry("career_header_text", out string careerHeaderText);
			lAction.m_Params.GetValidEntry("career_title_text", out string careerTitleText);
			lAction.m_Params.GetValidEntry("interacting_player_career_level", out string careerLevelText);
			// When these entries are absent, the values are 2000 for the level's starting XP, 140
			// for the current XP and 5000 for the XP required for the next level.
			lAction.m_Params.GetValidEntry("current_level_starting_xp", out float currentLevelStartingXp, defaultValue:2000.0f);
			lAction.m_Params.GetValidEntry("current_xp", out float currentXp, defaultValue:140.0f);
			lAction.m_Params.GetValidEntry("next_level_xp_required", out float nextLevelXpRequired, defaultValue:5000.0f);
			lAction.m_Params.GetValidEntry("is_max_level", out bool isMaxLevel);

			var gradientColours = new List<Color>();
			// Hex strings are converted in their given order, and that order is kept in the list
			// handed to the panel.
			if (lAction.m_Params.GetValidEntry("gradient_colours", out string[] gradientColoursHex))
			{
				foreach (var colourHex in gradientColoursHex)
				{
					gradientColours.Add(colourHex.FromHexString());
				}
			}
			
			var levelProgressionFillColour = Color.white;
			if (lAction.m_Params.GetValidEntry("level_progression_fill_colour", out string levelProgressionFillColourHex))
			{
				levelProgressionFillColour = levelProgressionFillColourHex.FromHexString();
			}

			// badge image
			lAction.m_Params.GetValidEntry("badgeImageUrl", out string badgeImageUrl);
			// Both downloads start here, so they load while the rest of the setup runs, before the
			// wait loop below.
			var badgeImg = new WebPImage(badgeImageUrl);
			badgeImg.LoadImage();
			
			// rota icon
			lAction.m_Params.GetValidEntry("rotaIconUrl", out string rotaIconUrl);
			var rotaIcon = new WebPImage(rotaIconUrl);
			rotaIcon.LoadImage();
			
			// The action id serves as the panel's id, as the _currentActions entry and as the
			// source of the localisation bucket name.
			var actionId = lAction.m_ID;

			// Every value is turned into a string with Convert.ToString, and a null value becomes
			// an empty string. Keys come from a dictionary, so Add meets no duplicates.
			if (lAction.m_Params.GetValidEntry<Dictionary<string, object>>("localization_map", out var localization_map))
			{
				var localization_map_string = new Dictionary<string, string>();
				foreach (var (key, value) in localization_map)
				{
					localization_map_string.Add(key, Convert.ToString(value));
				}

				Brivator.Localisation.AddLocalizationBucket(CreateLocaBucketName(actionId), localization_map_string);
			}
			#endregion

			var lifeClient = Services.LifeClient;
			// A binding is created only when both bindingTarget and that list's binding name are
			// present; otherwise the panel receives null for that list.
			var activeUserListVariable = bindingTarget != null && activeUserListBinding != null ? lifeClient.CreateUserVariableBinding(bindingTarget, activeUserListBinding) : null;
			var waitingUserListVariable = bindingTarget != null && waitingUserListBinding != null ? lifeClient.CreateUserVariableBinding(bindingTarget, waitingUserListBinding) : null;

			// Non-null bindings are added to _disposableItems; this method never releases them
			// itself.
			var serverVariables = new ServerVariable[] { activeUserListVariable, waitingUserListVariable};
			foreach (var sv in serverVariables)
			{
				if (sv != null)
				{
					_disposableItems.Add(sv);
				}
			}
			
			// Wait for images to load
			while (badgeImg.State == WebPImage.eState.LOADING || 
			       (rotaIcon.State == WebPImage.eState.LOADING))
			{
				// Each yield waits one frame. The loop ends once neither image is LOADING,
				// whatever state each image ends in.
				yield return null;
			}

			// If either image ends in any state other than READY, the failure is logged, no panel
			// is pushed and the action is never listed. The bindings stay in _disposableItems.
			if (badgeImg.State == WebPImage.eState.READY && 
			    rotaIcon.State == WebPImage.eState.READY)
			{
				// Launch panel with images
				Services.UIManager.NetActorController.PushPanel<Panel_CareerWorkRota>
					(
						actionId, 
						ParentActor.ID, 
						(panel) =>
						{
							// The callback receives the panel through a general type, so the cast
							// is checked before SetupPanel is called.
							if (panel is Panel_CareerWorkRota careerWorkRotaPanel)
							{
								// Missing XP values fall back to fixed numbers (read above); a
								// current_xp of 0 shows 0. Fewer than two gradient colours fall
								// back to the default pair, and an empty header uses the default
								// text.
								careerWorkRotaPanel.SetupPanel
								(
									new Panel_CareerWorkRota.CareerWorkRotaPanelSettings
									{
										TitleText = titleText,
										UsernameText = usernameText,
										StatusText = statusText,
										CareerHeaderText = string.IsNullOrEmpty(careerHeaderText) ? "Your Human Career level:" : careerHeaderText,
										CareerTitleText = careerTitleText,
										CareerLevelText = careerLevelText,
										CurrentLevelStartingXP = currentLevelStartingXp,
										CurrentXP = currentXp,
										NextLevelXPRequired = nextLevelXpRequired,
										GradientColours = gradientColours.Count >= 2 ? gradientColours : 
											new List<Color> { "#3E89D9".FromHexString(), "#0A5CC2".FromHexString() },
										LevelProgressionFillColour = levelProgressionFillColour,
										isMaxLevel = isMaxLevel,
										BadgeImg = badgeImg.Texture,
										RotaIcon = rotaIcon.Texture,
										WaitingListText = waitingUserListTitle,
										FinishAction = () =>
										{
											// Remove returns false once the id is gone, so
											// repeated presses, or a press after
											// OpenTaskManagerAction, do nothing. finish_ref is
											// sent and the panel is popped at most once.
											if (_currentActions.Remove(actionId))
											{
												Services.LifeClient.NotifyRemote(finishRef);
												Services.UIManager.NetActorController.Pop(actionId, ParentActor.ID);
											}
										},
										OpenTaskManagerAction = () =>
										{
											// Uses the same guard. It removes the id and notifies
											// the server but leaves the panel on screen, so a
											// later FinishAction finds the id gone and does
											// nothing.
											if (_currentActions.Remove(actionId))
											{
												Services.LifeClient.NotifyRemote("@" + "dialog.work_rota.company_work_tasks");
											}
										},
										ServerTimeNow = DateTimeOffset.Now.ToUnixTimeSeconds(),
										StartTimeVariable =
											ParentActor.GetServerVariable(UIUtils.StartTimeKey) as TimeVariable,
										WaitingListVariable = waitingUserListVariable,
										ActiveListVariable = activeUserListVariable,
									}								
								);
							}
						}
					);

				// Added only after PushPanel; both callbacks act only while the id is in this set.
				_currentActions.Add(actionId);
			}
			else
			{
				// The log records both image states, so you can tell which download failed.
				LogService.LogError($"UIPanelCareerWorkRotaDialog - One or more images failed to load...\nbadge state: {badgeImg.State}\nrota icon state: {rotaIcon.State}");
			}
        }
        #endregion
    }
}
