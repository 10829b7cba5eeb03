/*
 * ScriptableObject that stores serialized model bytes, hidden from the inspector, plus a padding
 * vector that SVGHandler reads.
 */
using UnityEngine;

public class SVGSO : ScriptableObject
{
	[SerializeField][HideInInspector] byte[]    m_Bytes;
	[SerializeField] public Vector4             m_Padding;
	public byte[]  Bytes   { get { return m_Bytes; } }
	public Vector4 Padding { get { return m_Padding; } }

	public void SetBytes(byte[] bytes)
	{
		m_Bytes = bytes;
	}

	public void SetPadding( Vector4 padding )
	{
		m_Padding = padding;
	}
}
