/*
 * Filter thresholds: an average level, three memory sizes and an ultra-high flag, plus disable
 * lists by plain name and by device and GPU pair.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class FilterConfig
    {
        public class FuzzyEntry
        {
            public string Device;
            public string Gpu;
        }

        public int AverageLevel;

        public int TotalMemory;
        public int CpuMemory;
        public int GpuMemory;
        public bool IsUltraHigh;

        public string[] FilterDisable;
        public FuzzyEntry[] FuzzyDisable;
    }
}
