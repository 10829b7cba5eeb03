using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Networking;

namespace Brivator.Photo
{
	/// <summary>
	/// The picture service: uploads and deletes the player's pictures, keeps the cool-down timers
	/// between uploads, counts screenshots, releases downloaded pictures and keeps the photo-mode
	/// hints the scene's actors announce.
	/// </summary>
	public class PhotoServiceManager
	{
		public enum PicSizeRequested
		{
			Default,
		}

		/// <summary>A cool-down started at Time.realtimeSinceStartup that runs for Interval seconds.</summary>
		public class PictureTimer
		{
			private readonly float m_StartTime;

			public PictureTimer(float interval)
			{
				Interval = interval;
				m_StartTime = Time.realtimeSinceStartup;
			}

			public float Interval { get; }

			public float TimeSinceStart => Time.realtimeSinceStartup - m_StartTime;

			public bool IsExpired => TimeSinceStart >= Interval;
		}

		private const string ScreenshotsTakenKey = "PhotoService_ScreenshotsTaken_";
		private const string ScreenshotsSharedKey = "PhotoService_ScreenshotsShared";
		private const string ScreenshotsSavedKey = "PhotoService_ScreenshotsSaved";

		private readonly Dictionary<string, PictureTimer> m_TimerLocks = new Dictionary<string, PictureTimer>();
		private readonly List<string> m_PhotoModeHints = new List<string>();

		/// <summary>The cool-downs still running, by key; expired ones are dropped first.</summary>
		public Dictionary<string, PictureTimer> TimerLocks
		{
			get
			{
				List<string> expired = null;
				foreach (KeyValuePair<string, PictureTimer> pair in m_TimerLocks)
				{
					if (pair.Value.IsExpired)
					{
						(expired ??= new List<string>()).Add(pair.Key);
					}
				}
				if (expired != null)
				{
					foreach (string key in expired)
					{
						m_TimerLocks.Remove(key);
					}
				}
				return m_TimerLocks;
			}
		}

		/// <summary>Starts (or restarts) a cool-down of interval seconds under key.</summary>
		public void AddTimer(string key, float interval)
		{
			m_TimerLocks[key] = new PictureTimer(interval);
		}

		/// <summary>The cool-down running under key, or null when there is none.</summary>
		public PictureTimer GetTimer(string key)
		{
			return TimerLocks.TryGetValue(key, out PictureTimer timer) ? timer : null;
		}

		/// <summary>
		/// Uploads a picture: asks the server for an upload slot, then puts the PNG there. The
		/// callback gets whether it worked and the picture's id.
		/// </summary>
		public void UploadImage(WebServices.MediaImageType type, Texture2D texture, Action<bool, string> callback)
		{
			byte[] raw = texture.EncodeToPNG();
			WebServices.UploadMedia(type, raw, request =>
			{
				if (request == null
					|| !request.ResponseData.GetValidEntry("image_id", out string imageId)
					|| !(request.ResponseData.GetValidEntry("url", out string url) || request.ResponseData.GetValidEntry("uri", out url)))
				{
					callback?.Invoke(false, null);
					return;
				}
				PutImage(url, raw, imageId, callback).Forget();
			});
		}

		private static async UniTaskVoid PutImage(string url, byte[] raw, string imageId, Action<bool, string> callback)
		{
			using (UnityWebRequest put = UnityWebRequest.Put(url, raw))
			{
				put.SetRequestHeader("Content-Type", "image/png");
				await put.SendWebRequest();
				bool success = put.result == UnityWebRequest.Result.Success;
				callback?.Invoke(success, success ? imageId : null);
			}
		}

		/// <summary>
		/// Deletes one of the player's pictures; the task (and the callback) tell whether the server
		/// deleted it.
		/// </summary>
		public static UniTask<bool> DeleteImage(string imageId, Action<bool> callback = null)
		{
			var source = new UniTaskCompletionSource<bool>();
			IWebRequest request = WebServices.DeleteMedia(imageId);
			request.OnFinished += lRequest =>
			{
				bool success = lRequest.ResponseStatus == eResponseStatus.Successful;
				if (!success)
				{
					LogService.LogWarning("Deleting picture " + imageId + " failed: " + lRequest.ResponseStatus);
				}
				callback?.Invoke(success);
				source.TrySetResult(success);
			};
			return source.Task;
		}

		/// <summary>
		/// As the static DeleteImage, for the callers that reach it through the service
		/// (Services.PhotoServiceManager): a call on the type takes the static one, a call on the
		/// instance this one.
		/// </summary>
		public UniTask<bool> DeleteImage(string imageId)
		{
			return DeleteImage(imageId, null);
		}

