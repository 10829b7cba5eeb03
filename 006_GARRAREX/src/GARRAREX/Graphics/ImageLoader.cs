using System;
using System.IO;
using GARRAREX.Containers;
using GARRAREX.Data.Resources;
using GARRAREX.Graphics.Decoding;
using Unity.Collections;
using Unity.SharpZipLib.Zip;
using UnityEngine;
using Image = GARRAREX.Graphics.WebP.Image;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;
using GARRAREX.Async;

namespace GARRAREX.Graphics
{
	/// <summary>
	/// Loads one image into decoded pixels (an Image) for an atlas: from a URL through the
	/// resource manager, or from an entry of a zip package. WebP data is decoded; an uncompressed
	/// PVR (version 3, 8-bit RGBA) is read as it is. The callback runs once, with Success telling
	/// whether Get has the image; Dispose stops a pending load and frees the pixels.
	/// </summary>
	public sealed class ImageLoader : IDisposable
	{
		private const uint PvrVersion3 = 0x03525650;
		// PVR v3 pixel format of uncompressed 8-bit RGBA: the channel order "rgba" then the bit counts 8,8,8,8.
		private const ulong PvrRgba8888 = 0x0808080861626772;
		private const int PvrHeaderSize = 52;

		private readonly Action<ImageLoader> m_Callback;
		private readonly string m_Name;
		private Future<byte[]> m_Request;
		private Image m_Image;

		public bool Success { get; private set; }

		public bool Complete { get; private set; }

		public bool Disposed { get; private set; }

		private ImageLoader(string name, Action<ImageLoader> callback)
		{
			m_Name = name;
			m_Callback = callback;
		}

		public Image Get()
		{
			return m_Image;
		}

		public static ImageLoader Create(string url, Action<ImageLoader> callback, ImageOptions options = null, TextureFormat? format = null)
		{
			ImageLoader loader = new ImageLoader(url, callback);
			if (string.IsNullOrEmpty(url) || !Services.Ref.ResourceManager.Exists)
			{
				loader.Finish(null);
				return loader;
			}

			WebPDecodeTask.Options decodeOptions = WebPDecodeTask.Options.Default;
			if (options != null)
			{
				decodeOptions.m_ReducedColorRange = options.ColorRangeHint == ImageOptions.ColorRange.REDUCED;
				decodeOptions.m_ReducedScale = options.ScaleHint != ImageOptions.Scale.FULL;
				decodeOptions.m_UserGenerated = options.UserGenerated;
			}

			loader.m_Request = Services.ResourceManager.Get<byte[]>(Globals.EvaluateCDNUrl(url), options, future =>
			{
				if (loader.Disposed || future != loader.m_Request)
				{
					return;
				}

				loader.Finish(future.IsSuccess ? Decode(future.Get(), url, decodeOptions) : null);
			});
			return loader;
		}

		/// <summary>
		/// Reads the entry at once, so the callback has run when this returns.
		/// </summary>
		public static ImageLoader Create(ZipFile zipFile, string path, Action<ImageLoader> callback, TextureFormat? format = null)
		{
			ImageLoader loader = new ImageLoader(path, callback);
			byte[] data = ReadEntry(zipFile, path);
			loader.Finish(data != null ? Decode(data, path, WebPDecodeTask.Options.Default) : null);
			return loader;
		}

		public void Dispose()
		{
			if (Disposed)
			{
				return;
			}

			Disposed = true;
			m_Request = null;
			m_Image?.Dispose();
			m_Image = null;
			Success = false;
		}

		private void Finish(Image image)
		{
			if (Complete)
			{
				image?.Dispose();
				return;
			}

			Complete = true;
			m_Image = image;
			Success = image != null;
			m_Callback?.Invoke(this);
		}

		private static byte[] ReadEntry(ZipFile zipFile, string path)
		{
			if (zipFile == null || string.IsNullOrEmpty(path))
			{
				return null;
			}

			ZipEntry entry = zipFile.GetEntry(path);
			if (entry == null)
			{
				return null;
			}

			using (Stream stream = zipFile.GetInputStream(entry))
			using (MemoryStream memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		private static Image Decode(byte[] data, string name, WebPDecodeTask.Options options)
		{
			if (data == null || data.Length < 4)
			{
				return null;
			}

			if (BitConverter.ToUInt32(data, 0) == PvrVersion3)
			{
				return ReadPvr(data, name);
			}

			NativeBuffer input = new NativeBuffer(data, Allocator.Persistent);
			try
			{
				WebPDecodeTask task = new WebPDecodeTask(input, options, name);
				task.Execute();
				return task.IsSuccess ? task.Get() : null;
			}
			finally
			{
				// The decoder never frees its input.
				input.Dispose();
			}
		}

		private static Image ReadPvr(byte[] data, string name)
		{
			if (data.Length < PvrHeaderSize || BitConverter.ToUInt64(data, 8) != PvrRgba8888)
			{
				LogService.LogWarning("ImageLoader: unsupported PVR " + name);
				return null;
			}

			int height = (int)BitConverter.ToUInt32(data, 24);
			int width = (int)BitConverter.ToUInt32(data, 28);
			int metaDataSize = (int)BitConverter.ToUInt32(data, 48);
			int offset = PvrHeaderSize + metaDataSize;
			int size = width * height * 4;
			if (width <= 0 || height <= 0 || offset + size > data.Length)
			{
				return null;
			}

			Image image = new Image(name, width, height, TextureFormat.RGBA32, false, Allocator.Persistent);
			unsafe
			{
				fixed (byte* source = &data[offset])
				{
					image.m_Data.CopyFrom((IntPtr)source, size);
				}
			}

			return image;
		}
	}
}
