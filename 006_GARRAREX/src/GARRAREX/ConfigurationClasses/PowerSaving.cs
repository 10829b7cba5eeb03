/*
 * Frame-rate limiting settings, with PowerSavingProcessor attached as the processor.
 * LimitFrameRate is created by an initialiser, so a new instance never has it null.
 */
using GARRAREX.ConfigurationClasses.Utility;
using System;
using GARRAREX.WebService;
using UnityEngine;
using Type = System.Type;

namespace GARRAREX.ConfigurationClasses
{
    [ConfigurationItemProcessor(typeof(PowerSavingProcessor))]
    public class PowerSaving
    {
        public PowerSaving.LimitFrameRate_ LimitFrameRate = new PowerSaving.LimitFrameRate_();
   
        public class LimitFrameRate_
        {
            public bool Enabled;
            public bool Default;
            public int Levels;
        }
    }
}
