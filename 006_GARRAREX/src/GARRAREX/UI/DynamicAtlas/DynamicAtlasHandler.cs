/*
 * Packs images, textures, sprites and downloaded or zip-stored pictures into shared atlas
 * textures, keeping one list of atlases per texture format. Each add tries the atlases of the
 * matching format in order and creates a new one only when all report OutOfSpace and the atlas cap
 * allows it. Finished segments are cached by their source key (object, URL or zip/path pair) until
 * the segment is released, and in-flight loads are cached by the same key so repeated requests
 * share one ImageLoadTask. Callers add or load images, then call Apply to upload dirty atlases;
 * Repack compacts and shrinks them, and Reset or Dispose cancel pending loads and free the
 * atlases.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Data.Resources;
using GARRAREX.Graphics;
using Image = GARRAREX.Graphics.WebP.Image;
using Unity.SharpZipLib.Zip;
using UnityEngine;

namespace GARRAREX.UI.DynamicAtlas
{
	public class DynamicAtlasHandler<T> where T : class, IDynamicAtlasSegment, new()
	{
		public class ImageLoadTask
		{
			/// <summary>
			/// Turns the loaded image into a segment; it is null for tasks created from an already
			/// cached segment.
			/// </summary>
			private readonly Func<Image, T> m_OnImageLoaded;

			private ImageLoader m_Loader;

			private T m_Segment;

			public bool Success
			{
				get;
				private set;
			}

			public bool Complete
			{
				get;
				private set;
			}

			public bool Disposed
			{
				get;
				private set;
			}

			public event Action<ImageLoadTask> OnTaskFinished;

			public T Get()
			{
				return m_Segment;
			}

			/// <summary>
			/// Disposing before the load ends still completes the task once, passing a null image
			/// to the segment callback, but OnTaskFinished is not raised because Disposed is
			/// already true.
			/// </summary>
			public void Dispose()
			{
				if (!Disposed)
				{
					Disposed = true;
					m_Loader?.Dispose();
					OnImageLoaded(m_Loader);
				}
			}

			/// <summary>
			/// The Complete guard makes this run once, whether the loader finishes or Dispose gets
			/// there first. A failed or disposed load passes null on, so Success is false.
			/// </summary>
			private void OnImageLoaded(ImageLoader loader)
			{
				if (!Complete)
				{
					Complete = true;
					Image arg = ((loader.Success && !Disposed) ? loader.Get() : null);
					m_Segment = m_OnImageLoaded?.Invoke(arg);
					Success = m_Segment != null;
					if (!Disposed)
					{
						this.OnTaskFinished?.Invoke(this);
					}
				}
			}

			private ImageLoadTask(Func<Image, T> onImageLoaded, Action<ImageLoadTask> onTaskFinished)
			{
				m_OnImageLoaded = onImageLoaded;
				this.OnTaskFinished = onTaskFinished;
			}

			~ImageLoadTask()
			{
				Dispose();
			}

			/// <summary>
			/// The loader may call OnImageLoaded before Create returns, so callers check Complete
			/// on the returned task before treating it as pending.
			/// </summary>
			public static ImageLoadTask Create(string url, ImageOptions options, TextureFormat? format, Func<Image, T> onImageLoaded, Action<ImageLoadTask> onTaskFinished)
			{
				ImageLoadTask imageLoadTask = new ImageLoadTask(onImageLoaded, onTaskFinished);
				imageLoadTask.m_Loader = ImageLoader.Create(url, imageLoadTask.OnImageLoaded, options, format);
				return imageLoadTask;
			}

			public static ImageLoadTask Create(ZipFile zipFile, string path, TextureFormat? format, Func<Image, T> onImageLoaded, Action<ImageLoadTask> onTaskFinished)
			{
				ImageLoadTask imageLoadTask = new ImageLoadTask(onImageLoaded, onTaskFinished);
				imageLoadTask.m_Loader = ImageLoader.Create(zipFile, path, imageLoadTask.OnImageLoaded, format);
				return imageLoadTask;
			}

			/// <summary>
			/// Wraps an already cached segment: the task is complete from the start and the
			/// callback runs synchronously, before the task is returned.
			/// </summary>
			public static ImageLoadTask Create(T segment, Action<ImageLoadTask> onTaskFinished)
			{
				ImageLoadTask imageLoadTask = new ImageLoadTask(null, onTaskFinished)
				{
					m_Segment = segment,
					Complete = true,
					Success = (segment != null)
				};
				imageLoadTask.OnTaskFinished?.Invoke(imageLoadTask);
				return imageLoadTask;
			}
		}

		protected readonly TextureFormat? m_TextureFormat;

		private readonly Vector2? m_FixedSegmentSize;

		/// <summary>
		/// Atlases grouped by texture format; an image only ever goes into atlases of its own
		/// format.
		/// </summary>
		private readonly Dictionary<TextureFormat, List<DynamicAtlas<T>>> m_AtlasLists = new Dictionary<TextureFormat, List<DynamicAtlas<T>>>(1);

		/// <summary>
		/// Source key to finished segment; keys are Image, Texture2D or Sprite objects, URL
		/// strings, or (ZipFile, path) tuples.
		/// </summary>
		private readonly Dictionary<object, T> m_SegmentRef = new Dictionary<object, T>();

		private readonly Dictionary<object, ImageLoadTask> m_LoadingTasks = new Dictionary<object, ImageLoadTask>();

		private readonly string m_AtlasName;

		private readonly int[] m_AtlasSizes;

		private readonly int m_MaximumAtlasCount;

		/// <summary>
		/// Set by any add or repack so Apply can skip the upload when nothing changed.
		/// </summary>
		private bool m_IsDirty;

		/// <summary>
		/// While true, load callbacks return null without touching m_LoadingTasks, so disposing
		/// tasks inside a foreach over that dictionary cannot modify it mid-loop.
		/// </summary>
		private bool m_CancellingRequests;

		private int m_AtlasCount;

		/// <summary>
		/// The last entry of m_AtlasSizes is taken as the largest size; images wider or taller than
		/// it are rejected before any atlas is touched.
		/// </summary>
		private int MaxAtlasSize => m_AtlasSizes[m_AtlasSizes.Length - 1];

		public string AtlasName => m_AtlasName;

		public int AtlasCount => m_AtlasCount;

		public int MaximumAtlasCount => m_MaximumAtlasCount;

		public int[] AtlasSizes => m_AtlasSizes;

		public Vector2? FixedSegmentSize => m_FixedSegmentSize;

		public DynamicAtlasHandler(string atlasName, int[] atlasSizes, Vector2? fixedSegmentSegmentSize = null, int maximumAtlasCount = 0, TextureFormat? textureFormat = null)
		{
			m_AtlasName = atlasName;
			m_AtlasSizes = atlasSizes;
			m_FixedSegmentSize = fixedSegmentSegmentSize;
			m_MaximumAtlasCount = maximumAtlasCount;
			m_TextureFormat = textureFormat;
			// ETC2_RGBA8 falls back to RGBA4444 when the device does not support it; any other
			// requested format is kept as given.
			if (m_TextureFormat.HasValue && m_TextureFormat == TextureFormat.ETC2_RGBA8 && !SystemInfo.SupportsTextureFormat(m_TextureFormat.Value))
			{
				m_TextureFormat = TextureFormat.RGBA4444;
			}
		}

		~DynamicAtlasHandler()
		{
			Dispose();
		}

		/// <summary>
		/// Uses the handler's fixed format if set, otherwise the image's own. Adding the same Image
		/// object again returns its cached segment instead of a second copy.
		/// </summary>
		public T AddImage(Image image, string uid = null)
		{
			if (image == null || (image.m_Width > MaxAtlasSize || image.m_Height > MaxAtlasSize))
			{
				return null;
			}
			if (m_SegmentRef.TryGetValue(image, out var segment))
			{
				return segment;
			}
			return AddImage(m_TextureFormat ?? image.m_Format, (DynamicAtlas<T> atlas) => AddImage(atlas, image, uid), image);
		}

		public T AddImage(Texture2D texture, string uid = null)
		{
			if (texture == null || !texture.isReadable || (texture.width > MaxAtlasSize || texture.height > MaxAtlasSize))
			{
				return null;
			}
			if (m_SegmentRef.TryGetValue(texture, out var segment))
			{
				return segment;
			}
			return AddImage(m_TextureFormat ?? texture.format, (DynamicAtlas<T> atlas) => AddImage(atlas, texture, uid), texture);
		}

		public T AddImage(Sprite sprite, string uid = null)
		{
			if (sprite == null || !sprite.texture.isReadable || (sprite.texture.width > MaxAtlasSize || sprite.texture.height > MaxAtlasSize))
			{
				return null;
			}
			if (m_SegmentRef.TryGetValue(sprite, out var segment))
			{
				return segment;
			}
			return AddImage(m_TextureFormat ?? sprite.texture.format, (DynamicAtlas<T> atlas) => AddImage(atlas, sprite, uid), sprite);
		}

		/// <summary>
		/// The (zipFile, filePath) value tuple compares by its components, so repeat requests for
		/// the same entry reuse the cached segment or join the pending task's callbacks.
		/// </summary>
		public ImageLoadTask LoadPVR(ZipFile zipFile, string filePath, Action<ImageLoadTask> callback, string uid = null)
		{
			var key = (zipFile, filePath);
			if (m_SegmentRef.TryGetValue(key, out var segment))
			{
				return ImageLoadTask.Create(segment, callback);
			}
			if (m_LoadingTasks.TryGetValue(key, out var loadTask))
			{
				loadTask.OnTaskFinished += callback;
				return loadTask;
			}
			loadTask = ImageLoadTask.Create(zipFile, filePath, m_TextureFormat, (Image image) => OnLoadPVR(image), callback);
			// A load that finished synchronously is not registered, because its callback has
			// already run.
			if (!loadTask.Complete)
			{
				m_LoadingTasks.Add(key, loadTask);
			}
			return loadTask;
			T OnLoadPVR(Image image)
			{
				// During Reset or Dispose the key is left in place; those methods clear the whole
				// dictionary after their loop.
				if (m_CancellingRequests)
				{
					return null;
				}
				m_LoadingTasks.Remove(key);
				if (image == null || (image.m_Width > MaxAtlasSize || image.m_Height > MaxAtlasSize))
				{
					return null;
				}
				return AddImage(image.m_Format, (DynamicAtlas<T> atlas) => AddImage(atlas, image, uid), key);
			}
		}

		/// <summary>
		/// Same caching rules as LoadPVR, keyed by the URL string.
		/// </summary>
		public ImageLoadTask LoadUrl(string url, Action<ImageLoadTask> callback, ImageOptions options = null, string uid = null)
		{
			if (m_SegmentRef.TryGetValue(url, out var segment))
			{
				return ImageLoadTask.Create(segment, callback);
			}
			if (m_LoadingTasks.TryGetValue(url, out var loadTask))
			{
				loadTask.OnTaskFinished += callback;
				return loadTask;
			}
			loadTask = ImageLoadTask.Create(url, options, m_TextureFormat, (Image image) => OnLoadUrl(image), callback);
			if (!loadTask.Complete)
			{
				m_LoadingTasks.Add(url, loadTask);
			}
			return loadTask;
			T OnLoadUrl(Image image)
			{
				if (m_CancellingRequests)
				{
					return null;
				}
				m_LoadingTasks.Remove(url);
				if (image == null || (image.m_Width > MaxAtlasSize || image.m_Height > MaxAtlasSize))
				{
					return null;
				}
				return AddImage(image.m_Format, (DynamicAtlas<T> atlas) => AddImage(atlas, image, uid), url);
			}
		}

		/// <summary>
		/// Delegates to LoadUrl, so thumbnails are cached and deduplicated by their URL.
		/// </summary>
		public ImageLoadTask LoadItemThumbnail(Inventory.Interfaces.IThumbnailItem item, Action<ImageLoadTask> callback, ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR, ImageOptions options = null, string uid = null)
		{
			return LoadUrl(item.GetThumbnailURL(size), callback, options, uid);
		}

		public ImageLoadTask LoadItemThumbnail(BrandItem item, Action<ImageLoadTask> callback, string uid = null)
		{
			string thumbnailURL = item.GetThumbnailURL();
			ImageOptions imageOptions = item.GetImageOptions();
			return LoadUrl(thumbnailURL, callback, imageOptions, uid);
		}

		/// <summary>
		/// Only finds loads still in flight; completed loads have been removed from m_LoadingTasks.
		/// </summary>
		public bool TryGetImageLoadTask(string url, out ImageLoadTask task)
		{
			return m_LoadingTasks.TryGetValue(url, out task);
		}

		public bool TryGetImageLoadTask(ShopItem item, out ImageLoadTask task, ShopItem.ThumbnailSize size = ShopItem.ThumbnailSize.REGULAR)
		{
			string thumbnailURL = item.GetThumbnailURL(size);
			return m_LoadingTasks.TryGetValue(thumbnailURL, out task);
		}

		/// <summary>
		/// The atlas at index across all formats (in the order the formats were first used), or
		/// null past the last one.
		/// </summary>
		public DynamicAtlas<T> GetAtlas(int index)
		{
			foreach (List<DynamicAtlas<T>> atlases in m_AtlasLists.Values)
			{
				if (index < atlases.Count)
				{
					return atlases[index];
				}

				index -= atlases.Count;
			}

			return null;
		}

		public bool TryGetImageLoadTask(ZipFile zipFile, string url, out ImageLoadTask task)
		{
			return m_LoadingTasks.TryGetValue((zipFile, url), out task);
		}

		/// <summary>
		/// Uploads every atlas of every format, but only if something was added or repacked since
		/// the last call.
		/// </summary>
		public void Apply()
		{
			if (!m_IsDirty)
			{
				return;
			}
			foreach (KeyValuePair<TextureFormat, List<DynamicAtlas<T>>> atlasList in m_AtlasLists)
			{
				List<DynamicAtlas<T>> atlases = atlasList.Value;
				for (int i = 0; i < atlases.Count; i++)
				{
					atlases[i].Apply();
				}
			}
			m_IsDirty = false;
		}

		public void Repack()
		{
			// The list of migrated segments is only created when there is more than one atlas
			// across all formats.
			List<T> tmpMigratedSegments = ((m_AtlasCount > 1) ? new List<T>() : null);
			foreach (KeyValuePair<TextureFormat, List<DynamicAtlas<T>>> atlasList in m_AtlasLists)
			{
				List<DynamicAtlas<T>> atlases = atlasList.Value;
				if (atlases == null)
				{
					continue;
				}
				// With a fixed segment size every slot is the same size, so the per-atlas repack
				// is skipped.
				if (!m_FixedSegmentSize.HasValue)
				{
					for (int i = 0; i < atlases.Count; i++)
					{
						atlases[i].Repack();
					}
				}
				// Works from the last atlas backwards, merging it into each earlier atlas in turn
				// and reporting every moved segment through OnSegmentMigrated.
				for (int sourceIndex = atlases.Count - 1; sourceIndex > 0; sourceIndex--)
				{
					DynamicAtlas<T> sourceAtlas = atlases[sourceIndex];
					for (int j = 0; j < sourceIndex; j++)
					{
						DynamicAtlas<T> targetAtlas = atlases[j];
						tmpMigratedSegments?.Clear();
						DynamicAtlas<T>.Merge(sourceAtlas, targetAtlas, tmpMigratedSegments);
						if (tmpMigratedSegments != null)
						{
							for (int k = 0; k < tmpMigratedSegments.Count; k++)
							{
								OnSegmentMigrated(sourceAtlas, targetAtlas, tmpMigratedSegments[k]);
							}
						}
						// An emptied atlas is destroyed. The break is needed because atlases[sourceIndex] no
						// longer refers to it.
						if (sourceAtlas.GetActiveSpace() == 0)
						{
							sourceAtlas.Dispose();
							atlases.RemoveAt(sourceIndex);
							OnAtlasDestroyed(sourceAtlas);
							m_AtlasCount--;
							break;
						}
					}
				}
				// Shrinks each atlas to the smallest size that fits: with SizeIndex 2 it tries
				// Resize(0), then Resize(1), stopping at the first that succeeds and keeping size
				// 2 if neither does.
				for (int l = 0; l < atlases.Count; l++)
				{
					for (int m = 0, sizeIndex = atlases[l].SizeIndex; m < sizeIndex && !atlases[l].Resize(m); m++)
					{
					}
				}
				m_IsDirty = true;
			}
		}

		/// <summary>
		/// Does nothing when no atlas exists. Otherwise it cancels pending loads, drops all cached
		/// segments, disposes every atlas except the first of each format, and clears that first
		/// one for reuse.
		/// </summary>
		public void Reset()
		{
			if (AtlasCount < 1)
			{
				return;
			}
			if (m_LoadingTasks != null)
			{
				m_CancellingRequests = true;
				foreach (KeyValuePair<object, ImageLoadTask> loadingTask in m_LoadingTasks)
				{
					loadingTask.Value?.Dispose();
				}
				m_LoadingTasks.Clear();
			}
			m_SegmentRef?.Clear();
			if (m_AtlasLists != null)
			{
				foreach (KeyValuePair<TextureFormat, List<DynamicAtlas<T>>> atlasList in m_AtlasLists)
				{
					List<DynamicAtlas<T>> atlases = atlasList.Value;
					if (atlases == null)
					{
						continue;
					}
					for (int i = atlases.Count - 1; i > 0; i--)
					{
						atlases[i].Dispose();
						OnAtlasDestroyed(atlases[i]);
						atlases.RemoveAt(i);
						m_AtlasCount--;
					}
					if (atlases.Count > 0)
					{
						atlases[0].Reset();
					}
					m_IsDirty = true;
				}
			}
			m_CancellingRequests = false;
		}

		/// <summary>
		/// Unlike Reset, this frees every atlas and the per-format lists, so the next add starts
		/// from nothing.
		/// </summary>
		public void Dispose()
		{
			m_CancellingRequests = true;
			foreach (KeyValuePair<object, ImageLoadTask> loadingTask in m_LoadingTasks)
			{
				loadingTask.Value?.Dispose();
			}
			m_LoadingTasks.Clear();
			m_SegmentRef.Clear();
			foreach (KeyValuePair<TextureFormat, List<DynamicAtlas<T>>> atlasList in m_AtlasLists)
			{
				List<DynamicAtlas<T>> atlases = atlasList.Value;
				for (int i = atlases.Count - 1; i >= 0; i--)
				{
					atlases[i].Dispose();
					OnAtlasDestroyed(atlases[i]);
				}
			}
			m_AtlasLists.Clear();
			m_AtlasCount = 0;
			m_CancellingRequests = false;
		}

		/// <summary>
		/// Fraction of total atlas capacity in use across all formats, e.g. 300 active out of 1200
		/// gives 0.25; 0 when there is no capacity.
		/// </summary>
		public float GetActiveRatio()
		{
			int activeSpace = 0;
			int fullCapacity = 0;
			foreach (KeyValuePair<TextureFormat, List<DynamicAtlas<T>>> atlasList in m_AtlasLists)
			{
				List<DynamicAtlas<T>> atlases = atlasList.Value;
				for (int i = 0; i < atlases.Count; i++)
				{
					activeSpace += atlases[i].GetActiveSpace();
					fullCapacity += atlases[i].GetFullCapacity();
				}
			}
			if (fullCapacity <= 0)
			{
				return 0f;
			}
			return (float)activeSpace / fullCapacity;
		}

		/// <summary>
		/// No-op hooks for subclasses to track atlas and segment lifetime.
		/// </summary>
		protected virtual void OnAtlasCreated(DynamicAtlas<T> atlas)
		{
		}

		protected virtual void OnAtlasDestroyed(DynamicAtlas<T> atlas)
		{
		}

		protected virtual void OnAtlasTextureRenewed(DynamicAtlas<T> atlas)
		{
		}

		protected virtual void OnSegmentAdded(DynamicAtlas<T> atlas, T segment)
		{
		}

		protected virtual void OnSegmentMigrated(DynamicAtlas<T> src, DynamicAtlas<T> dest, T segment)
		{
		}

		/// <summary>
		/// The loop runs one step past the last atlas, so index Count stands for a new atlas. For
		/// example, if atlases 0 and 1 report OutOfSpace, atlas 2 is created, unless the cap stops
		/// it, which ends the search with null.
		/// </summary>
		private T AddImage(TextureFormat format, Func<DynamicAtlas<T>, (TexturePage.eResult, T)> submitImage, object reference)
		{
			List<DynamicAtlas<T>> listWithFormat = GetListWithFormat(format);
			DynamicAtlas<T> dynamicAtlas = null;
			for (int i = 0; i <= listWithFormat.Count; i++)
			{
				if (i < listWithFormat.Count)
				{
					dynamicAtlas = listWithFormat[i];
				}
				else
				{
					dynamicAtlas = CreateAtlas(format, i);
					if (dynamicAtlas == null)
					{
						break;
					}
					listWithFormat.Add(dynamicAtlas);
					m_AtlasCount++;
				}
				var (result, segment) = submitImage(dynamicAtlas);
				switch (result)
				{
				case TexturePage.eResult.Success:
				{
					m_IsDirty = true;
					// reference is the caller's cache key. The release handler removes it, so a
					// later request for the same source adds the image again.
					m_SegmentRef.Add(reference, segment);
					segment.TextureSegment.OnReleasedEventHandler += delegate
					{
						m_SegmentRef.Remove(reference);
					};
					OnSegmentAdded(dynamicAtlas, segment);
					return segment;
				}
				// Any result other than Success or OutOfSpace stops the search; only OutOfSpace moves on
				// to the next atlas.
				default:
					return null;
				case TexturePage.eResult.OutOfSpace:
					break;
				}
			}
			return null;
		}

		private DynamicAtlas<T> CreateAtlas(TextureFormat format, int index)
		{
			// The cap counts atlases across all formats, and 0 means no cap: with a maximum of 3
			// and 3 atlases existing, 3 + 1 > 3 refuses creation.
			if (m_MaximumAtlasCount > 0 && m_AtlasCount + 1 > m_MaximumAtlasCount)
			{
				return null;
			}
			try
			{
				// The name combines the handler name, format and list index. A constructor
				// exception is logged and turned into a null result.
				DynamicAtlas<T> dynamicAtlas = new DynamicAtlas<T>($"{m_AtlasName}_{format}_{index}", m_AtlasSizes, format, m_FixedSegmentSize);
				dynamicAtlas.OnTextureRenewedEvent += OnAtlasTextureRenewed;
				OnAtlasCreated(dynamicAtlas);
				return dynamicAtlas;
			}
			catch (Exception)
			{
				LogService.LogError($"{GetType()}.CreateAtlas - Failed to create atlas!");
			}
			return null;
		}

		/// <summary>
		/// Lists are created lazily on first use of a format, but not while loads are being
		/// cancelled.
		/// </summary>
		protected List<DynamicAtlas<T>> GetListWithFormat(TextureFormat format)
		{
			if (m_AtlasLists.TryGetValue(format, out var atlases))
			{
				return atlases;
			}
			if (m_CancellingRequests)
			{
				return null;
			}
			atlases = new List<DynamicAtlas<T>>();
			m_AtlasLists.Add(format, atlases);
			return atlases;
		}

		/// <summary>
		/// Adapters turn the atlas's out-parameter result into a tuple, so the generic AddImage can
		/// take a single delegate for all three source types.
		/// </summary>
		private static (TexturePage.eResult, T) AddImage(DynamicAtlas<T> atlas, Image image, string uid)
		{
			TexturePage.eResult eResult;
			T item = atlas.AddImage(image, out eResult, uid);
			return (eResult, item);
		}

		private static (TexturePage.eResult, T) AddImage(DynamicAtlas<T> atlas, Texture2D image, string uid)
		{
			TexturePage.eResult eResult;
			T item = atlas.AddImage(image, out eResult, uid);
			return (eResult, item);
		}

		private static (TexturePage.eResult, T) AddImage(DynamicAtlas<T> atlas, Sprite image, string uid)
		{
			TexturePage.eResult eResult;
			T item = atlas.AddImage(image, out eResult, uid);
			return (eResult, item);
		}
	}
}
