/*
 * Loads one texture from its URL through the resource manager and shares it among the owners that
 * register through GetImage, handing out a placeholder texture until the load succeeds. Callers
 * that arrive during a load are queued and called back together when it finishes. The texture is
 * unloaded once the last owner releases it through ReleaseThumbnailLock, and a load that finishes
 * after every owner has left is unloaded at once instead of kept.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Cysharp.Text;

namespace Ugc
{
	public class ImageLoader
	{
		public ImageLoader(string url) { Url = url; }
		public readonly string Url;
		public bool IsLoaded => _image != null;

		public Texture2D Image => _image != null ? _image : Core.Utils.PlaceholderTexture;

		private readonly List<object> _owners = new List<object>();

		private static readonly ImageOptions _imageOptions;
		/// <summary>
		/// Builds the shared options once for all loaders: a dedicated thumbnail cache, plus a
		/// reduced colour range and half scale when the matching configuration keys are true.
		/// </summary>
		static ImageLoader()
		{
			_imageOptions = ImageOptions.Default().SetCustomCache("asset_thumbnail") as ImageOptions;
			bool reducedRange;
			if (Services.Configuration.GetValue("asset_thumbnails.reduced_color_range", out reducedRange) && reducedRange)
			{
				_imageOptions?.SetColorRangeHint(ImageOptions.ColorRange.REDUCED);
			}
			bool reducedScale;
			if (Services.Configuration.GetValue("asset_thumbnails.reduced_scale", out reducedScale) && reducedScale)
			{
				_imageOptions?.SetScaleHint(ImageOptions.Scale.HALF);
			}
			_imageOptions?.SetBehaviour(ResourceOptions.Behaviour.NONE);
			_imageOptions?.SetAllChannelMask();
		}

		public void GetImage(object owner, Action onFinishedCallback, ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR)
		{
			if (owner == null) throw new Exception(ZString.Format("Attempted to get '{0}' image for an item without an owner!", Url));
			if (!_owners.Contains(owner))
			{
				_owners.Add(owner);
			}
			if (_image == null)
			{
				// While a load is running, the callback joins the queue instead of starting a
				// second request.
				if (_isLoading)
				{
					_loadCallbacks += onFinishedCallback;
					return;
				}
				LoadImage(onFinishedCallback);
				return;
			}
			onFinishedCallback.AttemptInvoke();
		}

		private void LoadImage(Action callback)
		{
			// The placeholder URL is never requested; the callback runs at once, and Image keeps
			// returning the placeholder texture.
			if (Url != "avacraft://placeholder")
			{
				_isLoading = true;
				_loadCallbacks = callback;
				Services.ResourceManager.Get(Url, _imageOptions, result =>
				{
					_isLoading = false;
					if (result.IsSuccess)
					{
						// If every owner released during the load, the texture is unloaded instead
						// of kept, because no owner is left to release it later.
						if (_owners.Count > 0)
						{
							_image = result.Get();
							_image.wrapMode = TextureWrapMode.Clamp;
						}
						else
						{
							Services.ResourceManager.Unload(result.Get());
						}
					}
					else
					{
						LogService.LogError(ZString.Format("Unable to load image '{0}'. Falling back to default.", Url));
					}
					// The queue is taken and cleared before invoking, so a callback that calls
					// GetImage after a failed load starts a new queue that the clearing does not
					// wipe.
					var callbacks = _loadCallbacks;
					_loadCallbacks = null;
					callbacks.AttemptInvoke();
				});
			}
			else
			{
				callback.AttemptInvoke();
			}
		}

		public void ReleaseThumbnailLock(object owner)
		{
			if (owner == null) return;
			var startingOwnerCount = _owners.Count;
			_owners.Remove(owner);

			var ownerRemoved = _owners.Count != startingOwnerCount;

			// If the last owner leaves while a load is running, ForceUnload finds no image; the
			// load result is then unloaded in LoadImage because the owner count is zero.
			if (ownerRemoved && _owners.Count <= 0)
			{
				ForceUnload();
			}
			else if (!ownerRemoved && _image != null)
			{
				LogService.LogWarning(ZString.Format("ImageLoader: Attempted to release lock on image '{0}' but owner '{1}' didn't previously obtain one. use IsLockedBy(Owner) to avoid this.", Url, owner.GetType().Name));
			}
		}

		private void ForceUnload()
		{
			if (_image != null)
			{
				if (Services.Ref.ResourceManager.Exists)
				{
					Services.ResourceManager.Unload(_image);
				}
				_image = null;
			}
			_owners.Clear();
		}

		public bool IsLockedBy(object owner)
		{
			return owner != null && _owners.Contains(owner);
		}
		
		private Texture2D _image;
		private bool _isLoading;
		private Action _loadCallbacks;
	}
}
