/*
 * Loads an asset bundle named in the actor's JSON data, instantiates its prefab under the actor's
 * transform, and then handles visibility and particle actions on that instance. Initialize drives
 * the async Init from a coroutine by polling until the task leaves Pending. Init stores the
 * instance and its original scale only on success, and otherwise logs. The static helpers take
 * their targets as parameters and use no component state. Both action handlers log and stop when
 * no instance was stored.
 */
using Norravik.Smartfox.Networking;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Data.Resources;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using Effects;
using UnityEngine;

namespace Smartfox.Networking.Components
{
	[NetActorComponent("bundle_asset")]
	public class BundleAssetComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
	{
		private const string ACTION_SET_VISIBLE = "bundle_set_visible";
		private const string ACTION_PLAY_PARTICLE = "bundle_play_particle";

		private readonly VisualEffects _visualEffects = new VisualEffects();
		private GameObject _bundleGo;
		/// <summary>
		/// This is the prefab's local scale, captured before a hidden instance is shrunk to zero.
		/// It is handed to ModelSetVisible as initialScale.
		/// </summary>
		private Vector3 _initialScale;

		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			var task = Init(lJsonData, context);

			// The loop ends once the task is no longer pending, whether it succeeded or faulted.
			while (task.Status == UniTaskStatus.Pending)
				yield return null;
		}

		private async UniTask Init(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			// Without a valid asset_path nothing loads and _bundleGo stays null, so both actions
			// later only log an error. The version defaults to 0 and visibility to true.
			if (lJsonData.GetValidEntry("asset_path", out string assetPath))
			{
				lJsonData.GetValidEntry("file_version", out int fileVersion, 0);
				lJsonData.GetValidEntry("visible", out bool visible, true);

				// Preserve allows the task to be awaited and then inspected again through Status
				// and GetResult. A plain UniTask may only be consumed once.
				var task = InitGameObject(assetPath, fileVersion, visible, transform).Preserve();

				// The exception is discarded here. Failure is detected through the task status
				// below and reported by a single log line.
				try
				{
					await task;
				}
				catch (Exception)
				{
				}

				if (task.Status == UniTaskStatus.Succeeded)
				{
					// The AssetBundle is dropped; only the instance and its scale are kept.
					var (gameObject, initialScale, _) = task.GetAwaiter().GetResult();

					_bundleGo = gameObject;
					_initialScale = initialScale;
				}
				else
				{
					LogService.LogError($"BundleAssetComponent failed to initialise when loading.");
				}
			}
		}

		/// <summary>
		/// This method throws on any load, prefab lookup or instantiate failure. When visible is
		/// false, the instance is both deactivated and scaled to zero, while the returned
		/// initialScale is still the prefab's original scale.
		/// </summary>
		public static async UniTask<(GameObject gameObject, Vector3 initialScale, AssetBundle assetBundle)> InitGameObject(string assetPath, int fileVersion, bool visible, Transform parentTransform)
		{
			var bundle = await LoadAssetBundle(assetPath, fileVersion);

			if (bundle == null)
				throw new Exception($"BundleAssetComponent failed to load asset");

			// GameObject names are fixed to "mainAsset".
			var prefab = bundle.LoadAsset<GameObject>("mainAsset");

			if (prefab == null)
			{
				LogService.LogError($"BundleAssetComponent failed to load asset: {assetPath}");
				throw new Exception($"BundleAssetComponent failed to load asset");
			}

			var mainGameObject = Instantiate(prefab);
			if (mainGameObject == null)
			{
				LogService.LogError($"BundleAssetComponent failed to instantiate asset which was successfully loaded: {assetPath}");
				throw new Exception($"BundleAssetComponent failed to load asset");
			}

			var mainTransform = mainGameObject.transform;
			var initialScale = mainTransform.localScale;

			mainGameObject.SetActive(visible);
			if (visible == false)
				mainTransform.localScale = Vector3.zero; // We are operating tween like visibility to the object hence 0 scale.

			// Passing false keeps the local transform values. Position and rotation are then
			// reset, so the instance sits exactly at the parent's origin.
			mainTransform.SetParent(parentTransform, false);
			mainTransform.localPosition = Vector3.zero;
			mainTransform.localRotation = Quaternion.identity;

			return (mainGameObject, initialScale, bundle);
		}

