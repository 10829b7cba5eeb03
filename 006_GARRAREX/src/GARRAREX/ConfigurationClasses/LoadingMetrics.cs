/*
 * Loading-metrics settings: an enabled flag plus queue size and queue life values.
 */
using System;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class LoadingMetrics
    {
        public bool enabled;
        public int QueueSize;
        public int QueueLife;
    }
}
