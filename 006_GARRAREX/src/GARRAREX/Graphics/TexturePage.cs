using System;
using System.Collections.Generic;
using UnityEngine;
using DecodedImage = GARRAREX.Graphics.WebP.Image;

namespace GARRAREX.Graphics
{
	/// <summary>
	/// A square atlas texture that images are packed into, row by row (shelves as tall as their
	/// tallest image, one pixel apart). Each image gets a TextureSegment, found again by its uid.
	/// Repack drops the inactive segments and packs the rest anew; Resize changes the side, keeping
	/// the segments that still fit when asked to. Apply uploads the pixels and tells each changed
	/// segment. With a fixed segment size every image takes a cell of that size.
	/// </summary>
	public sealed class TexturePage
	{
		public enum eResult
		{
			Success,
			OutOfSpace,
			InvalidImage,
			FormatMismatch
		}

		private const int Padding = 1;

		private readonly string m_Name;
		private readonly Dictionary<string, TextureSegment> m_Segments = new Dictionary<string, TextureSegment>();
		private int m_Size;
		private int m_ShelfX;
		private int m_ShelfY;
		private int m_ShelfHeight;

		public event Action<Texture2D> OnTextureChangedEvent;

		public TexturePage(string lName, int lSize, TextureFormat lFormat)
		{
			m_Name = lName;
			TextureFormat = lFormat;
			m_Size = lSize;
			TextureHandle = NewTexture(lSize);
		}

		public TexturePage(string lName, int lSize, TextureFormat lFormat, Vector2 lFixedSegmentSize)
			: this(lName, lSize, lFormat)
		{
			FixedSegmentSize = lFixedSegmentSize;
		}

		public Texture2D TextureHandle { get; private set; }

		public TextureFormat TextureFormat { get; }

		public Vector2? FixedSegmentSize { get; }

		public eResult UploadSubImage(string lUid, Texture2D lTexture, out TextureSegment lSegment)
		{
			lSegment = null;
			if (lTexture == null)
			{
				return eResult.InvalidImage;
			}
			return Upload(lUid, lTexture.width, lTexture.height, lTexture.GetPixels(), out lSegment);
		}

		public eResult UploadSubImage(string lUid, Sprite lSprite, out TextureSegment lSegment)
		{
			lSegment = null;
			if (lSprite == null || lSprite.texture == null)
			{
				return eResult.InvalidImage;
			}
			Rect lRect = lSprite.textureRect;
			int lWidth = Mathf.RoundToInt(lRect.width);
			int lHeight = Mathf.RoundToInt(lRect.height);
			return Upload(lUid, lWidth, lHeight, lSprite.texture.GetPixels(Mathf.RoundToInt(lRect.x), Mathf.RoundToInt(lRect.y), lWidth, lHeight), out lSegment);
		}

		public eResult UploadSubImage(string lUid, DecodedImage lImage, out TextureSegment lSegment)
		{
			lSegment = null;
			if (lImage == null)
			{
				return eResult.InvalidImage;
			}
			if (lImage.m_Format != TextureFormat)
			{
				return eResult.FormatMismatch;
			}
			var lTexture = new Texture2D(lImage.m_Width, lImage.m_Height, lImage.m_Format, false);
			lTexture.LoadRawTextureData(lImage.m_Data.GetPtr(), lImage.m_Data.GetCapcity());
			eResult lResult = Upload(lUid, lImage.m_Width, lImage.m_Height, lTexture.GetPixels(), out lSegment);
			UnityEngine.Object.Destroy(lTexture);
			return lResult;
		}

