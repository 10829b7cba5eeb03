/*
 * Photo filter configuration loaded as a ConfigurationItemBase, with PhotoFiltersProcessor
 * attached as its processor. PhotoConfigs, keyed by name, hold an enable level, a platform map and
 * lists of disabled filters and GPUs. Filters, keyed by name, hold device thresholds and disable
 * lists. GlobalFilterDisable maps keys to filter names.
 */
using System;
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses.Utility;
using GARRAREX.Utils;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(PhotoFiltersProcessor))]
    public class PhotoFilters : ConfigurationItemBase
    {
        public Dictionary<string, PhotoConfig> PhotoConfigs;
        public Dictionary<string, Filter> Filters;
        public Dictionary<string, string[]> GlobalFilterDisable;

        public class PhotoConfig
        {
            public int EnabledLvl;
            public Dictionary<string,bool> Platforms;
            public string[] FilterDisable;
            public string[] GPUDisable;
        }

        /// <summary>
        /// Device thresholds for a filter: average level, total, CPU and GPU memory, and an
        /// ultra-high flag. These sit alongside its FilterDisable names and FuzzyDisable entries.
        /// </summary>
        public class Filter
        {
            public int AverageLevel;
            public int TotalMemory;
            public int CpuMemory;
            public int GpuMemory;
            public bool IsUltraHigh;
            public string[] FilterDisable;
            public Fuzzy[] FuzzyDisable;
            
            /// <summary>
            /// Each Fuzzy entry pairs a Device string with a Gpu string.
            /// </summary>
            public class Fuzzy
            {
                public string Device;
                public string Gpu;
            }
        }
    }
}
