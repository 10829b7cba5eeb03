// Stand-in for the TikTok share kit's native media picker (the device's photo library, read for the latest video): this build has no media library, so no video is available and a pick answers with no asset.
using System;

public static class TikTokMediaPicker
{
    /// <summary>False: there is no media library to hold a video.</summary>
    public static bool VideoMediaIsAvailable()
    {
        return false;
    }

    /// <summary>Hands the latest media's asset identifier to onPicked; null here, as there is none.</summary>
    public static void PickLatestMedia(Action<string> onPicked)
    {
        onPicked?.Invoke(null);
    }
}