		/// <summary>
		/// Moves the segment with its pixels from its page into lDestination; the segment object is
		/// kept, so its users follow it.
		/// </summary>
		public static eResult MigrateSegment(TexturePage lDestination, TextureSegment lSegment)
		{
			TexturePage lSource = lSegment?.TexturePage;
			if (lSource == null || lDestination == null)
			{
				return eResult.InvalidImage;
			}
			if (lDestination.TextureFormat != lSource.TextureFormat)
			{
				return eResult.FormatMismatch;
			}
			Rect lRegion = lSegment.Region;
			int lWidth = (int)lRegion.width;
			int lHeight = (int)lRegion.height;
			if (!lDestination.TryPlace(lWidth, lHeight, out RectInt lPlace))
			{
				return eResult.OutOfSpace;
			}
			Color[] lPixels = lSource.TextureHandle.GetPixels((int)lRegion.x, (int)lRegion.y, lWidth, lHeight);
			lDestination.TextureHandle.SetPixels(lPlace.x, lPlace.y, lWidth, lHeight, lPixels);
			lSource.m_Segments.Remove(lSegment.Uid);
			lDestination.m_Segments[lSegment.Uid] = lSegment;
			lSegment.TexturePage = lDestination;
			lSegment.Region = new Rect(lPlace.x, lPlace.y, lWidth, lHeight);
			lSegment.m_Dirty.Texture = true;
			lSegment.m_Dirty.UV = true;
			return eResult.Success;
		}

		/// <summary>
		/// Lets the inactive segments go and packs the others again from the corner; false when they
		/// no longer fit, which cannot happen on the same side, so it is true.
		/// </summary>
		public bool Repack()
		{
			return Rebuild(m_Size, true);
		}

		/// <summary>
		/// A new side: with lKeepContent the active segments are packed into the new texture (false,
		/// and nothing changed, when they do not fit), else every segment is let go. lReleaseInactive
		/// also drops the inactive ones when keeping the content.
		/// </summary>
		public bool Resize(int lSize, bool lKeepContent, bool lReleaseInactive = true)
		{
			if (lSize <= 0)
			{
				return false;
			}
			if (!lKeepContent)
			{
				ReleaseAll();
				ReplaceTexture(NewTexture(lSize), lSize);
				return true;
			}
			return Rebuild(lSize, lReleaseInactive);
		}

		/// <summary>
		/// Uploads the texture and tells each changed segment.
		/// </summary>
		public void Apply()
		{
			TextureHandle.Apply(false, false);
			foreach (TextureSegment lSegment in new List<TextureSegment>(m_Segments.Values))
			{
				lSegment.ApplyChanges();
			}
		}

		public void Destroy()
		{
			ReleaseAll();
			if (TextureHandle != null)
			{
				UnityEngine.Object.Destroy(TextureHandle);
				TextureHandle = null;
			}
		}

		/// <summary>
		/// Pixels taken by active segments.
		/// </summary>
		public int GetActiveSpace()
		{
			int lSpace = 0;
			foreach (TextureSegment lSegment in m_Segments.Values)
			{
				if (lSegment.IsActive)
				{
					lSpace += (int)(lSegment.Region.width * lSegment.Region.height);
				}
			}
			return lSpace;
		}

		public int GetFullCapacity()
		{
			return m_Size * m_Size;
		}

		/// <summary>
		/// Pixels not yet handed out: what lies beyond the current shelf and below it.
		/// </summary>
		public int GetRemainingCapacity()
		{
			int lBelow = Math.Max(0, m_Size - (m_ShelfY + m_ShelfHeight)) * m_Size;
			int lBeside = Math.Max(0, m_Size - m_ShelfX) * m_ShelfHeight;
			return lBelow + lBeside;
		}

		private eResult Upload(string lUid, int lWidth, int lHeight, Color[] lPixels, out TextureSegment lSegment)
		{
			if (lWidth <= 0 || lHeight <= 0)
			{
				lSegment = null;
				return eResult.InvalidImage;
			}
			if (lUid != null && m_Segments.TryGetValue(lUid, out lSegment))
			{
				lSegment.IsActive = true;
				return eResult.Success;
			}
			lSegment = null;
			if (!TryPlace(lWidth, lHeight, out RectInt lPlace))
			{
				return eResult.OutOfSpace;
			}
			TextureHandle.SetPixels(lPlace.x, lPlace.y, lWidth, lHeight, lPixels);
			lSegment = new TextureSegment(lUid ?? Guid.NewGuid().ToString(), this)
			{
				Region = new Rect(lPlace.x, lPlace.y, lWidth, lHeight),
				LoadState = TextureSegment.eLoadState.LoadSucceeded
			};
			lSegment.m_Dirty.Texture = true;
			lSegment.m_Dirty.UV = true;
			lSegment.m_Dirty.LoadState = true;
			m_Segments[lSegment.Uid] = lSegment;
			return eResult.Success;
		}

