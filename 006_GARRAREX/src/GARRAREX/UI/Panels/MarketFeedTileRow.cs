using System;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The tiles of one market feed row (one large, two medium or three small entries), shared by
	/// the two feed cell views: which tiles show, the entry and feed index on each, and their
	/// images, loaded at once or when the panel's show tween ends.
	/// </summary>
	[Serializable]
	public class MarketFeedTileRow
	{
		[Serializable]
		public class Tile
		{
			public GameObject Root;
			public RawImage Image;
			public GARRAREXTextMeshProUGUI Title;

			[NonSerialized] public FeedItem Item;
			[NonSerialized] public int Index;
		}

		[SerializeField] private Tile[] m_Tiles = new Tile[0];

		private int m_Count;

		/// <summary>Shows the first count tiles and hides the rest.</summary>
		public void SetupLayout(int count)
		{
			m_Count = Mathf.Min(count, m_Tiles.Length);
			for (int i = 0; i < m_Tiles.Length; i++)
			{
				m_Tiles[i].Root.SetActive(i < m_Count);
				if (i >= m_Count)
				{
					m_Tiles[i].Item = null;
				}
			}
		}

		/// <summary>
		/// Puts the entry on tile i (its feed index is row + i); without delayImageLoading its
		/// image loads now.
		/// </summary>
		public void SetupIndividual(FeedItem item, int i, int row, bool delayImageLoading, Action onImageLoaded)
		{
			if (i >= m_Tiles.Length)
			{
				return;
			}
			Tile tile = m_Tiles[i];
			tile.Item = item;
			tile.Index = row + i;
			tile.Title.text = item.Title;
			tile.Image.texture = item.Image;
			if (!delayImageLoading)
			{
				LoadImage(tile, onImageLoaded);
			}
		}

		public void LoadImages(Action onImageLoaded)
		{
			for (int i = 0; i < m_Count; i++)
			{
				LoadImage(m_Tiles[i], onImageLoaded);
			}
		}

		private static void LoadImage(Tile tile, Action onImageLoaded)
		{
			FeedItem item = tile.Item;
			if (item == null)
			{
				return;
			}
			item.LoadImage(loaded =>
			{
				// A recycled tile may show another entry by now.
				if (tile.Item == loaded)
				{
					tile.Image.texture = loaded.Image;
					onImageLoaded?.Invoke();
				}
			});
		}

		/// <summary>The tile's entry, its feed index and size, and whether its image is in.</summary>
		public void Press(int i, Action<FeedItem, int, FeedItem.eImageSize, bool> onPressed)
		{
			if (i < m_Count && m_Tiles[i].Item != null)
			{
				FeedItem item = m_Tiles[i].Item;
				onPressed?.Invoke(item, m_Tiles[i].Index, item.ImageSize, item.Image != null);
			}
		}
	}
}
