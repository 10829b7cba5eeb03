/*
 * Per-picture settings keyed by name, each with an Enabled flag and a CoolDown value.
 * PictureServiceCoolDownProcessor is attached as its configuration item processor.
 */
using System;
using System.Collections.Generic;
using GARRAREX.WebService;
using UnityEngine;
using GARRAREX.ConfigurationClasses.Utility;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(PictureServiceCoolDownProcessor))]
    public class PictureServiceCoolDown
    {
        public Dictionary<string, PictureSettings> Pictures;

        public class PictureSettings
        {
            public bool Enabled;
            public int CoolDown;
        }
    }
}