		/// <summary>
		/// The next free place of the shelves for an image of that size (a fixed cell when the page
		/// has one).
		/// </summary>
		private bool TryPlace(int lWidth, int lHeight, out RectInt lPlace)
		{
			if (FixedSegmentSize.HasValue)
			{
				lWidth = Mathf.Max(lWidth, (int)FixedSegmentSize.Value.x);
				lHeight = Mathf.Max(lHeight, (int)FixedSegmentSize.Value.y);
			}
			lPlace = default(RectInt);
			if (lWidth > m_Size || lHeight > m_Size)
			{
				return false;
			}
			if (m_ShelfX + lWidth > m_Size)
			{
				m_ShelfY += m_ShelfHeight + Padding;
				m_ShelfX = 0;
				m_ShelfHeight = 0;
			}
			if (m_ShelfY + lHeight > m_Size)
			{
				return false;
			}
			lPlace = new RectInt(m_ShelfX, m_ShelfY, lWidth, lHeight);
			m_ShelfX += lWidth + Padding;
			m_ShelfHeight = Mathf.Max(m_ShelfHeight, lHeight);
			return true;
		}

		private bool Rebuild(int lSize, bool lReleaseInactive)
		{
			var lKeep = new List<TextureSegment>();
			var lDrop = new List<TextureSegment>();
			foreach (TextureSegment lSegment in m_Segments.Values)
			{
				(lSegment.IsActive || !lReleaseInactive ? lKeep : lDrop).Add(lSegment);
			}
			lKeep.Sort((a, b) => b.Region.height.CompareTo(a.Region.height));

			var lTrial = new TexturePage(m_Name, lSize, TextureFormat);
			UnityEngine.Object.Destroy(lTrial.TextureHandle);
			var lPlaces = new List<RectInt>(lKeep.Count);
			foreach (TextureSegment lSegment in lKeep)
			{
				if (!lTrial.TryPlace((int)lSegment.Region.width, (int)lSegment.Region.height, out RectInt lPlace))
				{
					return false;
				}
				lPlaces.Add(lPlace);
			}

			Texture2D lTexture = NewTexture(lSize);
			for (int i = 0; i < lKeep.Count; i++)
			{
				TextureSegment lSegment = lKeep[i];
				Rect lOld = lSegment.Region;
				lTexture.SetPixels(lPlaces[i].x, lPlaces[i].y, (int)lOld.width, (int)lOld.height, TextureHandle.GetPixels((int)lOld.x, (int)lOld.y, (int)lOld.width, (int)lOld.height));
				lSegment.Region = new Rect(lPlaces[i].x, lPlaces[i].y, lOld.width, lOld.height);
				lSegment.m_Dirty.Texture = true;
				lSegment.m_Dirty.UV = true;
			}
			foreach (TextureSegment lSegment in lDrop)
			{
				m_Segments.Remove(lSegment.Uid);
				lSegment.Release();
			}
			m_ShelfX = lTrial.m_ShelfX;
			m_ShelfY = lTrial.m_ShelfY;
			m_ShelfHeight = lTrial.m_ShelfHeight;
			ReplaceTexture(lTexture, lSize);
			return true;
		}

		private void ReleaseAll()
		{
			var lSegments = new List<TextureSegment>(m_Segments.Values);
			m_Segments.Clear();
			m_ShelfX = 0;
			m_ShelfY = 0;
			m_ShelfHeight = 0;
			foreach (TextureSegment lSegment in lSegments)
			{
				lSegment.Release();
			}
		}

		private void ReplaceTexture(Texture2D lTexture, int lSize)
		{
			if (TextureHandle != null && TextureHandle != lTexture)
			{
				UnityEngine.Object.Destroy(TextureHandle);
			}
			TextureHandle = lTexture;
			m_Size = lSize;
			OnTextureChangedEvent?.Invoke(lTexture);
		}

		private Texture2D NewTexture(int lSize)
		{
			return new Texture2D(lSize, lSize, TextureFormat, false) { name = m_Name };
		}
	}
}
