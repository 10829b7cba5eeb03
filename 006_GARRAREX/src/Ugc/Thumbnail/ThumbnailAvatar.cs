/*
 * Keeps one off-screen female or male avatar on which UGC outfit items are posed for thumbnails.
 * The constructor starts loading it from an embedded default config. The load callback stores the
 * controller, sets IsReady and hides the avatar. The other methods use that controller, so callers
 * must wait for IsReady. ApplyItem swaps in a one-item outfit, places the avatar from the item's
 * ThumbnailConfig and waits for its looping pose to load. RemoveItem hides the avatar and pops the
 * outfit.
 */
using Cysharp.Threading.Tasks;
using Inventory.Interfaces;
using Brivator;
using GARRAREX.Containers;
using Ugc.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using GARRAREX.Utils.Extensions;

namespace Ugc.Thumbnail
{
	public class ThumbnailAvatar
	{
		/// <summary>
		/// The same outfit id is reused, so each ApplyItem pushes, and each RemoveItem pops, the
		/// same outfit entry.
		/// </summary>
		private const string OutfitId = "thumbnail_outfit";

		private const string FemaleId = "ugc_female";

		private const string DefaultFemaleJSON = "{\"version\":\"1.05\",\"name\":\"Female Avakin\",\"character\":\"female01\",\"headscale\":\"(1.000,1.000,1.000)\",\"hidden_underwear\":\"True\",\"FaceDetails\":[{\"key\":\"skin\",\"id\":\"wFVB2IHA1BaH101m\",\"filename\":\"skin_basiccolourset_female\",\"colour\":\"158, 158, 158, 255\"},{\"key\":\"ears\",\"id\":\"TW1PB7VS1RTP\",\"filename\":\"ears_001_basic\"},{\"key\":\"head\",\"details\":\"(0.000,0.000,1.000,0.000)\",\"id\":\"ZXA52PFY29CQ\",\"filename\":\"head_001_oval\"}]}";
		/// <summary>
		/// Parsed once and shared by all instances; Load passes a clone into avatar creation rather
		/// than this shared config.
		/// </summary>
		private static readonly AvakinConfig DefaultFemale = new AvakinConfig(new AvakinConfigJson(DefaultFemaleJSON));

		private const string MaleId = "ugc_male";
		private const string DefaultMaleJSON = "{\"version\":\"1.05\",\"name\":\"\",\"character\":\"male01\",\"headscale\":\"(1.000,1.000,1.000)\",\"hidden_underwear\":\"True\",\"FaceDetails\":[{\"key\":\"skin\",\"colour\":\"158, 158, 158, 255\"},{\"key\":\"ears\",\"id\":\"27GZCVFJ8HP9\",\"filename\":\"ears_001_basic\"},{\"key\":\"head\",\"details\":\"(0.000,0.000,1.000,0.000)\",\"id\":\"WFPP7ZH8ZUD7\",\"filename\":\"head_101_oval\"},{\"key\":\"underwear\",\"id\":\"QXT3YL54OLPN\",\"filename\":\"underwear_boxers_tint\"}]}";
		private static readonly AvakinConfig DefaultMale = new AvakinConfig(new AvakinConfigJson(DefaultMaleJSON));

		private readonly string _id;
		private readonly bool _isFemale;

		private AvakinController _avakinController;
		private GameObject _go;
		private bool _outfitApplied;

		public bool IsReady { get; private set; }

		public ThumbnailAvatar(bool isFemale)
		{
			_id = isFemale ? FemaleId : MaleId;
			_isFemale = isFemale; 
			Load();
		}

		public void Destroy()
		{
			Object.Destroy(_avakinController);
			Object.Destroy(_go);
		}

		private void Load()
		{
			var avakinConfig = _isFemale ? DefaultFemale : DefaultMale;

			_go = Avakin.CreateFromConfig(AvakinController.eAvatarType.NonScene, avakinConfig.Clone(), _id, "FrontEnd", 
				"Default", 100, OnAvakinLoaded, false);

			// The avatar starts far below the scene, out of view, until ApplyItem moves it to the
			// config's model position.
			_go.transform.position = new Vector3(0, -10000, 0);
			Scene activeScene = SceneManager.GetActiveScene();
			// It is parented under the active scene's first root object when the scene has one;
			// otherwise it stays at the scene root.
			if (activeScene.rootCount > 0)
			{
				_go.SetParentObject(activeScene.GetRootGameObjects()[0]);
			}
		}

		private void OnAvakinLoaded(GameObject go, AvakinController.eStateProgress progress)
		{
			// Only the Finished progress is acted on; earlier progress callbacks are ignored, and
			// IsReady stays false until then.
			if (progress == AvakinController.eStateProgress.Finished)
			{
				_avakinController = go.GetComponent<AvakinController>();
				go.transform.rotation = ThumbnailConfig.DefaultModelRotation;

				IsReady = true;

				Disable();
			}
		}

		public void Finalise()
		{
			_avakinController.ShadowVisibility = false;
		}

		public async UniTask ApplyItem(OutfitItemJob itemJob)
		{
			// An item that is already applied is removed first, which also resets the rotation and
			// stops the pose animation.
			if (_outfitApplied)
			{
				RemoveItem();
			}
			
			Enable();

			// The item is passed in the female or male equipment argument, to match this avatar,
			// and the other argument is left null.
			if (_isFemale == false)
			{
				await _avakinController.PushOutfit(OutfitId, null, new IEquipmentItem[] { itemJob.UgcOutfitItem }, 100, true);
			}
			else
			{
				await _avakinController.PushOutfit(OutfitId, new IEquipmentItem[] { itemJob.UgcOutfitItem }, null, 100, true);
			}

			_go.transform.position = itemJob.ThumbnailConfig.ModelPosition;
			_go.transform.rotation = itemJob.ThumbnailConfig.ModelRotation;

			var playState = _avakinController.PlayAction(itemJob.ThumbnailConfig.Pose, loop: true, idleAction: true);
			
			// Completes only after the pose leaves LOADING, so once the await returns the avatar
			// is already posed.
			await UniTask.WaitWhile(() => playState.BoxedValue == eAnimationPlayState.LOADING);

			_outfitApplied = true;
		}

		public void RemoveItem()
		{
			_go.transform.rotation = ThumbnailConfig.DefaultModelRotation;
			
			Disable();
			
			// The pop is started without being awaited, so RemoveItem returns before the outfit is
			// actually removed.
			_avakinController.PopOutfit(OutfitId).Forget();
			_outfitApplied = false;
		}

		private void Enable()
		{
			_go.SetActive(true);
		}

		private void Disable()
		{
			_go.SetActive(false);
			_avakinController.StopActionAnimation();
		}
	}
}