		/// <summary>Frees a picture the service handed out.</summary>
		public void ReleaseMediaEntry(Texture2D texture)
		{
			if (texture != null)
			{
				UnityEngine.Object.Destroy(texture);
			}
		}

		public void IncrementScreenshotsTakenCount(State_PhotoSnapshot.ePhotoState state)
		{
			Increment(ScreenshotsTakenKey + state);
		}

		public void IncrementScreenshotsSharedCount()
		{
			Increment(ScreenshotsSharedKey);
		}

		public void IncrementScreenshotsSavedCount()
		{
			Increment(ScreenshotsSavedKey);
		}

		private static void Increment(string key)
		{
			PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
		}

		/// <summary>
		/// Crops a picture to fill an area of the given size without stretching: the image's uv
		/// rectangle keeps the middle of the texture at the area's aspect (a wide picture in a
		/// square loses its sides, a tall one its top and bottom).
		/// </summary>
		public static void FitTextureUsingCroppedUV(GARRAREX.UI.Components.GARRAREXImage image, Texture2D texture, Vector2 size)
		{
			if (image == null || texture == null || texture.height <= 0 || size.x <= 0f || size.y <= 0f)
			{
				return;
			}
			float textureAspect = (float)texture.width / texture.height;
			float areaAspect = size.x / size.y;
			if (textureAspect > areaAspect)
			{
				float width = areaAspect / textureAspect;
				image.uvRect = new Rect((1f - width) * 0.5f, 0f, width, 1f);
			}
			else
			{
				float height = textureAspect / areaAspect;
				image.uvRect = new Rect(0f, (1f - height) * 0.5f, 1f, height);
			}
		}

		/// <summary>
		/// Loads the pictures with these ids (uploaded images, WebP); the callback gets each id
		/// with its texture, or null when it could not be loaded. owner is the object that shows
		/// them (a destroyed owner no longer hears of them).
		/// </summary>
		public void GetImages(List<string> imageIds, PicSizeRequested size, object owner, Action<string, Texture2D> callback)
		{
			foreach (string imageId in imageIds)
			{
				if (string.IsNullOrEmpty(imageId))
				{
					callback?.Invoke(imageId, null);
					continue;
				}
				WebPImage image = new WebPImage(global::Globals.ImageContentURL(imageId));
				image.LoadImage((success, loaded) =>
				{
					if (owner is UnityEngine.Object unityOwner && unityOwner == null)
					{
						return;
					}
					callback?.Invoke(imageId, success ? loaded.Texture : null);
				});
			}
		}

		/// <summary>Loads each space's snapshot (its header's snapshotUuid), as GetImages does.</summary>
		public void GetSpaceSnapshots(List<HeaderData> headers, PicSizeRequested size, object owner, Action<HeaderData, Texture2D> callback)
		{
			foreach (HeaderData header in headers)
			{
				GetImages(new List<string> { header?.snapshotUuid }, size, owner, (id, texture) => callback?.Invoke(header, texture));
			}
		}

		/// <summary>Loads each area's snapshot (its header's snapshotUuid), as GetImages does.</summary>
		public void GetSpaceSnapshots(List<Area> areas, PicSizeRequested size, object owner, Action<Area, Texture2D> callback)
		{
			foreach (Area area in areas)
			{
				GetImages(new List<string> { area?.header?.snapshotUuid }, size, owner, (id, texture) => callback?.Invoke(area, texture));
			}
		}

		/// <summary>
		/// Tells the actors that announced photo-mode hints that the player used photo mode: one
		/// "nop" action per hint, carrying the hint as its m_Ref (as purchase hints are answered).
		/// </summary>
		public void TriggerPhotoModeHintRefs()
		{
			if (!Services.Ref.LifeClient.Exists || Services.LifeClient.LiveAvatar == null)
			{
				return;
			}
			foreach (string hintRef in m_PhotoModeHints)
			{
				Services.LifeClient.LiveAvatar.QueueAction(false, new LifeAction { m_Action = "nop", m_Ref = hintRef });
			}
		}

		/// <summary>Adds a photo-mode hint an actor of the scene announced; each is kept once.</summary>
		public void AddPhotoModeHint(string hintRef)
		{
			if (!m_PhotoModeHints.Contains(hintRef))
			{
				m_PhotoModeHints.Add(hintRef);
			}
		}

		public void RemovePhotoModeHint(string hintRef)
		{
			m_PhotoModeHints.Remove(hintRef);
		}

		public void RemovePhotoModeHints(IEnumerable<string> hintRefs)
		{
			foreach (string hintRef in hintRefs)
			{
				m_PhotoModeHints.Remove(hintRef);
			}
		}
	}
}
