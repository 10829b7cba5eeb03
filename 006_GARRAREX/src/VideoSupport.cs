/*
 * Reports whether the device supports video playback; as written, it returns true for every
 * device.
 */
using UnityEngine;

internal class VideoSupport
{
    public static bool DeviceSupportsVideoPlayback()
    {
        return true;
    }
}
