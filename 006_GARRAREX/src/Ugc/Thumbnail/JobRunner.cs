/*
 * Renders thumbnails for queued outfit items. Each job's item is put on one of two preloaded
 * avatars, chosen by gender. The active camera is then captured at the job's configured position
 * and size, and the texture is WebP-encoded and passed to the job's callback. Afterwards the item
 * and its exclusions are removed again. Jobs run one at a time through the base queue loop, so
 * each avatar holds at most one item at a time. The constructor is private, so runners come from
 * Setup, which returns only after both avatars are ready and finalised.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Graphics.WebP;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using Ugc.Core;
using Ugc.Utils;

namespace Ugc.Thumbnail
{
	public class JobRunner : QueueRunner
	{
		private ThumbnailAvatar _femaleThumbnailAvatar;
		private ThumbnailAvatar _maleThumbnailAvatar;
		private readonly ScreenCapture _screenCapture;
		private UnityEngine.GameObject _cameraGo;

		/// <summary>
		/// Reuses a ScreenCapture already on the active camera's object, and adds and sets up a new
		/// one only when none exists.
		/// </summary>
		private JobRunner()
		{
			UnityEngine.Camera unityCamera = CameraManager.GetCurrentActiveUnityCamera();
			_screenCapture = unityCamera.gameObject.GetComponent<ScreenCapture>();
			if (_screenCapture == null)
			{
				_screenCapture = unityCamera.gameObject.AddComponent<ScreenCapture>();
				_screenCapture.Setup(unityCamera);
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			// The capture component's own cleanup runs before the component is removed, because
			// UnityEngine.Object.Destroy takes effect later in the frame.
			_screenCapture.OnDestroy();
			UnityEngine.Object.Destroy(_screenCapture);
			_femaleThumbnailAvatar.Destroy();
			_maleThumbnailAvatar.Destroy();
		}

		public static async UniTask<JobRunner> Setup()
		{
			var runner = new JobRunner();
			await runner.LoadDefaults();

			return runner;
		}

		/// <summary>
		/// The typed wrappers limit callers to OutfitItemJob, because Process logs and skips any
		/// other job type.
		/// </summary>
		public void AddJob(OutfitItemJob queueJob)
		{
			base.AddJob(queueJob);
		}

		public void AddJobs(IEnumerable<OutfitItemJob> queueJobs)
		{
			base.AddJobs(queueJobs);
		}

		/// <summary>
		/// The steps run in order: dress the avatar, capture, encode, callback, then clean up. The
		/// item is removed and the texture destroyed whether or not encoding succeeded, so the next
		/// job starts from a bare avatar.
		/// </summary>
		protected override async UniTask Process(IQueueJob queueJob)
		{
			if (queueJob is OutfitItemJob itemJob)
			{
				await ApplyItem(itemJob);
				UnityEngine.Texture2D thumbnail = await _screenCapture.Capture(
					itemJob.ThumbnailConfig.CameraPosition,
					itemJob.ThumbnailConfig.FinalSize);

				(bool status, byte[] imageBytes) =
					await thumbnail.EncodeToWebPAsync(100f, WEBP_CSP_MODE.MODE_RGBA);

				if (status)
				{
					itemJob.OnComplete.AttemptInvoke(imageBytes, "image/webp");
				}
				else
				{
					// On an encoding failure the callback is not invoked, so the caller receives
					// no result for this item.
					LogService.LogError($"Failed to convert thumbnail to webp: {itemJob.ItemId}");
				}

				RemoveItem(itemJob);
				ScreenCapture.DestroyTexture(thumbnail);
			}
			else
			{
				LogService.LogError($"Job runner received queue job of unexpected type: {queueJob.GetType()}");
			}
		}

		/// <summary>
		/// UniTask.WaitUntil polls once per frame until both avatars report ready, and only then
		/// are they finalised.
		/// </summary>
		private async UniTask LoadDefaults()
		{
			_femaleThumbnailAvatar = new ThumbnailAvatar(true);
			_maleThumbnailAvatar = new ThumbnailAvatar(false);

			await UniTask.WaitUntil(
				() => _femaleThumbnailAvatar.IsReady && _maleThumbnailAvatar.IsReady);

			_femaleThumbnailAvatar.Finalise();
			_maleThumbnailAvatar.Finalise();
		}

		/// <summary>
		/// Exclusions are written onto the item before the avatar applies it. The extra frame wait
		/// happens after the apply, so the capture in Process sees the refreshed renderers.
		/// </summary>
		private async UniTask ApplyItem(OutfitItemJob itemJob)
		{
			LogService.Log($"Ugc Item Thumbnail applying item{itemJob.ItemId}");
			itemJob.ApplyExclusions();
			if (!itemJob.IsFemale)
			{
				await _maleThumbnailAvatar.ApplyItem(itemJob);
			}
			else
			{
				await _femaleThumbnailAvatar.ApplyItem(itemJob);
			}

			// Certain items need the renderers to refresh before we can capture.
			await UniTask.NextFrame();

			LogService.Log($"Ugc Item Thumbnail applied item{itemJob.ItemId}");
		}

		/// <summary>
		/// Mirrors ApplyItem in reverse: the avatar drops the item first, then the item's
		/// ItemExcludes is restored.
		/// </summary>
		private void RemoveItem(OutfitItemJob itemJob)
		{
			if (itemJob.IsFemale)
			{
				_femaleThumbnailAvatar.RemoveItem();
			}
			else
			{
				_maleThumbnailAvatar.RemoveItem();
			}

			itemJob.RemoveExclusions();
		}
	}
}
