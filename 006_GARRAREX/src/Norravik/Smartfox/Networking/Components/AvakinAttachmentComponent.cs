/*
 * Turns a networked actor's JSON description into an attachment controller, then passes later
 * server actions on to that controller. Initialize reads optional keys into one AttachmentData:
 * bone path, hide conditions, mimic transform, per-gender offsets, animation set, outfit and equip
 * animation. Only after that does it create the controller and wait for the controller's async
 * Initialize. PostInitialization waits until that controller exists or initialization has aborted.
 * The action handlers and OnDestroy do nothing while the controller is null, and static helpers
 * turn nested dictionaries into parameter objects shared by initialization and updates.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GameFramework;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	[NetActorComponent("avakin_attachment", 1)]
    public class AvakinAttachmentComponent : NetActorComponent
	{
		/// <summary>
		/// These action names route server actions, through the NetActionProcessor attributes
		/// below, to the update and remove handlers.
		/// </summary>
		public const string ACTION_AVAKIN_ATTACHMENT_UPDATE = "avakin_attachment_update";
		public const string ACTION_AVAKIN_ATTACHMENT_REMOVE = "avakin_attachment_remove";
		
		/// <summary>
		/// Stays null until Initialize has parsed every key, and each other member checks it before
		/// use.
		/// </summary>
		private AvakinAttachmentController _avakinAttachmentController;
		/// <summary>
		/// Set only on the missing-avakin_id path, so PostInitialization can stop waiting for a
		/// controller that will never be created.
		/// </summary>
		private bool _initializationAborted;

		protected override IEnumerator Initialize(Dictionary<string, object> jsonData, ExecutionContext context)
		{
			var attachmentData = new AvakinAttachmentController.AttachmentData();
			// avakin_id is the only required key; without it the coroutine ends here and no
			// controller is ever assigned.
			if (!jsonData.GetValidEntry("avakin_id", out attachmentData.ActorID))
			{
				LogService.LogWarning("AnchorComponent: No valid avakin_id specified for actor", null, "C:\\Users\\Developer\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Smartfox\\Networking\\Components\\AvakinAttachmentComponent.cs");
				_initializationAborted = true;
				yield break;
			}

			if (jsonData.GetValidEntry("bone_path", out attachmentData.BonePath))
			{
				// NetActorToAttach is filled with ParentActor only when a bone path is given;
				// otherwise it keeps the AttachmentData default.
				attachmentData.NetActorToAttach = ParentActor;
			}
			
			// Animation animations to hide on
			if (jsonData.GetValidEntry("hide_on_anim_states", out string[] animStateStrings))
			{
				// Names are parsed case-insensitively and any name that matches no eAnimState
				// member is silently dropped.
				var hideOnAnimStates = new List<AnimationController.eAnimState>();
				foreach (var item in animStateStrings)
				{
					if (System.Enum.TryParse(item, true, out AnimationController.eAnimState animState))
					{
						hideOnAnimStates.Add(animState);
					}
				}

				// If no name parsed, HideOnAnimStates keeps its default instead of getting an
				// empty list.
				if (hideOnAnimStates.Count > 0)
				{
					attachmentData.HideOnAnimStates = hideOnAnimStates;
				}
			}
			
			if (jsonData.GetValidEntry("hide_on_anim_sets", out string[] hideOnAnimSets))
			{
				attachmentData.HideOnAnimSets = hideOnAnimSets;
			}

			if (jsonData.GetValidEntry("hide_on_swimming", out bool hide))
			{
				attachmentData.HideOnSwimming = hide;
			}
			
			// If there is mimic data, extract it and pass it in.
			if (jsonData.GetValidEntry("mimic_transform", out Dictionary<string, object> aMimicDataJSON) == true)
			{
				attachmentData.MimicTransformData = ParseMimicTransformData(aMimicDataJSON);
			}
			
			if (jsonData.GetValidEntry("female_attachment", out Dictionary<string, object> femaleAttachmentData))
			{
				attachmentData.FemaleAttachmentData = ParseGenderAttachmentData(femaleAttachmentData);
			}
			
			if (jsonData.GetValidEntry("male_attachment", out Dictionary<string, object> maleAttachmentData))
			{
				attachmentData.MaleAttachmentData = ParseGenderAttachmentData(maleAttachmentData);
			}
			
			if (jsonData.GetValidEntry("anim_set", out Dictionary<string, object> animSetJson))
			{
				attachmentData.AnimationSetParams = ExtractAnimationSetParams(animSetJson);
			}
			
			if (jsonData.GetValidEntry("outfit", out Dictionary<string, object> outfitJson))
			{
				attachmentData.OutfitParams = ExtractOutfitParams(outfitJson);
			}
			
			if (jsonData.GetValidEntry("equip_anim", out Dictionary<string, object> equipAnimJson))
			{
				// The equip_anim dictionary is passed on raw; none of its keys are read here.
				attachmentData.EquipAnimParams = equipAnimJson;
			}

			// The controller is created only after all parsing has succeeded, which is the signal
			// PostInitialization polls for.
			_avakinAttachmentController = new AvakinAttachmentController();

			// ToCoroutine lets this IEnumerator wait until the controller's async Initialize
			// completes.
			yield return _avakinAttachmentController.Initialize(attachmentData).ToCoroutine();
		}

		protected override async UniTask PostInitialization()
		{
			// Initialize assigns the controller only after all the JSON is parsed, so this polls
			// one frame at a time until the field is set or Initialize has exited without it.
			while (_avakinAttachmentController == null && !_initializationAborted)
			{
				// Yields one frame per pass rather than spinning within a single frame.
				await UniTask.Yield();
			}

			// Reached on the abort path, where there is no controller to post-initialize.
			if (_avakinAttachmentController == null)
			{
				return;
			}

			await _avakinAttachmentController.PostInitialization();
		}

		/// <summary>
		/// Unity cannot await in OnDestroy, so removal is started with Forget and may finish after
		/// this component is gone.
		/// </summary>
		private void OnDestroy()
		{
			if (_avakinAttachmentController != null)
				_avakinAttachmentController.AvakinAttachmentRemove().Forget();
		}

		/// <summary>
		/// Does nothing until Initialize has created the controller. A bone update happens only
		/// when bone_path is present, and the male, female and mimic data are passed as null when
		/// their keys are absent.
		/// </summary>
		[NetActionProcessor(ACTION_AVAKIN_ATTACHMENT_UPDATE)]
		private IEnumerator ActionAvakinAttachmentUpdate(ExecutionContext context, LifeAction action)
		{
			if (_avakinAttachmentController == null)
			{
				yield break;
			}

			if (action.m_Params.GetValidEntry("bone_path", out string bonePath))
			{
				AvakinAttachmentController.GenderAttachmentData maleAttachmentData = null;
				if (action.m_Params.GetValidEntry("male_attachment", out Dictionary<string, object> maleAttachmentDataJson))
				{
					maleAttachmentData = ParseGenderAttachmentData(maleAttachmentDataJson);
				}

				AvakinAttachmentController.GenderAttachmentData femaleAttachmentData = null;
				if (action.m_Params.GetValidEntry("female_attachment", out Dictionary<string, object> femaleAttachmentDataJson))
				{
					femaleAttachmentData = ParseGenderAttachmentData(femaleAttachmentDataJson);
				}

				MimicTransform.MimicTransformData mimicTransformData = null;
				if (action.m_Params.GetValidEntry("mimic_transform", out Dictionary<string, object> mimicTransformJson))
				{
					mimicTransformData = ParseMimicTransformData(mimicTransformJson);
				}

				_avakinAttachmentController.UpdateBone(bonePath, mimicTransformData, femaleAttachmentData, maleAttachmentData);
			}

			// remove_anim_set defaults to false. When it is true, the anim_set key in the same
			// action is ignored, so removal wins over replacement.
			if (action.m_Params.GetValidEntry("remove_anim_set", out bool removeAnimSet, false) && removeAnimSet)
			{
				_avakinAttachmentController.RemoveAnimationSet();
			}
			else if (action.m_Params.GetValidEntry("anim_set", out Dictionary<string, object> animSetJson))
			{
				var animationSetParams = ExtractAnimationSetParams(animSetJson);
				_avakinAttachmentController.UpdateAnimationSet(animationSetParams);
			}
			
			yield break;
		}

		/// <summary>
		/// Unlike OnDestroy, this handler waits for removal to finish before the action completes.
		/// </summary>
		[NetActionProcessor(ACTION_AVAKIN_ATTACHMENT_REMOVE)]
		private IEnumerator ActionAvakinAttachmentRemove(ExecutionContext context, LifeAction lAction)
		{
			if (_avakinAttachmentController != null)
			{
				yield return _avakinAttachmentController.AvakinAttachmentRemove().ToCoroutine();
			}

			yield break;
		}

		/// <summary>
		/// Builds one OutfitLayerParams per entry in layers. Item arrays default to empty and JWT
		/// strings default to "", while OutfitLayers stays unset when there is no layers key.
		/// apply_exclusions defaults to false.
		/// </summary>
		private static AvakinAttachmentController.OutfitParams ExtractOutfitParams(Dictionary<string, object> animSetJson)
		{
			var outfitParams = new AvakinAttachmentController.OutfitParams();

			if (animSetJson.GetValidEntry("layers", out Dictionary<string, object>[] layers))
			{
				// The capacity is the layer count, because every layer adds exactly one entry.
				var outfitLayers = new List<AvakinAttachmentController.OutfitLayerParams>(layers.Length);
				foreach (var layer in layers)
				{
					var outfitLayerParams = new AvakinAttachmentController.OutfitLayerParams();
					layer.GetValidEntry("id", out outfitLayerParams.Id);
					layer.GetValidEntry("priority", out outfitLayerParams.Priority);
					layer.GetValidEntry("male_items", out outfitLayerParams.MaleItems, new string[]{});
					layer.GetValidEntry("female_items", out outfitLayerParams.FemaleItems, new string[]{});
					layer.GetValidEntry("male_outfit", out outfitLayerParams.MaleOutfit);
					layer.GetValidEntry("female_outfit", out outfitLayerParams.FemaleOutfit);
					layer.GetValidEntry("male_outfit_jwt", out outfitLayerParams.MaleOutfitJwt, "");
					layer.GetValidEntry("female_outfit_jwt", out outfitLayerParams.FemaleOutfitJwt, "");
					outfitLayers.Add(outfitLayerParams);
				}

				outfitParams.OutfitLayers = outfitLayers.ToArray();
			}
			
			animSetJson.GetValidEntry("apply_exclusions", out outfitParams.ApplyExclusions, false);
			
			return outfitParams;
		}

		/// <summary>
		/// Each field is copied only when its key is present with the expected type, so absent keys
		/// keep the AnimationSetParams defaults.
		/// </summary>
		private static AvakinAttachmentController.AnimationSetParams ExtractAnimationSetParams(Dictionary<string, object> animSetJson)
		{
			var animationSetParams = new AvakinAttachmentController.AnimationSetParams();

			if (animSetJson.GetValidEntry("id", out string id))
			{
				animationSetParams.Id = id;
			}
				
			if (animSetJson.GetValidEntry("anim_set", out string animationSet))
			{
				animationSetParams.AnimationSet = animationSet;
			}
			
			if (animSetJson.GetValidEntry("priority", out int priority))
			{
				animationSetParams.Priority = priority;
			}

			if (animSetJson.GetValidEntry("actor_uri", out string actorURI))
			{
				animationSetParams.ActorUri = actorURI;
			}
			
			if (animSetJson.GetValidEntry("bundle_key", out string bundleKey))
			{
				animationSetParams.BundleKey = bundleKey;
			}

			return animationSetParams;
		}
		
		/// <summary>
		/// Reads keys with direct casts instead of GetValidEntry, so a value of another boxed type
		/// throws InvalidCastException; for example, a double stored under mimic_flags fails the
		/// int cast. Rotation offsets are Euler angles in degrees, converted with Quaternion.Euler.
		/// </summary>
		private static MimicTransform.MimicTransformData ParseMimicTransformData(Dictionary<string, object> mimicDataJson)
		{
			var mimicTransformData = new MimicTransform.MimicTransformData();

			if (mimicDataJson.ContainsKey("mimic_flags"))
				mimicTransformData.MimicFlags = (int)mimicDataJson["mimic_flags"];
			
			if (mimicDataJson.ContainsKey("lerp_mimic_flags"))
				mimicTransformData.LerpMimicFlags = (int)mimicDataJson["lerp_mimic_flags"];

			if (mimicDataJson.ContainsKey("lerp_multiplier"))
				mimicTransformData.LerpMultiplier = (float)mimicDataJson["lerp_multiplier"];

			if (mimicDataJson.ContainsKey("translation_offset"))
				mimicTransformData.TranslationOffset = LifeClient.GetVector3(mimicDataJson["translation_offset"]);

			if (mimicDataJson.ContainsKey("rotation_offset"))
				mimicTransformData.RotationOffset = Quaternion.Euler(LifeClient.GetVector3(mimicDataJson["rotation_offset"]));

			if (mimicDataJson.ContainsKey("scale_offset"))
				mimicTransformData.ScaleOffset = LifeClient.GetVector3(mimicDataJson["scale_offset"]);

			if (mimicDataJson.ContainsKey("use_world_offset"))
			    mimicTransformData.UseWorldTranslationOffset = (bool)mimicDataJson["use_world_offset"];
			
			if (mimicDataJson.ContainsKey("translation_null_zone"))
				mimicTransformData.TranslationNullZone = LifeClient.GetVector2(mimicDataJson["translation_null_zone"]);

			if (mimicDataJson.ContainsKey("rotation_null_zone"))
				mimicTransformData.RotationNullZone = LifeClient.GetVector2(mimicDataJson["rotation_null_zone"]);

			if (mimicDataJson.ContainsKey("scale_null_zone"))
				mimicTransformData.ScaleNullZone = LifeClient.GetVector2(mimicDataJson["scale_null_zone"]);

			// LateUpdate is forced to true whatever the JSON contains.
			mimicTransformData.LateUpdate = true;
			return mimicTransformData;
		}

		/// <summary>
		/// Returns null for a null dictionary, so a missing per-gender block reaches the controller
		/// as null. Rotation is read as Euler degrees, the same way as in the mimic data.
		/// </summary>
		private static AvakinAttachmentController.GenderAttachmentData ParseGenderAttachmentData(Dictionary<string, object> genderAttachmentDataJson)
		{
			if (genderAttachmentDataJson == null)
			{
				return null;
			}
			
			var genderAttachmentData = new AvakinAttachmentController.GenderAttachmentData();

			if (genderAttachmentDataJson.ContainsKey("position"))
				genderAttachmentData.Position = LifeClient.GetVector3(genderAttachmentDataJson["position"]);	

			if (genderAttachmentDataJson.ContainsKey("rotation"))
				genderAttachmentData.Rotation = Quaternion.Euler(LifeClient.GetVector3(genderAttachmentDataJson["rotation"]));
			
			return genderAttachmentData;
		}

	}
}
