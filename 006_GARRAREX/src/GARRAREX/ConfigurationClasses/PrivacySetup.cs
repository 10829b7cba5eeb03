/*
 * Configuration for one privacy setting, held in private serialized fields: per-platform access
 * entries, a default option name and a subscription-only flag. DefaultOption parses flag_default
 * by enum name and falls back to None. IsAvailable consults only the Steam access entry.
 */
using System;
using System.Linq;
using Brivator;
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    [Serializable]
    public class PrivacySetup
    {
        [UnityEngine.SerializeField] private PlatformAccess[] access;
        [UnityEngine.SerializeField] private string flag_default;

        [UnityEngine.SerializeField] private bool subscription_only;
        
        public PrivacySettings.eOptions DefaultOption
        {
            get
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "3"
                // yields Nobody. A null string fails the parse and gives None.
                bool parsed = Enum.TryParse<PrivacySettings.eOptions>(flag_default, out PrivacySettings.eOptions value);
                return parsed ? value : PrivacySettings.eOptions.None;
            }
        }

        public bool IsSubscriptionOnly
        {
            get
            {
                return this.subscription_only;
            }
        }
        
        public bool IsAvailable()
        {
            if (this.access == null || this.access.Length == 0)
            {
                return false;
            }
            
            string platform = "Steam";
            
            // The first entry whose platform is "Steam" decides the result. If no entry matches,
            // FirstOrDefault gives false.
            return this.access.Where(entry => { return entry.Platform == platform; }).Select(entry => { return entry.Enabled; }).FirstOrDefault();
        }
    }
}
