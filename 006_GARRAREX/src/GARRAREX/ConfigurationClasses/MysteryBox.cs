/*
 * Mystery box settings read from the MysteryBox entry, with a fresh default instance when the
 * entry is missing. The Gem, Retry and FTUE objects are created by initialisers, so the default
 * instance can be read without null checks. PlatformEnabled looks up the current device platform
 * in the platforms map. FTUE.AllowAdverts gates video adverts by account age against server time.
 */
using System;
using System.Collections.Generic;
using GARRAREX.WebService;
using GARRAREX.Utils;

namespace GARRAREX.ConfigurationClasses
{
    public class MysteryBox
    {
        public int Cost = 100;
        public bool enabled;
        public Dictionary<string, bool> platforms;
        public Gem Gems = new Gem();
        public Retry Retries = new Retry();
        public Dictionary<string, object> NewItems;
        public Dictionary<string, object> Theme;
        public float DelayReveal = 1.5f;
        public FTUE NewUser = new FTUE();

        /// <summary>
        /// Falls back to false when the current device platform has no entry in platforms.
        /// </summary>
        public bool PlatformEnabled
        {
            get
            {
                return DictionaryUtils.GetValue(platforms, Brivator.Hub.GetDevicePlatform(), false);
            }
        }

        public static MysteryBox GetConfig()
        {
            if (!Services.Configuration.GetValue("MysteryBox", out MysteryBox config))
            {
                DebugAssert.Message("MysteryBox config not found, returning default config");
                return new MysteryBox();
            }

            return config;
        }

        public class Gem
        {
            public bool Enabled;
            public int Cost = 100;
        }

        public class FTUE
        {
            public int DisableVideoUntilAccountTime;
            
            /// <summary>
            /// Returns false while no user exists. Otherwise it returns true once server time
            /// passes the account creation time plus DisableVideoUntilAccountTime seconds. For
            /// example, with DisableVideoUntilAccountTime 86400, adverts are allowed one day after
            /// creation.
            /// </summary>
            public bool AllowAdverts()
            {
                if (!Services.Ref.User.Exists)
                {
                    return false;
                }
                
                DateTime seed = UnixTime.DateTimeSeed;
                
                // CreatedDT is treated as seconds counted from UnixTime.DateTimeSeed.
                DateTime userCreatedDT = seed.AddSeconds(Services.User.CreatedDT);

                DateTime disableAdvertsUntil = userCreatedDT.AddSeconds(DisableVideoUntilAccountTime);

                return WebServices.ServerTime > disableAdvertsUntil;
            }
        }

        public class Retry
        {
            public int Number = 3;
            public int Delay = 5000;
            public int InitalDelay = 2000;
        }
    }
}
