using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Resizes a readable texture in place.
	/// </summary>
	public static class TextureScale
	{
		/// <summary>
		/// Resamples the texture to the new size, each new pixel blended from the four source
		/// pixels around its position, and applies it.
		/// </summary>
		public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
		{
			int width = texture.width;
			int height = texture.height;
			Color[] source = texture.GetPixels();
			Color[] result = new Color[newWidth * newHeight];
			float ratioX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
			float ratioY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;

			for (int y = 0; y < newHeight; y++)
			{
				float sourceY = y * ratioY;
				int y0 = Mathf.Min((int)sourceY, height - 1);
				int y1 = Mathf.Min(y0 + 1, height - 1);
				float fractionY = sourceY - y0;
				for (int x = 0; x < newWidth; x++)
				{
					float sourceX = x * ratioX;
					int x0 = Mathf.Min((int)sourceX, width - 1);
					int x1 = Mathf.Min(x0 + 1, width - 1);
					float fractionX = sourceX - x0;
					Color bottom = Color.LerpUnclamped(source[y0 * width + x0], source[y0 * width + x1], fractionX);
					Color top = Color.LerpUnclamped(source[y1 * width + x0], source[y1 * width + x1], fractionX);
					result[y * newWidth + x] = Color.LerpUnclamped(bottom, top, fractionY);
				}
			}

			texture.Reinitialize(newWidth, newHeight);
			texture.SetPixels(result);
			texture.Apply();
		}
	}
}
