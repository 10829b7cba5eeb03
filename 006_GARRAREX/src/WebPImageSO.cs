using UnityEngine;

/// <summary>
/// A WebP image packaged with the game: the file's bytes, kept as an asset.
/// </summary>
public class WebPImageSO : ScriptableObject
{
	[SerializeField] private byte[] m_Bytes;

	private Texture2D m_Texture;

	public byte[] Bytes
	{
		get { return m_Bytes; }
		set { m_Bytes = value; }
	}

	/// <summary>
	/// The image decoded into a texture on first use and kept; null when the bytes are not a WebP
	/// image.
	/// </summary>
	public Texture2D Texture
	{
		get
		{
			if (m_Texture == null)
			{
				var lImage = new WebPImage(this);
				if (lImage.LoadLocal())
				{
					m_Texture = lImage.Texture;
				}
			}
			return m_Texture;
		}
	}
}
