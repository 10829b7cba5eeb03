/*
 * Logging settings: a forced level name, channel names mapped to string values, and a nested flag
 * that toggles WSLogger.
 */
using System;
using System.Collections.Generic;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    public class Logging
    {
        public string ForcedLevel;
        public Dictionary<string, string> Channels;
        public Logging.WSLogger_ WSLogger;

        public class WSLogger_
        {
            public bool enabled;
        }
    }
}