		/// <summary>
		/// On a failed future or a null bundle, this method asserts and logs, then returns null
		/// instead of throwing. InitGameObject turns that null into an exception.
		/// </summary>
		public static async UniTask<AssetBundle> LoadAssetBundle(string assetPath, int fileVersion)
		{
			var lFuture = ResourceManager.Get<AssetBundle>(assetPath, ResourceOptions.Default().SetVersion(fileVersion));

			await lFuture.ToUniTask();

			if (lFuture.IsSuccess == false)
			{
				DebugAssert.Assert(false, "BundleAssetComponent failed to load asset. Failure message: {0}\nAsset:{1}", lFuture.GetFailure().Message, lFuture.GetFailure().Source);
				LogService.LogError($"BundleAssetComponent failed to load asset. Failure message: {lFuture.GetFailure().Message}");
				return null; // Unable to load bundle, return a null model;
			}

			var bundle = lFuture.Get();
			if (bundle == null)
			{
				DebugAssert.IsNotNull(bundle, $"BundleAssetComponent failed to load asset. ResourceManager.Get() returned succesful Future but Future.Get() returned null");
				LogService.LogError($"BundleAssetComponent failed to load asset. ResourceManager.Get() returned succesful Future but Future.Get() returned null");
				return null; // Unable to load bundle, return a null model;
			}

			return bundle;
		}

		/// <summary>
		/// A hidden instance was deactivated by InitGameObject, so it is reactivated before the
		/// work is delegated to ModelComponent with the stored initial scale.
		/// </summary>
		public static async UniTask ModelSetVisible(ExecutionContext context, Dictionary<string, object> visibleDef, GameObject targetGo, Vector3 initialScale, VisualEffects visualEffects, string logSource)
		{
			if (targetGo.activeInHierarchy == false) // Must be set to active for tween coroutine to run.
				targetGo.SetActive(true);

			await Norravik.Smartfox.Networking.Components.ModelComponent.ModelSetVisible(context, visibleDef, targetGo, initialScale, visualEffects, logSource);
		}

		/// <summary>
		/// This uses the same activation step, then plays the particle definition on the target's
		/// transform.
		/// </summary>
		public static void ModelPlayParticle(ExecutionContext context, Dictionary<string, object> particleData, GameObject targetGo, string logSource)
		{
			if (targetGo.activeInHierarchy == false) // Must be set to active for coroutine to run.
				targetGo.SetActive(true);

			Norravik.Smartfox.Networking.Components.ModelComponent.ModelPlayParticle(context, particleData, targetGo.transform, logSource);
		}

		[NetActionProcessor(ACTION_SET_VISIBLE)]
		private IEnumerator ActionSetVisible(ExecutionContext context, LifeAction action)
		{
			if (_bundleGo == null)
			{
				LogService.LogError($"BundleAssetComponent has no loaded asset for {ACTION_SET_VISIBLE}");
				yield break;
			}

			// ToCoroutine makes this action wait for the whole visibility change before finishing.
			yield return ModelSetVisible(context, action.m_Params, _bundleGo, _initialScale, _visualEffects, ACTION_SET_VISIBLE).ToCoroutine();
		}

		[NetActionProcessor(ACTION_PLAY_PARTICLE)]
		private IEnumerator ActionPlayParticle(ExecutionContext context, LifeAction action)
		{
			if (_bundleGo == null)
			{
				LogService.LogError($"BundleAssetComponent has no loaded asset for {ACTION_PLAY_PARTICLE}");
				yield break;
			}

			// Particle playback is not awaited; the action ends as soon as the call returns.
			ModelPlayParticle(context, action.m_Params, _bundleGo, ACTION_PLAY_PARTICLE);

			yield break;
		}
	}
}
