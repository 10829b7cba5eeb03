/*
 * Shared static table of KeyFrameData by name, read by KeyframeSequenceData.ParseData.
 */
using System.Collections.Generic;

namespace Homebrew.Animations
{
    public static class KeyFrameContainer
    {
        public static Dictionary<string, KeyFrameData> KeyFrames = new Dictionary<string, KeyFrameData>();
    }
}
