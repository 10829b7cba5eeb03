/*
 * Gates rewarded-advert requests by reward category. CheckRateLimit maps a category to its own web
 * request, sends it, and then asks the ServeService subsystem for a boolean result for the given
 * placement. AdvertWatched clears the availability flag of a category's stored RateLimit entry,
 * which also carries a limited flag and a reset time checked against server time.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Models.Playground.Templates.AdTokens;
using GARRAREX.Playground;
using GARRAREX.Playground.Microservice;
using static GARRAREX.Services;
using GARRAREX.WebService;
using NSubsystem;
using UnityEngine;

namespace Adverts
{
    [GARRAREX.ServiceImplementation]
    public class AdvertRateLimit
    {
        /// <summary>
        /// Keyed by category; AdvertWatched only updates entries already present here and never
        /// adds one.
        /// </summary>
        private readonly Dictionary<eRateLimit, RateLimit> _rateLimit = new();

        public enum eRateLimit
        {
            Coins,

            MysteryBox,
            BuildTime,
            DailyCoins,
            Inscene,
        }

        private class RateLimit
        {
            public bool RateLimited { get; set; }
            public bool IsAvailable { get; set; }
            public DateTime ResetTime { get; set; }

            public bool CanRequestToken()
            {
                LogService.Log("AdvertRateLimit CanRequestToken Called");
                if(RateLimited)
                {
                    LogService.Log("AdvertRateLimit CanRequestToken Called: IsRateLimited");
                    // The comparison is strict: with ResetTime at 12:00:00, a server time of
                    // exactly 12:00:00 still returns false, and one tick later returns true.
                    return WebServices.ServerTime > ResetTime;
                }

                // IsAvailable is not read here, so an entry that is not rate limited allows a
                // request even after its advert was marked watched.
                return true;
            }
        }
        
        
        public async UniTask<bool> CheckRateLimit(AdvertRateLimit.eRateLimit rateLimit, ePlacementName placement)
                {
                    // Any value outside the five named categories falls back to the coin reward
                    // request.
                    IWebRequest request = rateLimit switch
                    {
                        eRateLimit.Coins => new AdWatchRewardRequest(),
                        eRateLimit.MysteryBox => new AdSecondMysteryBoxOpenRequest(),
                        eRateLimit.BuildTime => new AdBuildTimeRequest(),
                        eRateLimit.DailyCoins => new AdDailyCoinsRequest(),
                        eRateLimit.Inscene => new InSceneCoinRequest(),
                        _ => new AdWatchRewardRequest()
                    };

                    // This is awaited to completion, so the serve lookup below runs only after the
                    // request finishes.
                    await request.RequestAsync(request);
                    return await Subsystem<ServeService>.Instance.GetServeResult((AdWatchRewardRequest)request, placement);
                            
                }
        
        public void AdvertWatched(eRateLimit placement)
        {
            LogService.Log("AdvertRateLimit Advert Watched with key " + placement);
            // Unknown keys are skipped without creating an entry.
            if(_rateLimit.ContainsKey(placement))
            {
                _rateLimit[placement].IsAvailable = false;
                LogService.Log("AdvertRateLimit Advert Watched with key " + placement + " Is Available = " + _rateLimit[placement].IsAvailable);
                
            }
        }
        
    }
}
