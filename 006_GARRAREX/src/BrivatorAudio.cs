/*
 * Parses a RIFF/WAVE stream chunk by chunk. It notes format, channels, rate and bit depth from
 * "fmt ", then turns the "data" chunk into floats of about -1 to 1 that fill a new clip. The
 * reader leaves lStream open, so the caller still owns it.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads WAV (RIFF) audio into clips: PCM of 8, 16, 24 or 32 bits, or 32-bit float, any number
/// of channels. Chunks other than "fmt " and "data" are skipped.
/// </summary>
public static class BrivatorAudio
{
	private const int FORMAT_PCM = 1;
	private const int FORMAT_FLOAT = 3;

	/// <summary>The clip in lStream, or null when it is not a WAV file this reads.</summary>
	public static AudioClip LoadWAV(Stream lStream)
	{
		using (BinaryReader lReader = new BinaryReader(lStream, Encoding.ASCII, true))
		{
			try
			{
				if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != "RIFF")
				{
					return null;
				}
				lReader.ReadInt32();
				if (Encoding.ASCII.GetString(lReader.ReadBytes(4)) != "WAVE")
				{
					return null;
				}

				int lFormat = 0, lChannels = 0, lFrequency = 0, lBits = 0;
				// The loop ends only at the "data" chunk, or when ReadInt32 hits the end of the
				// stream, throws, and the catch returns null.
				while (true)
				{
					string lChunk = Encoding.ASCII.GetString(lReader.ReadBytes(4));
					int lSize = lReader.ReadInt32();
					if (lChunk == "fmt ")
					{
						lFormat = lReader.ReadInt16();
						lChannels = lReader.ReadInt16();
						lFrequency = lReader.ReadInt32();
						lReader.ReadInt32();
						lReader.ReadInt16();
						lBits = lReader.ReadInt16();
						lReader.ReadBytes(lSize - 16);
					}
					else if (lChunk == "data")
					{
						if (lChannels <= 0 || (lFormat != FORMAT_PCM && lFormat != FORMAT_FLOAT))
						{
							return null;
						}
						float[] lSamples = ReadSamples(lReader.ReadBytes(lSize), lFormat, lBits);
						// Clip length counts frames: 8 bytes of 16-bit stereo give 4 samples,
						// which make 2 frames.
						AudioClip lClip = AudioClip.Create("wav", lSamples.Length / lChannels, lChannels, lFrequency, false);
						lClip.SetData(lSamples, 0);
						return lClip;
					}
					else
					{
						// Odd-sized chunks carry one pad byte, so a 7-byte chunk skips 8.
						lReader.ReadBytes(lSize + (lSize & 1));
					}
				}
			}
			catch (EndOfStreamException)
			{
				return null;
			}
		}
	}

	private static float[] ReadSamples(byte[] lData, int lFormat, int lBits)
	{
		int lBytes = lBits / 8;
		float[] lSamples = new float[lBytes > 0 ? lData.Length / lBytes : 0];
		for (int i = 0; i < lSamples.Length; ++i)
		{
			int o = i * lBytes;
			switch (lBits)
			{
				case 8:
					// 8-bit samples are unsigned around 128: 0 gives -1, and 255 gives 127/128.
					lSamples[i] = (lData[o] - 128) / 128f;
					break;
				case 16:
					lSamples[i] = BitConverter.ToInt16(lData, o) / 32768f;
					break;
				case 24:
					// The bytes fill the top three bytes of the int so that the arithmetic shift
					// sign-extends: 00 00 80 becomes -8388608, which gives -1.
					lSamples[i] = ((lData[o] << 8 | lData[o + 1] << 16 | lData[o + 2] << 24) >> 8) / 8388608f;
					break;
				case 32:
					lSamples[i] = lFormat == FORMAT_FLOAT ? BitConverter.ToSingle(lData, o) : BitConverter.ToInt32(lData, o) / 2147483648f;
					break;
			}
		}
		return lSamples;
	}
}
