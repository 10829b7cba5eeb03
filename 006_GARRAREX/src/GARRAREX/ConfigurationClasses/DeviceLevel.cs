/*
 * Holds per-platform device-tier data read from configuration: string-keyed integer tables for
 * Android and Steam memory sizes, an iOS generation table, a platform enable map, and ultra-high
 * allow and deny lists.
 */
using System.Collections.Generic;

namespace GARRAREX.ConfigurationClasses
{
    public class DeviceLevel
    {
        public class DeviceCategories
        {
            public Dictionary<string, int> TotalMemory;
            public Dictionary<string, int> CpuMemory;
            public Dictionary<string, int> GpuMemory;
        }

        public class iOS_
        {
            public Dictionary<string, int> Generation;
        }

        public Dictionary<string, bool> enabledPlatforms;
        public DeviceCategories Android;
        public DeviceCategories Steam;
        public iOS_ iOS;

        public string[] UltraHighWhite;
        public string[] UltraHighBlack;
        public bool IsUltraHighEnabled;
    }
}
