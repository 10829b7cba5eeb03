/*
 * Decodes an animated GIF for playback. Parse walks the block stream once and keeps, for each
 * usable image, its rectangle, palette, transparency, disposal, delay and still-compressed LZW
 * bytes. It returns null when the header, the size or the frame list fails. Each Next undoes the
 * outgoing frame's disposal, LZW-decodes the new frame with Decode and paints it onto the shared
 * Pixels canvas with Draw, so partial frames build on the ones before. Pixels stays all zero until
 * the first Next.
 */
using System;
using System.Collections.Generic;

namespace Valmetix
{
	/// <summary>
	/// An animated GIF: its frames are read once (Parse) and decoded one at a time (Next) onto a
	/// canvas, Pixels, in RGBA bytes with the bottom row first as textures take them. Frames are
	/// drawn with their transparency and disposal as the GIF says.
	/// </summary>
	public sealed class GifAnimation
	{
		/// <summary>Frames with a smaller delay (or none) are shown this long, as browsers do.</summary>
		private const float MIN_DELAY = 0.02f;
		private const float DEFAULT_DELAY = 0.1f;
		private const int MAX_CODE_SIZE = 12;

		private sealed class Frame
		{
			public int Left;
			public int Top;
			public int Width;
			public int Height;
			public bool Interlaced;
			public byte[] Palette;
			public int TransparentIndex = -1;
			public int Disposal;
			public float Delay;
			public int MinCodeSize;
			public byte[] Data;
		}

		private readonly List<Frame> m_Frames;
		private byte[] m_Restore;
		private int m_Current = -1;

		public int Width { get; private set; }

		public int Height { get; private set; }

		public int FrameCount => m_Frames.Count;

		/// <summary>The frame shown (Next moves on; -1 before the first Next).</summary>
		public int Current => Math.Max(m_Current, 0);

		/// <summary>The canvas after the last Next: Width x Height RGBA bytes, bottom row first.</summary>
		public byte[] Pixels { get; private set; }

		/// <summary>Seconds one pass of the animation takes.</summary>
		public float LoopSeconds { get; private set; }

		/// <summary>Pixels decoded a second while it plays.</summary>
		public float PixelsPerSecond => LoopSeconds > 0f ? (float)Width * Height * FrameCount / LoopSeconds : 0f;

		/// <summary>
		/// LoopSeconds sums the frame delays, and each delay is at least MIN_DELAY after Read.
		/// </summary>
		private GifAnimation(int width, int height, List<Frame> frames)
		{
			Width = width;
			Height = height;
			m_Frames = frames;
			Pixels = new byte[width * height * 4];
			foreach (Frame frame in frames)
			{
				LoopSeconds += frame.Delay;
			}
		}

		public float DelayOf(int frame)
		{
			return frame >= 0 && frame < m_Frames.Count ? m_Frames[frame].Delay : DEFAULT_DELAY;
		}

		/// <summary>
		/// The GIF in data; null when it is not a GIF, has no frame or has more than maxPixels
		/// pixels.
		/// </summary>
		public static GifAnimation Parse(byte[] data, int maxPixels)
		{
			// A truncated file makes indexing throw IndexOutOfRangeException, or Array.Copy in
			// ReadPalette throw ArgumentException; both give null.
			try
			{
				return Read(data, maxPixels);
			}
			catch (Exception exception) when (exception is IndexOutOfRangeException || exception is ArgumentException)
			{
				// The file ends before its blocks do.
				return null;
			}
		}

