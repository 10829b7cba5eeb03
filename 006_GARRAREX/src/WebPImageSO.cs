using UnityEngine;

/// <summary>
/// A WebP image packaged with the game: the file's bytes, kept as an asset.
/// </summary>
public class WebPImageSO : ScriptableObject
{
	[SerializeField] private byte[] m_Bytes;

	public byte[] Bytes
	{
		get { return m_Bytes; }
		set { m_Bytes = value; }
	}
}
