using System.Collections.Generic;
using Valmetix;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// Animated profile pictures and backgrounds: a GIF is read, its frames decoded one by one onto
    /// the canvas (bottom row first, transparency showing the frame below), and oversized or broken
    /// files are refused.
    /// </summary>
    public class GifAnimationTests
    {
        // Palette: 0 black, 1 red, 2 green, 3 blue.
        private static readonly byte[] Palette = { 0, 0, 0, 255, 0, 0, 0, 255, 0, 0, 0, 255 };

        /// <summary>A 2x2 GIF: frame one (delay 0.5 s) top row red red, bottom row green blue;
        /// frame two (0.25 s) paints the top-left black and leaves the rest transparent (index 3).</summary>
        private static byte[] TwoFrameGif()
        {
            var gif = new List<byte>();
            gif.AddRange(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
            gif.AddRange(new byte[] { 2, 0, 2, 0, 0x81, 0, 0 });
            gif.AddRange(Palette);
            AddFrame(gif, 50, -1, new byte[] { 1, 1, 2, 3 });
            AddFrame(gif, 25, 3, new byte[] { 0, 3, 3, 3 });
            gif.Add(0x3B);
            return gif.ToArray();
        }

        private static void AddFrame(List<byte> gif, int delayHundredths, int transparent, byte[] indices)
        {
            byte flags = (byte)((1 << 2) | (transparent >= 0 ? 1 : 0));
            gif.AddRange(new byte[] { 0x21, 0xF9, 4, flags, (byte)delayHundredths, 0, (byte)(transparent >= 0 ? transparent : 0), 0 });
            gif.AddRange(new byte[] { 0x2C, 0, 0, 0, 0, 2, 0, 2, 0, 0, 2 });
            // 3-bit codes, a clear code before every two pixels so the code size never grows.
            var codes = new List<int>();
            for (int i = 0; i < indices.Length; i++)
            {
                if (i % 2 == 0) codes.Add(4);
                codes.Add(indices[i]);
            }
            codes.Add(5);
            var data = new List<byte>();
            int buffer = 0, bits = 0;
            foreach (int code in codes)
            {
                buffer |= code << bits;
                bits += 3;
                while (bits >= 8) { data.Add((byte)buffer); buffer >>= 8; bits -= 8; }
            }
            if (bits > 0) data.Add((byte)buffer);
            gif.Add((byte)data.Count);
            gif.AddRange(data);
            gif.Add(0);
        }

        private static byte[] Pixel(GifAnimation gif, int x, int yFromTop)
        {
            int offset = ((gif.Height - 1 - yFromTop) * gif.Width + x) * 4;
            return new[] { gif.Pixels[offset], gif.Pixels[offset + 1], gif.Pixels[offset + 2], gif.Pixels[offset + 3] };
        }

        [Fact]
        public void FramesAreDecodedInTurnWithTransparencyOverThePreviousFrame()
        {
            GifAnimation gif = GifAnimation.Parse(TwoFrameGif(), 2073600);

            Assert.NotNull(gif);
            Assert.Equal(2, gif.Width);
            Assert.Equal(2, gif.FrameCount);
            Assert.Equal(0.75f, gif.LoopSeconds, 3);
            Assert.Equal(0.25f, gif.DelayOf(1), 3);

            gif.Next();
            Assert.Equal(0, gif.Current);
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, Pixel(gif, 1, 0));
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Pixel(gif, 1, 1));

            gif.Next();
            Assert.Equal(1, gif.Current);
            Assert.Equal(new byte[] { 0, 0, 0, 255 }, Pixel(gif, 0, 0));
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, Pixel(gif, 1, 0));
            Assert.Equal(new byte[] { 0, 255, 0, 255 }, Pixel(gif, 0, 1));

            gif.Next();
            Assert.Equal(0, gif.Current);
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, Pixel(gif, 0, 0));
        }

        [Fact]
        public void OversizedAndBrokenFilesAreRefused()
        {
            byte[] data = TwoFrameGif();
            Assert.Null(GifAnimation.Parse(data, 3));
            Assert.Null(GifAnimation.Parse(new byte[] { 1, 2, 3 }, 100));
            Assert.Null(GifAnimation.Parse(data[..20], 100));
        }
    }
}