		private static GifAnimation Read(byte[] data, int maxPixels)
		{
			if (data == null || data.Length < 13 || data[0] != 'G' || data[1] != 'I' || data[2] != 'F')
			{
				return null;
			}
			// The logical screen size is little-endian at bytes 6 to 9; byte 10 holds the global
			// palette flag (0x80) and its size bits (low 3).
			int width = data[6] | data[7] << 8;
			int height = data[8] | data[9] << 8;
			// The long product keeps a 65535 x 65535 screen from overflowing int before it is
			// checked against maxPixels.
			if (width == 0 || height == 0 || (long)width * height > maxPixels)
			{
				return null;
			}
			int position = 13;
			byte[] globalPalette = null;
			if ((data[10] & 0x80) != 0)
			{
				globalPalette = ReadPalette(data, ref position, data[10] & 7);
			}

			var frames = new List<Frame>();
			float delay = DEFAULT_DELAY;
			int transparent = -1;
			int disposal = 0;
			while (position < data.Length)
			{
				byte block = data[position++];
				if (block == 0x3B)
				{
					break;
				}
				if (block == 0x21)
				{
					byte label = data[position++];
					// A graphic control extension with a sub-block of at least 4 bytes gives
					// flags, the delay in hundredths (5 gives 0.05 s) and the transparent index,
					// which counts only when flag bit 0 is set.
					if (label == 0xF9 && data[position] >= 4)
					{
						byte flags = data[position + 1];
						int hundredths = data[position + 2] | data[position + 3] << 8;
						delay = hundredths * 0.01f;
						transparent = (flags & 1) != 0 ? data[position + 4] : -1;
						disposal = (flags >> 2) & 7;
					}
					// Position still points at the extension's first size byte, so every
					// extension, including one just read, is skipped whole.
					SkipSubBlocks(data, ref position);
					continue;
				}
				if (block != 0x2C)
				{
					return null;
				}
				var frame = new Frame
				{
					Left = data[position] | data[position + 1] << 8,
					Top = data[position + 2] | data[position + 3] << 8,
					Width = data[position + 4] | data[position + 5] << 8,
					Height = data[position + 6] | data[position + 7] << 8,
					Interlaced = (data[position + 8] & 0x40) != 0,
					TransparentIndex = transparent,
					Disposal = disposal,
					Delay = delay < MIN_DELAY ? DEFAULT_DELAY : delay
				};
				byte frameFlags = data[position + 8];
				position += 9;
				frame.Palette = (frameFlags & 0x80) != 0 ? ReadPalette(data, ref position, frameFlags & 7) : globalPalette;
				frame.MinCodeSize = data[position++];
				frame.Data = ReadSubBlocks(data, ref position);
				// Frames with no palette, or with a minimum code size outside 2 to 8, are read
				// past but not kept.
				if (frame.Palette != null && frame.MinCodeSize >= 2 && frame.MinCodeSize <= 8)
				{
					frames.Add(frame);
				}
				// Graphic control settings apply to one image only, so they reset after each
				// descriptor.
				delay = DEFAULT_DELAY;
				transparent = -1;
				disposal = 0;
			}
			return frames.Count > 0 ? new GifAnimation(width, height, frames) : null;
		}

		private static byte[] ReadPalette(byte[] data, ref int position, int sizeBits)
		{
			// Size bits n give 2^(n+1) RGB entries: n = 7 gives 3 << 8 = 768 bytes.
			int length = 3 << (sizeBits + 1);
			var palette = new byte[length];
			Array.Copy(data, position, palette, 0, length);
			position += length;
			return palette;
		}

		private static void SkipSubBlocks(byte[] data, ref int position)
		{
			for (int size = data[position++]; size > 0; size = data[position++])
			{
				position += size;
			}
		}

		private static byte[] ReadSubBlocks(byte[] data, ref int position)
		{
			var bytes = new List<byte>();
			for (int size = data[position++]; size > 0; size = data[position++])
			{
				for (int i = 0; i < size; ++i)
				{
					bytes.Add(data[position + i]);
				}
				position += size;
			}
			return bytes.ToArray();
		}

		/// <summary>Moves to the next frame (after the last, back to the first) and draws it onto Pixels.</summary>
		public void Next()
		{
			if (m_Current >= 0)
			{
				Dispose(m_Frames[m_Current]);
			}
			m_Current = (m_Current + 1) % m_Frames.Count;
			if (m_Current == 0)
			{
				// Each pass restarts from a fully transparent canvas, so the last frame's
				// leftovers do not carry into the first.
				Array.Clear(Pixels, 0, Pixels.Length);
			}
			Frame frame = m_Frames[m_Current];
			if (frame.Disposal == 3)
			{
				m_Restore = (byte[])Pixels.Clone();
			}
			Draw(frame, Decode(frame));
		}

		private void Dispose(Frame frame)
		{
			if (frame.Disposal == 2)
			{
				for (int y = frame.Top; y < frame.Top + frame.Height && y < Height; ++y)
				{
					for (int x = frame.Left; x < frame.Left + frame.Width && x < Width; ++x)
					{
						Array.Clear(Pixels, PixelOffset(x, y), 4);
					}
				}
			}
			else if (frame.Disposal == 3 && m_Restore != null)
			{
				Pixels = m_Restore;
				m_Restore = null;
			}
		}

		private int PixelOffset(int x, int y)
		{
			// Rows are flipped so that GIF row 0 is stored last: with Height 4 and Width 3, pixel
			// (1, 0) starts at byte (3 * 3 + 1) * 4 = 40.
			return ((Height - 1 - y) * Width + x) * 4;
		}

