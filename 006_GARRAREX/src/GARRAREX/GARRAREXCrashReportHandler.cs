/*
 * Feeds the Unity crash reporter with user metadata. An endless async loop writes the elapsed game
 * time, in whole seconds, under the key "game_time". Broadcasts for save and quit copy their data
 * into the metadata as strings. The constructor registers a configuration listener before it
 * starts the loop, so a later config change can override the poll interval; after applying a
 * non-null config, the listener removes itself. The single StringBuilder is reused on every pass
 * of the loop.
 */
using System;
using System.Linq;
using System.Text;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static GARRAREX.Configuration;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Tech.Utils;
using GARRAREX.Utils;
using UnityEngine;
using UnityEngine.CrashReportHandler;

namespace GARRAREX
{
    public sealed class GARRAREXCrashReportHandler
    {
        private StringBuilder                 stringBuilder        = new StringBuilder(100);
 
        /// <summary>
        /// Seconds to wait between game-time updates. It starts at 1 and changes only when the
        /// configuration supplies a value of at least 1.
        /// </summary>
        private float gameTimePollFrequency = 1;
 
        public GARRAREXCrashReportHandler()
        {
            Services.Configuration.AddListener("CrashReporterConfig", OnCrashReporterConfigChanged);
            
            Setup();
        }
        
        private void SetGameTimePollFrequency(float pollFrequency)
        {
            LogService.Log("CrashReporter", "Overriding game poll frequency: new poll frequency = " + pollFrequency);
            
            // Values below 1 are ignored; for example, 0.5 leaves the current interval in place,
            // so the loop never waits less than a second. The log line above is written before
            // this check, so it appears even for a rejected value.
            if (pollFrequency >= 1.0f)
            {
                gameTimePollFrequency = pollFrequency;
            }
        }
 
        private void Setup()
        {
            RegisterForBroadcastEvents();
            BeginGameTimePollAsync().Forget();
        }
 
        private async UniTaskVoid BeginGameTimePollAsync()
        {
            //Not run in the editor
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor)
            {
                return;
            }
            // The loop runs until the application ends. Each pass reads gameTimePollFrequency
            // afresh, so a config override takes effect at the next wait. The int cast truncates
            // the time, so 12.7 seconds becomes "12".
            while (true) 
            {
                stringBuilder.Clear();
                stringBuilder.Append((int)Time.time);
                SetUserMetaData("game_time",$"{stringBuilder}");
                await UniTask.Delay(TimeSpan.FromSeconds(gameTimePollFrequency));
            }
        }
        
        private void RegisterForBroadcastEvents()
        {
            Services.Broadcaster.Register(DidReceiveBroadcastEvent, BroadcastEvent.UnitySave);
            Services.Broadcaster.Register(DidReceiveBroadcastEvent, BroadcastEvent.ApplicationQuit);
 
        }
        
        private void DidReceiveBroadcastEvent(BroadcastEvent e, System.Collections.Generic.Dictionary<string, object> data, bool logTime = false)
        {
            // Every value is turned into a string with ToString, so a null value in the broadcast
            // data throws here before any metadata is set.
            var dictWithStrings = data.ToDictionary((k) => k.Key, (k) => k.Value.ToString());
            SetUserMetaData(dictWithStrings);
        }
        
        private void SetUserMetaData(System.Collections.Generic.Dictionary<string,string> data)
        {
            foreach (var keyValue in data)
            {
                SetUserMetaData(keyValue.Key, keyValue.Value);
            }
        }
 
        private void SetUserMetaData(string key, string value)
        {
            LogService.Log("CrashReporter", ZString.Format("Setting User Meta Data On Crash Reporter, Key:{0} Value:{1}", key, value));
            CrashReportHandler.SetUserMetadata(key, value);
        }

        private void OnCrashReporterConfigChanged(string s, ValueOverrideLevel level)
        {
            // The listener's own arguments are not used; the whole config object is read again
            // from the configuration service.
            Services.Configuration.GetValue("CrashReporterConfig", out CrashReporterConfig crashReporterConfig);
            if (crashReporterConfig == null)
            {
                DebugAssert.Message("CrashReporterConfig is null, cannot apply settings");
                return;
            }
            SetGameTimePollFrequency(crashReporterConfig.game_time_poll_frequency);
            
            // The listener is removed only after a non-null config has been applied. A null config
            // returns early above and keeps listening.
            Services.Configuration.RemoveListener("CrashReporterConfig", OnCrashReporterConfigChanged);
        }
    }
}
