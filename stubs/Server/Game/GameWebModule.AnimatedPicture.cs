// Stand-in for the Valmetix private server's animated profile pictures (006_GARRAREX's Valmetix/AnimatedProfilePicture.cs):
// a player's animated picture is the newest GIF he put as his profile headshot (media upload, GameWebModule.Avatar.cs);
// /api/animated/profile/{souqa} answers its meta (the GIF's address, its frames and delay, the sheet's grid), 404 when he
// has none; /api/animated/{image_id}.gif serves the GIF as put, /api/animated/{image_id}.png the sheet made from it (its
// frames drawn one after another in a grid, top row first, as a PNG).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterAnimatedPictureRoutes()
        {
            m_App.MapGet("/api/animated/profile/{souqa}", (string souqa, HttpContext context) => AnimatedMeta(souqa, context));
            m_App.MapGet("/api/animated/{file}", (string file) => AnimatedFile(file));
        }

        /// <summary>The player's newest profile headshot that is a GIF (its image id and bytes), or null.</summary>
        private (string Id, byte[] Gif) AnimatedPicture(long userId)
        {
            lock (m_Media)
            {
                (string Id, byte[] Gif) newest = (null, null);
                int newestCount = 0;
                foreach (KeyValuePair<string, MediaImage> media in m_Media)
                {
                    int count = int.Parse(media.Key.Substring(media.Key.LastIndexOf('_') + 1));
                    if (media.Value.Owner == userId && media.Value.Type == "profile_headshot" && IsGif(media.Value.Png) && count > newestCount)
                    {
                        newest = (media.Key, media.Value.Png);
                        newestCount = count;
                    }
                }
                return newest;
            }
        }

        private static bool IsGif(byte[] data) => data != null && data.Length >= 6 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F';

        /// <summary>The meta of a player's animated picture: 404 for one who has none (or an unknown id).</summary>
        private IResult AnimatedMeta(string souqa, HttpContext context)
        {
            if (!long.TryParse(souqa, out long userId))
            {
                return Results.NotFound();
            }
            (string imageId, byte[] gif) = AnimatedPicture(userId);
            GifFrames frames = imageId == null ? null : GifFrames.Read(gif);
            if (frames == null)
            {
                return Results.NotFound();
            }
            string address = context.Request.Scheme + "://" + context.Request.Host.Value + "/api/animated/" + imageId;
            return Results.Text(new JsonObject
            {
                ["animated"] = frames.Count > 1,
                ["souqa"] = souqa,
                ["image_id"] = imageId,
                ["sheet_url"] = address + ".png",
                ["gif_url"] = address + ".gif",
                ["frames"] = frames.Count,
                ["columns"] = frames.Columns,
                ["rows"] = frames.Rows,
                ["delay"] = frames.Delay,
            }.ToJsonString(), "application/json");
        }

        /// <summary>{image_id}.gif: the GIF as put; {image_id}.png: its sheet.</summary>
        private IResult AnimatedFile(string file)
        {
            string imageId = Path.GetFileNameWithoutExtension(file);
            byte[] gif;
            lock (m_Media)
            {
                gif = m_Media.TryGetValue(imageId, out MediaImage image) && image.Type == "profile_headshot" && IsGif(image.Png) ? image.Png : null;
            }
            if (gif == null)
            {
                return Results.NotFound();
            }
            if (file.EndsWith(".gif", StringComparison.Ordinal))
            {
                return Results.File(gif, "image/gif");
            }
            GifFrames frames = file.EndsWith(".png", StringComparison.Ordinal) ? GifFrames.Read(gif) : null;
            return frames == null ? Results.NotFound() : Results.File(frames.Sheet(), "image/png");
        }

        /// <summary>A GIF's frames, drawn onto its canvas as the GIF says (transparency, disposal, interlacing).</summary>
        private sealed class GifFrames
        {
            public int Width;
            public int Height;
            public readonly List<byte[]> Canvases = new List<byte[]>(); // RGBA, top row first
            public float Delay;

            public int Count => Canvases.Count;
            public int Columns => (int)Math.Ceiling(Math.Sqrt(Count));
            public int Rows => (Count + Columns - 1) / Columns;

            /// <summary>The frames of a GIF; null when it is none or has no frame.</summary>
            public static GifFrames Read(byte[] data)
            {
                try
                {
                    return Parse(data);
                }
                catch (IndexOutOfRangeException)
                {
                    return null; // the file ends before its blocks do
                }
            }

            private static GifFrames Parse(byte[] data)
            {
                if (!IsGif(data) || data.Length < 13)
                {
                    return null;
                }
                var gif = new GifFrames { Width = data[6] | data[7] << 8, Height = data[8] | data[9] << 8, Delay = -1f };
                int at = 13;
                byte[] global = (data[10] & 0x80) != 0 ? Palette(data, ref at, data[10] & 7) : null;
                var canvas = new byte[gif.Width * gif.Height * 4];
                int transparent = -1, disposal = 0;
                float delay = 0f;
                while (at < data.Length && data[at] != 0x3B)
                {
                    byte block = data[at++];
                    if (block == 0x21)
                    {
                        if (data[at] == 0xF9 && data[at + 1] >= 4)
                        {
                            disposal = (data[at + 2] >> 2) & 7;
                            delay = (data[at + 3] | data[at + 4] << 8) / 100f;
                            transparent = (data[at + 2] & 1) != 0 ? data[at + 5] : -1;
                        }
                        at++;
                        SubBlocks(data, ref at);
                        continue;
                    }
                    if (block != 0x2C)
                    {
                        return null;
                    }
                    int left = data[at] | data[at + 1] << 8, top = data[at + 2] | data[at + 3] << 8;
                    int width = data[at + 4] | data[at + 5] << 8, height = data[at + 6] | data[at + 7] << 8;
                    byte flags = data[at + 8];
                    at += 9;
                    byte[] palette = (flags & 0x80) != 0 ? Palette(data, ref at, flags & 7) : global;
                    int codeSize = data[at++];
                    byte[] indices = Lzw(SubBlocks(data, ref at), codeSize, width * height);
                    byte[] before = (byte[])canvas.Clone();
                    for (int i = 0; i < width * height && palette != null; i++)
                    {
                        int row = i / width;
                        int y = top + ((flags & 0x40) != 0 ? InterlacedRow(row, height) : row), x = left + i % width;
                        int index = indices[i];
                        if (x < gif.Width && y < gif.Height && index != transparent && index * 3 + 2 < palette.Length)
                        {
                            int o = (y * gif.Width + x) * 4;
                            canvas[o] = palette[index * 3];
                            canvas[o + 1] = palette[index * 3 + 1];
                            canvas[o + 2] = palette[index * 3 + 2];
                            canvas[o + 3] = 255;
                        }
                    }
                    gif.Canvases.Add((byte[])canvas.Clone());
                    if (gif.Delay < 0f)
                    {
                        gif.Delay = delay;
                    }
                    if (disposal == 2)
                    {
                        for (int y = top; y < top + height && y < gif.Height; y++)
                        {
                            for (int x = left; x < left + width && x < gif.Width; x++)
                            {
                                Array.Clear(canvas, (y * gif.Width + x) * 4, 4);
                            }
                        }
                    }
                    else if (disposal == 3)
                    {
                        canvas = before;
                    }
                    transparent = -1;
                    disposal = 0;
                    delay = 0f;
                }
                return gif.Count > 0 ? gif : null;
            }

            private static byte[] Palette(byte[] data, ref int at, int bits)
            {
                int length = 3 << (bits + 1);
                byte[] palette = data.AsSpan(at, length).ToArray();
                at += length;
                return palette;
            }

            private static byte[] SubBlocks(byte[] data, ref int at)
            {
                var bytes = new List<byte>();
                for (int size = data[at++]; size > 0; size = data[at++])
                {
                    bytes.AddRange(data.AsSpan(at, size).ToArray());
                    at += size;
                }
                return bytes.ToArray();
            }

            private static int InterlacedRow(int row, int height)
            {
                int[] starts = { 0, 4, 2, 1 }, steps = { 8, 8, 4, 2 };
                for (int pass = 0; pass < 4; pass++)
                {
                    int rows = (height - starts[pass] + steps[pass] - 1) / steps[pass];
                    if (row < rows)
                    {
                        return starts[pass] + row * steps[pass];
                    }
                    row -= rows;
                }
                return height - 1;
            }

            /// <summary>The colour indices of one frame (variable-length LZW, codes up to 12 bits).</summary>
            private static byte[] Lzw(byte[] data, int minCodeSize, int count)
            {
                var output = new List<byte>(count);
                int clear = 1 << minCodeSize, end = clear + 1;
                var table = new List<byte[]>();
                void Reset()
                {
                    table.Clear();
                    for (int i = 0; i <= end; i++)
                    {
                        table.Add(new[] { (byte)i });
                    }
                }
                Reset();
                int codeSize = minCodeSize + 1, bits = 0, buffer = 0, at = 0;
                byte[] previous = null;
                while (output.Count < count)
                {
                    while (bits < codeSize && at < data.Length)
                    {
                        buffer |= data[at++] << bits;
                        bits += 8;
                    }
                    if (bits < codeSize)
                    {
                        break;
                    }
                    int code = buffer & ((1 << codeSize) - 1);
                    buffer >>= codeSize;
                    bits -= codeSize;
                    if (code == clear)
                    {
                        Reset();
                        codeSize = minCodeSize + 1;
                        previous = null;
                        continue;
                    }
                    if (code == end)
                    {
                        break;
                    }
                    byte[] entry = code < table.Count ? table[code] : previous == null ? null : [.. previous, previous[0]];
                    if (entry == null)
                    {
                        break;
                    }
                    output.AddRange(entry);
                    if (previous != null && table.Count < 4096)
                    {
                        table.Add([.. previous, entry[0]]);
                        if (table.Count == 1 << codeSize && codeSize < 12)
                        {
                            codeSize++;
                        }
                    }
                    previous = entry;
                }
                output.AddRange(new byte[Math.Max(0, count - output.Count)]);
                return output.ToArray();
            }

            /// <summary>The frames in a grid of Columns x Rows, left to right and top row first, as a PNG.</summary>
            public byte[] Sheet()
            {
                int width = Width * Columns, height = Height * Rows;
                var rgba = new byte[width * height * 4];
                for (int frame = 0; frame < Count; frame++)
                {
                    int left = frame % Columns * Width, top = frame / Columns * Height;
                    for (int y = 0; y < Height; y++)
                    {
                        Array.Copy(Canvases[frame], y * Width * 4, rgba, ((top + y) * width + left) * 4, Width * 4);
                    }
                }
                return Png(width, height, rgba);
            }

            private static byte[] Png(int width, int height, byte[] rgba)
            {
                var raw = new MemoryStream();
                using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
                {
                    for (int y = 0; y < height; y++)
                    {
                        zlib.WriteByte(0); // no filter
                        zlib.Write(rgba, y * width * 4, width * 4);
                    }
                }
                var png = new MemoryStream();
                png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
                var header = new byte[13];
                System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
                System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
                header[8] = 8; // bits per channel
                header[9] = 6; // RGBA
                Chunk(png, "IHDR", header);
                Chunk(png, "IDAT", raw.ToArray());
                Chunk(png, "IEND", Array.Empty<byte>());
                return png.ToArray();
            }

            private static void Chunk(Stream png, string type, byte[] data)
            {
                var length = new byte[4];
                System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
                png.Write(length);
                byte[] typed = [.. System.Text.Encoding.ASCII.GetBytes(type), .. data];
                png.Write(typed);
                uint crc = 0xFFFFFFFF;
                foreach (byte b in typed)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                    }
                }
                System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(length, ~crc);
                png.Write(length);
            }
        }
    }
}