		private void Draw(Frame frame, byte[] indices)
		{
			int count = frame.Width * frame.Height;
			for (int i = 0; i < count && i < indices.Length; ++i)
			{
				int row = i / frame.Width;
				int y = frame.Top + (frame.Interlaced ? InterlacedRow(row, frame.Height) : row);
				int x = frame.Left + i % frame.Width;
				int index = indices[i];
				// Pixels off the canvas, of the transparent index or past the palette's end are
				// left as they were, so earlier frames show through.
				if (x >= Width || y >= Height || index == frame.TransparentIndex || index * 3 + 2 >= frame.Palette.Length)
				{
					continue;
				}
				int offset = PixelOffset(x, y);
				Pixels[offset] = frame.Palette[index * 3];
				Pixels[offset + 1] = frame.Palette[index * 3 + 1];
				Pixels[offset + 2] = frame.Palette[index * 3 + 2];
				Pixels[offset + 3] = 255;
			}
		}

		/// <summary>The image row of the n-th stored row of an interlaced frame (passes of 8, 8, 4, 2).</summary>
		private static int InterlacedRow(int row, int height)
		{
			int[] starts = { 0, 4, 2, 1 };
			int[] steps = { 8, 8, 4, 2 };
			for (int pass = 0; pass < 4; ++pass)
			{
				// This counts the rows in the pass, rounded up. For height 10 the passes hold 2,
				// 1, 2 and 5 rows, so stored row 3 maps to image row 2.
				int rows = (height - starts[pass] + steps[pass] - 1) / steps[pass];
				if (row < rows)
				{
					return starts[pass] + row * steps[pass];
				}
				row -= rows;
			}
			return height - 1;
		}

		/// <summary>The frame's colour indices (LZW-decoded); short data leaves the rest 0.</summary>
		private static byte[] Decode(Frame frame)
		{
			var output = new byte[frame.Width * frame.Height];
			// With minimum code size 8, clear is 256, end is 257, new entries start at 258 and
			// codes begin 9 bits wide.
			int clear = 1 << frame.MinCodeSize;
			int end = clear + 1;
			var prefix = new int[1 << MAX_CODE_SIZE];
			var suffix = new byte[1 << MAX_CODE_SIZE];
			var stack = new byte[(1 << MAX_CODE_SIZE) + 1];
			for (int i = 0; i < clear; ++i)
			{
				suffix[i] = (byte)i;
			}
			int codeSize = frame.MinCodeSize + 1;
			int next = clear + 2;
			int previous = -1;
			byte first = 0;
			int written = 0;
			int bits = 0;
			int buffer = 0;
			int position = 0;
			while (written < output.Length)
			{
				while (bits < codeSize)
				{
					if (position >= frame.Data.Length)
					{
						return output;
					}
					// Bytes are packed least significant bit first, so each new byte goes above
					// the bits still buffered.
					buffer |= frame.Data[position++] << bits;
					bits += 8;
				}
				int code = buffer & ((1 << codeSize) - 1);
				buffer >>= codeSize;
				bits -= codeSize;
				if (code == clear)
				{
					codeSize = frame.MinCodeSize + 1;
					next = clear + 2;
					previous = -1;
					continue;
				}
				if (code == end)
				{
					break;
				}
				// The first code after a clear must be a literal; anything else stops decoding and
				// leaves the rest of output 0.
				if (previous == -1)
				{
					if (code >= clear)
					{
						break;
					}
					output[written++] = suffix[code];
					previous = code;
					first = suffix[code];
					continue;
				}
				int current = code;
				int top = 0;
				// A code not yet in the table stands for the previous string plus that string's
				// first byte.
				if (code >= next)
				{
					stack[top++] = first;
					current = previous;
				}
				// The loop walks the prefix chain back to a literal and pushes bytes in reverse;
				// popping the stack writes them in order.
				while (current >= clear)
				{
					stack[top++] = suffix[current];
					current = prefix[current];
				}
				first = suffix[current];
				stack[top++] = first;
				while (top > 0 && written < output.Length)
				{
					output[written++] = stack[--top];
				}
				if (next < 1 << MAX_CODE_SIZE)
				{
					prefix[next] = previous;
					suffix[next] = first;
					++next;
					// The width grows once the next free code needs another bit, for example when
					// next reaches 512 at 9 bits, and stops at 12 bits.
					if (next == 1 << codeSize && codeSize < MAX_CODE_SIZE)
					{
						++codeSize;
					}
				}
				previous = code;
			}
			return output;
		}
	}
}
