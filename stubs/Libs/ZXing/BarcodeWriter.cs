// The Unity build of ZXing.Net's non-generic BarcodeWriter (ZXing.BarcodeWriter, writing Color32[]), which the served package lacks: the generic writer with a Color32 renderer.
using ZXing.Common;
using ZXing.Rendering;
using UnityEngine;

namespace ZXing
{
	/// <summary>
	/// A barcode writer whose output is engine pixels, black on white, row by row from the
	/// bottom as Texture2D.SetPixels32 takes them.
	/// </summary>
	public class BarcodeWriter : BarcodeWriter<Color32[]>
	{
		public BarcodeWriter()
		{
			Renderer = new Color32Renderer();
		}
	}

	public class Color32Renderer : IBarcodeRenderer<Color32[]>
	{
		public Color32 Foreground { get; set; } = new Color32(0, 0, 0, 255);
		public Color32 Background { get; set; } = new Color32(255, 255, 255, 255);

		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
		{
			return Render(matrix, format, content, null);
		}

		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			Color32[] pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
			{
				// The matrix's first row is the top; the engine's first row is the bottom.
				int row = (height - 1 - y) * width;
				for (int x = 0; x < width; x++)
				{
					pixels[row + x] = matrix[x, y] ? Foreground : Background;
				}
			}

			return pixels;
		}
	}
}
