/*
 * Holds Gadsme channel limits and picks one according to the device's memory size tier.
 */
namespace GARRAREX.Advertising
{
    public class GadsmePlacementsConfig
    {
        public int maxGadsmePlacements { get; set; }
        public int highEndChannels { get; set; }
        public int[] memSizes { get; set; }
        public int[] channelsPerMemSize { get; set; }

        /// <summary>
        /// Returns the channel count of the first tier whose memSizes bound is at or above memSize.
        /// For example, bounds {2048, 4096} with counts {1, 2} give 2 for 3000, and anything above
        /// 4096 falls through to highEndChannels.
        /// </summary>
        public int GetChannelLimitForMemSize(int memSize)
        {
            if (memSizes.Length != channelsPerMemSize.Length)
            {
                LogService.LogError("GadsmePlacementsConfig - memSizes length doesn't match channelsPerMemSize length");
                return maxGadsmePlacements; // Fallback to max placements if lengths don't match
            }

            for (int i = 0; i < memSizes.Length; i++)
            {
                if (memSize <= memSizes[i])
                {
                    return channelsPerMemSize[i];
                }
            }

            return highEndChannels;
        }
    }
}
