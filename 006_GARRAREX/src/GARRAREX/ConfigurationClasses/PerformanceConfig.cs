/*
 * Performance reporting settings: sample and upload frequencies, an upload cap and a custom
 * endpoint.
 */
using System;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class PerformanceConfig
    {
        public bool baotris_enabled;
        public float sampleFrequency;
        public float uploadFrequency;
        public int maxUploads;
        public string customEndpoint;
    }
}
