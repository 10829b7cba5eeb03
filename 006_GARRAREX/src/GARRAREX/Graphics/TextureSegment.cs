using UnityEngine;

namespace GARRAREX.Graphics
{
	/// <summary>
	/// A user of a place in a dynamic atlas: DynamicSprite, EmojiSegment.
	/// </summary>
	public interface IDynamicAtlasSegment
	{
		TextureSegment TextureSegment { get; set; }
	}

	/// <summary>
	/// One image's place in a TexturePage: its region in pixels, whether anything still uses it
	/// (inactive places are dropped when the page is repacked) and whether its pixels are there.
	/// Changes to its texture, region or load state are told to the handlers when the page applies
	/// them; the released handler hears when the page lets the place go.
	/// </summary>
	public sealed class TextureSegment
	{
		public enum eLoadState
		{
			NotLoaded,
			LoadSucceeded,
			LoadFailed,
			Loaded = LoadSucceeded
		}

		public struct DirtyState
		{
			public bool Texture;
			public bool UV;
			public bool LoadState;

			public bool Any => Texture || UV || LoadState;
		}

		public delegate void ChangesAppliedEvent(TextureSegment segment, DirtyState changes);

		public delegate void ReleasedEvent(TextureSegment segment);

		public ChangesAppliedEvent OnChangesAppliedEventHandler;
		public ReleasedEvent OnReleasedEventHandler;

		internal DirtyState m_Dirty;

		internal TextureSegment(string lUid, TexturePage lPage)
		{
			Uid = lUid;
			TexturePage = lPage;
			IsActive = true;
		}

		public string Uid { get; }

		public TexturePage TexturePage { get; internal set; }

		public Rect Region { get; internal set; }

		public bool IsActive { get; set; }

		public eLoadState LoadState { get; internal set; } = eLoadState.NotLoaded;

		/// <summary>Changes wait for the page to apply them.</summary>
		public bool IsDirty => m_Dirty.Any;

		/// <summary>The region as a fraction of the page's texture; empty while the segment has no page.</summary>
		public Rect UVMapping
		{
			get
			{
				Texture2D lTexture = TexturePage?.TextureHandle;
				if (lTexture == null || lTexture.width == 0 || lTexture.height == 0)
				{
					return Rect.zero;
				}
				return new Rect(Region.x / lTexture.width, Region.y / lTexture.height, Region.width / lTexture.width, Region.height / lTexture.height);
			}
		}

		internal void ApplyChanges()
		{
			DirtyState lChanges = m_Dirty;
			m_Dirty = default(DirtyState);
			if (lChanges.Any)
			{
				OnChangesAppliedEventHandler?.Invoke(this, lChanges);
			}
		}

		internal void Release()
		{
			LoadState = eLoadState.NotLoaded;
			TexturePage = null;
			OnReleasedEventHandler?.Invoke(this);
		}
	}
}
