using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Graphics
{
	/// <summary>
	/// Textures given back for reuse: Get hands out a released texture of the same size, format
	/// and mipmap setting when there is one, else a new one.
	/// </summary>
	public class Texture2DPool
	{
		private readonly Dictionary<(int, int, TextureFormat, bool), Stack<Texture2D>> m_Free = new Dictionary<(int, int, TextureFormat, bool), Stack<Texture2D>>();

		public Texture2D Get(int lWidth, int lHeight, TextureFormat lFormat, bool lMipmaps)
		{
			if (m_Free.TryGetValue((lWidth, lHeight, lFormat, lMipmaps), out Stack<Texture2D> lStack))
			{
				while (lStack.Count > 0)
				{
					Texture2D lTexture = lStack.Pop();
					if (lTexture != null)
					{
						return lTexture;
					}
				}
			}
			return new Texture2D(lWidth, lHeight, lFormat, lMipmaps);
		}

		public void Release(Texture2D lTexture)
		{
			if (lTexture == null)
			{
				return;
			}
			var lKey = (lTexture.width, lTexture.height, lTexture.format, lTexture.mipmapCount > 1);
			if (!m_Free.TryGetValue(lKey, out Stack<Texture2D> lStack))
			{
				lStack = new Stack<Texture2D>();
				m_Free[lKey] = lStack;
			}
			if (!lStack.Contains(lTexture))
			{
				lStack.Push(lTexture);
			}
		}
	}
}
