// Stand-in for the Unity engine (UnityEngine.UnityWebRequestAudioModule): a downloaded MPEG clip has the length of its
// frames (MPEG 1, 2 and 2.5 Layer III headers read, samples summed); no sound is decoded. Other data gives an empty
// clip.
using System;

namespace UnityEngine.Networking
{
    public sealed partial class DownloadHandlerAudioClip
    {
        static readonly int[] s_BitratesV1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] s_BitratesV2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        static readonly int[] s_RatesV1 = { 44100, 48000, 32000 };

        /// <summary>The clip of the downloaded bytes: as long as their MPEG Layer III frames, else empty.</summary>
        AudioClip Decoded(byte[] bytes)
        {
            int samples = 0, frequency = 44100, channels = 1, i = 0;
            while (m_Type == AudioType.MPEG && i + 4 <= bytes.Length)
            {
                int version = (bytes[i + 1] >> 3) & 3, layer = (bytes[i + 1] >> 1) & 3;
                int bitrate = (bytes[i + 2] >> 4) & 15, rate = (bytes[i + 2] >> 2) & 3, padding = (bytes[i + 2] >> 1) & 1;
                if (bytes[i] != 0xFF || (bytes[i + 1] & 0xE0) != 0xE0 || version == 1 || layer != 1 || bitrate == 0 || bitrate == 15 || rate == 3)
                {
                    i++;
                    continue;
                }
                // version 3 is MPEG 1, 2 is MPEG 2, 0 is MPEG 2.5.
                frequency = s_RatesV1[rate] / (version == 3 ? 1 : version == 2 ? 2 : 4);
                channels = ((bytes[i + 3] >> 6) & 3) == 3 ? 1 : 2;
                int kbps = version == 3 ? s_BitratesV1[bitrate] : s_BitratesV2[bitrate];
                int perFrame = version == 3 ? 1152 : 576;
                samples += perFrame;
                i += Math.Max(4, perFrame / 8 * kbps * 1000 / frequency + padding);
            }
            return AudioClip.Create("downloaded", samples, channels, frequency, false);
        }
    }
}
