/*
 * Turns a server payload into a pet model that belongs to a player. Unity drives the async Init
 * through the Initialize coroutine. Init links the owner's ActionController, checks that the shop
 * item is a petkin and loads its bundle prefab. It then reads the bundle's JData properties, which
 * drive the graphics, animation and movement controllers, and reports the result through
 * NotifyRemote. It may also load a support bundle for audio. The action processors below act on
 * the fields Init set, and OnDestroy unlinks the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZString = Cysharp.Text.ZString;
using UnityEngine;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using Brivator.PetkinV2;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Effects;

namespace Smartfox.Networking.Components {
	[global::Norravik.Smartfox.Networking.NetActorComponent("petkin")]
	public class PetkinComponent : global::Norravik.Smartfox.Networking.Components.NetActorComponent {
		/// <summary>
		/// Chosen in Init from the payload's movement_type string, parsed ignoring case.
		/// </summary>
		enum eMovementType {
			None,
			Navigation,
			Snap
		}
		
		/// <summary>
		/// Action names that bind the NetActionProcessor methods below to incoming actions.
		/// </summary>
		const string
			ACTION_SET_VISIBLE = "petkin_set_visible",
			ACTION_PLAY_PARTICLE = "petkin_play_particle",
			ACTION_SET_LAYING = "petkin_set_laying";

		[SerializeField] string petkinId; // id for shop item
		[SerializeField] string owner; // nick for user who needs pet to follow
		[SerializeField] bool adjustedNameTag;
		[SerializeField] eMovementType movementType;
		/// <summary>
		/// Kept for the component's lifetime and handed to every ModelSetVisible call.
		/// </summary>
		readonly VisualEffects _visualEffects = new VisualEffects();
		Dictionary<string, string> _customProperties;
		ShopItem _petkinItem;
		GameObject _petkinGo;
		/// <summary>
		/// Scale reported by the bundle load; ModelSetVisible gets it along with the model.
		/// </summary>
		Vector3 _initialScale;
		PetkinAnimationController _petkinAnimationController;
		ActionController _ownerActionController;
		SnapComponent _snapComponent;

		void OnDestroy() {
			Destroy();
		}

		/// <summary>
		/// Clears the field after unlinking, so a second call does nothing.
		/// </summary>
		protected void Destroy() {
			if (_ownerActionController != null) {
				_ownerActionController.UnlinkActor(ParentActor);
				_ownerActionController = null;
			}
		}

		/// <summary>
		/// Appends the name and the ".pkn" extension to the URL Globals.DataURL gives for the
		/// Petkin/ folder, e.g. "cat" becomes that URL plus "cat.pkn".
		/// </summary>
		string GetBundleURL(string lBundleName)
		{
			return ZString.Concat(Globals.DataURL($"Petkin/", true, ""), lBundleName, ".pkn");
		}
		
		/// <summary>
		/// Polls once per frame until Init's task leaves Pending; a faulted task ends the wait just
		/// as success does.
		/// </summary>
		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context) {
			UniTask task = Init(lJsonData);
			
			while (task.Status == UniTaskStatus.Pending) {
				yield return null;
			}
		}

		/// <summary>
		/// Initialize the Petkin using JSON data received from SmartFox.
		/// </summary>
		public async UniTask Init(Dictionary<string, object> lJsonData) {
			LogService.Log($"PetkinBundleAssetComponent initialising");
			
			// The reference is used only by NotifyRemote to answer the request that created this
			// actor.
			lJsonData.GetValidEntry("action_ref", out string actionRef);

			// owner is stored before any early return, so later NotifyRemote calls can check it
			// against the local user.
			if (lJsonData.GetValidEntry("owner", out string inOwner)) {
				owner = inOwner;
				_ownerActionController = Services.LifeClient.GetActionController(inOwner);
				if (_ownerActionController != null) {
					_ownerActionController.LinkActor(ParentActor);
				}
				else {
					LogService.LogError($"PetkinBundleAssetComponent failed to find ActionController for player nick/souqaId: {inOwner}");
					NotifyRemote(actionRef, $"Failed to find ActionController for owner");
				}
			}

			// Without petkin_id nothing is loaded and no controllers are added.
			if (!lJsonData.GetValidEntry("petkin_id", out petkinId)) {
				LogService.LogError($"PetkinBundleAssetComponent failed to find valid 'petkin_id' in payload");
				NotifyRemote(actionRef, $"Failed to find valid 'petkin_id' in payload");
				return;
			}

			// Load full shop item data and check category
			_petkinItem = await Services.Shop.GetItem(petkinId);
			if (_petkinItem == null) {
				LogService.LogError($"Returned null for shop item with id: {petkinId}");
				NotifyRemote(actionRef, $"Failed to load shop item with 'petkin_id'");
				return;
			}

			// The item's category must match the petkin category index, or no bundle is loaded.
			if (_petkinItem.Category != ShopItemIndex.PetkinsCategory.Index()) {
				LogService.LogError($"Shop item is not a petkin, exiting bundle loading: {petkinId}");
				NotifyRemote(actionRef, $"Shop item is not a petkin");
				return;
			}
			
			var bundleUrl = GetBundleURL(_petkinItem.BundleName);

			// Missing entries default to bundle version 0 and a visible model.
			lJsonData.GetValidEntry("file_version", out int bundleVersion, 0);
			lJsonData.GetValidEntry("visible", out bool visible, true);
			
			// Load prefab from bundle
			var loadTask = BundleAssetComponent.InitGameObject(bundleUrl, bundleVersion, visible, transform).Preserve();
			// Exceptions are dropped here; success is judged from the task status that follows.
			try {
				await loadTask;
			}
			catch (Exception) {
			}
            if (loadTask.Status != UniTaskStatus.Succeeded)
            {
	            LogService.LogError("BundleAssetComponent failed to initialise when loading.");
	            return;
            }
			var (loadedObject, initialScale, bundle) = loadTask.GetAwaiter().GetResult();
			_petkinGo = loadedObject;
			_initialScale = initialScale;

			// Load Petkin JData and unpack
			var jsonDataAsset = bundle.LoadAsset<TextAsset>("JData");
			if (jsonDataAsset == null) {
				LogService.LogError($"Failed to load JData from bundle: {_petkinItem.BundleName}");
				NotifyRemote(actionRef, $"Failed to load JData from bundle");
				return;
			}
			_customProperties = JsonReader.Deserialize<Dictionary<string, string>>(jsonDataAsset.text);
			if (_customProperties == null) {
				LogService.LogError($"Failed to deserialize dictionary from loaded asset JData in bundle: {_petkinItem.BundleName}");
			}
			else {
				var graphicsController = _petkinGo!.AddComponent<PetkinGraphicsController>();
				graphicsController.Init(_customProperties);
			}
			
			// Animation and movement are set up only when JData parsed; otherwise the model stays
			// static.
			if (_customProperties != null) {
				_petkinAnimationController = _petkinGo!.AddComponent<PetkinAnimationController>();
				
				AnimationComponent animationComponent = null;
				// With attach_animation this component adds its own AnimationComponent; otherwise
				// it waits a frame at a time until another component adds one.
				if (lJsonData.GetValidEntry("attach_animation", out bool attach_animation, false)) {
					animationComponent = gameObject.AddComponent<AnimationComponent>();
				}
				else {
					while (animationComponent == null) {
						animationComponent = gameObject.GetComponent<AnimationComponent>();
						if (animationComponent == null)
							await UniTask.Yield();
					}
				}
				await _petkinAnimationController.Init(_customProperties, animationComponent);

				// Resolve simple movement flags/props
				var movementTypeStr = lJsonData.GetValidEntry("movement_type", out string mstr, null)
					? mstr
					: (lJsonData.TryGetValue("type", out var t) && t.ToString() == "petkin_bundle_asset") ? "Navigation" : "None";
				// Backward compatibility defaults: if movement_type is not provided, retain Navigation for legacy bundles
				Enum.TryParse(movementTypeStr, true, out movementType);
				
				// movement_type wins when present; if not, a "petkin_bundle_asset" type means
				// Navigation, else None. A string that fails to parse leaves the enum at None.
				if (movementType == eMovementType.Navigation) {
					NavigationComponent navigationComponent = null;
					// Polls each frame until a NavigationComponent exists, then feeds its state
					// changes to the animation controller.
					while (navigationComponent == null) {
						navigationComponent = gameObject.GetComponent<NavigationComponent>();
						if (navigationComponent == null)
							await UniTask.Yield();
					}
					
					navigationComponent.AddStateChangeListener(_petkinAnimationController.OnNavigationStateChanged);
				}
				else if (movementType == eMovementType.Snap) {
					// Snap attaches the pet to its owner, so it needs the ActionController found
					// earlier.
					if (_ownerActionController == null) {
						var error = "Navigation type 'snap' requires 'owner' field to be set with player ID";
						LogService.LogError(error);
						NotifyRemote(actionRef, error);
						return;
					}

					lJsonData.GetValidEntry("name_tag_anchor", out string nameTagAnchor);
					// The avatar is hidden by default while snapped.
					lJsonData.GetValidEntry("auto_hide_avatar", out bool autoHideAvatar, true);
					_snapComponent = gameObject.AddComponent<SnapComponent>();
					_snapComponent.Init(
						_ownerActionController,
						_petkinAnimationController,
						nameTagAnchor,
						autoHideAvatar
					);
				}
			}

			// Success is reported before the support bundle loads, so the request does not wait
			// for audio.
			NotifyRemote(actionRef);

			if (_customProperties is not null &&
			    _customProperties.TryGetValue("support_bundle", out var supportValue)) {
				var trimmedValue = supportValue.Trim();
				if (string.IsNullOrEmpty(trimmedValue)) {
					LogService.LogError($"Trimmed value for 'support_bundle' was null or empty in loaded asset JData in bundle: {_petkinItem.BundleName}");
				}
				else {
					var supportingBundleUrl = GetBundleURL(trimmedValue);
					// The version comes from the shop item's FileVersion, not from the payload's
					// file_version.
					var supportingTask = BundleAssetComponent.LoadAssetBundle(supportingBundleUrl, _petkinItem.FileVersion).Preserve();
					await supportingTask;
					var supportingBundle = supportingTask.GetAwaiter().GetResult();
					if (supportingBundle != null)
					{
						var supportingJsonDataAsset = supportingBundle.LoadAsset<TextAsset>("JData");
						if (supportingJsonDataAsset == null) {
							LogService.LogError($"Failed to load JData from support bundle: {trimmedValue}");
							return;
						}
						var supportingProperties = JsonReader.Deserialize<Dictionary<string, string>>(supportingJsonDataAsset.text);
						var audioController = gameObject.AddComponent<PetkinAudioController>();
						audioController.Init(supportingProperties, supportingBundle);
					}
				}
			}
		}

		void NotifyRemote(string actionRef, string error = null) {
			// Only the owner's client answers, and only when an action reference exists. An empty
			// error sends a null payload, which marks success.
			if (actionRef != string.Empty && owner == User.SouqaID) {
				Dictionary<string, object> extraPayload = error.IsNotNullOrEmpty()
					? new Dictionary<string, object>
					{
						{ "error", error }
					}
					: null;
				Services.LifeClient.NotifyRemote(actionRef, extraPayload);
			}
		}

		[NetActionProcessor(ACTION_SET_VISIBLE)]
		protected IEnumerator ActionSetVisible(ExecutionContext context, LifeAction action) {
			if (_petkinGo == null) {
				LogService.LogError($"PetkinComponent has no loaded asset for {ACTION_SET_VISIBLE}");
				yield break;
			}

			// Visibility defaults to true. The snap component's change is not awaited, while the
			// model's fade is yielded on until done.
			action.m_Params.GetValidEntry("visible", out bool visible, true);
			
			// Hide Petkin avatar when active
			_snapComponent?.SetVisible(visible).Forget();
			
			yield return BundleAssetComponent.ModelSetVisible(context, action.m_Params, _petkinGo, _initialScale, _visualEffects, ACTION_SET_VISIBLE).ToCoroutine();
		}
		
		[NetActionProcessor(ACTION_PLAY_PARTICLE)]
		protected IEnumerator ActionPlayParticle(ExecutionContext context, LifeAction action) {
			if (_petkinGo == null) {
				LogService.LogError($"PetkinComponent has no loaded asset for {ACTION_PLAY_PARTICLE}");
				yield break;
			}

			// The particle is started and the coroutine ends at once without waiting for it.
			BundleAssetComponent.ModelPlayParticle(context, action.m_Params, _petkinGo, ACTION_PLAY_PARTICLE);
			yield break;
		}
		
		[NetActionProcessor(ACTION_SET_LAYING)]
		protected IEnumerator ActionSetLaying(ExecutionContext context, LifeAction action) {
			// is_laying defaults to true and is ignored until Init has created the animation
			// controller.
			action.m_Params.GetValidEntry("is_laying", out bool isLaying, true);
			
			if (_petkinAnimationController != null) {
				_petkinAnimationController.SetLaying(isLaying);
			}
			
			yield break;
		}
	}
}
