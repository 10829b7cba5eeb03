/*
 * Times a batch of recorded resource requests against the resource manager. It reads two
 * JSON-lines request logs and turns their lines into entries, dropping any whose absolute URI was
 * already seen. It then starts one CDN read per entry of a supported type and polls the returned
 * futures once per yielded frame until all are done. Finally it logs how many entries were
 * collected and how many milliseconds passed from starting the requests to the last one
 * completing.
 */
using System.Collections.Generic;
using System.IO;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using GARRAREX.Async;
using UnityEngine;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Data.Resources
{

    // This Class's  class is to be used to analyze the performance of the the ResourceManager
    public static class ResourceManagerPerformanceAnalyzer
    {
        public static async UniTask RunAnalysisSuite()
        {
            IResourceManager resourceManager = Services.ResourceManager;
            List<ResourceEntry> resourceEntries = new List<ResourceEntry>();

            // A missing request file stops the suite before anything is timed. Lines that fail to
            // parse are only logged and do not stop it.
            if (!CollectResourceRequestLoadNoAlloc(resourceEntries))
            {
                LogService.LogError("APPCacheBuilder: Failed to collect resource request load no alloc entries.");
                return;
            }

            // The clock starts after collection, so file reading and JSON parsing are not part of
            // the measured time.
            long startTimestampMilliSeconds = UnixTime.NowUTCMilliSeconds();

            // Perform the load no alloc for each entry
            List<Future> futures = new List<Future>(resourceEntries.Count);

            foreach (ResourceEntry entry in resourceEntries)
            {
                Future future = null;

                // SetReadMode replaces the default CACHE|CDN with CDN alone, so no request is
                // served from the local cache. SetVersion turns any version below -1 into -1,
                // which means any version.
                ResourceOptions option = ResourceOptions.Default()
                    .SetVersion(entry.Version)
                    .SetReadMode(ResourceOptions.ReadMode.CDN);

                // Types are matched by full .NET names such as "System.String", not the short
                // names used by ResourceUtils.
                switch (entry.Type)
                {
                    case "System.Byte[]":
                        future = resourceManager.Get<byte[]>(entry.Uri.AbsoluteUri, option);
                        break;
                        
                    case "System.String":
                        future = resourceManager.Get<string>(entry.Uri.AbsoluteUri, option);
                        break;

                    case "UnityEngine.AssetBundle":
                        future = resourceManager.Get<AssetBundle>(entry.Uri.AbsoluteUri, option);
                        break;

                    case "UnityEngine.Texture2D":
                        future = resourceManager.Get<Texture2D>(entry.Uri.AbsoluteUri,  option);
                        break;

                    // No future is created for an unsupported type, so nothing waits on it, yet it
                    // is still included in the logged request count.
                    default:
                        LogService.LogError($"APPCacheBuilder: Unsupported resource type: {entry.Type}");
                        break;
                }

                if (future != null)
                {
                    futures.Add(future);
                }
            }

            // Wait until all futures have completed processing
            while (futures.Count > 0)
            {
                for (int futureIndex = 0; futureIndex < futures.Count; ++futureIndex)
                {
                    if (futures[futureIndex].IsDone)
                    {
                        // The post-decrement makes the loop check the same index again, where the
                        // next future now sits after the removal.
                        futures.RemoveAt(futureIndex--);
                    }
                }

                // Control goes back to the caller each pass, so this loop does not hold its thread
                // while the requests run.
                await UniTask.Yield();
            }

            long endTimestampMilliSeconds = UnixTime.NowUTCMilliSeconds();

            LogService.LogError(ZString.Format("ResourceManagerPerformanceAnalyzer completed {0} requests in {1} ms.", resourceEntries.Count, endTimestampMilliSeconds - startTimestampMilliSeconds));
        }

        private static bool CollectResourceRequestLoadNoAlloc(List<ResourceEntry> resourceEntries)
        {
            // These paths are relative to the process working directory. Both files must exist.
            string[] cachingFiles = new string[]
            {
                "Assets/Config/Caching/Android/resource_request_replay.jsonl",
                "Assets/Config/Caching/Android/resource_request_manual.jsonl"
            };

            // URIs are shared across both files, so the first occurrence wins. For example, if the
            // same URL appears in both files with versions 2 and 3, only the version-2 entry is
            // kept.
            HashSet<string> resourceUriLookup = new HashSet<string>();
            
            foreach (string cachingFile in cachingFiles)
            {
                if (!File.Exists(cachingFile))
                {
                    LogService.LogError($"APPCacheBuilder: Caching config file not found: {cachingFile}");
                    return false;
                }
                
                string[] trackedResources = File.ReadAllLines(cachingFile);
                foreach (string urlString in trackedResources)
                {
                    if (!string.IsNullOrEmpty(urlString) == false) continue;
                    
                    try
                    {
                        // Each line holds one JSON object with its fields at the top level.
                        Dictionary<string, object> jsonData = JsonReader.Deserialize<Dictionary<string, object>>(urlString);
                        if (ResourceEntry.Create(jsonData, out ResourceEntry resourceEntry) == false) continue;
                        if (resourceUriLookup.Add(resourceEntry.Uri.AbsoluteUri) == false) continue;
                        resourceEntries.Add(resourceEntry);
                    }
                    catch ( System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            
            return true;
        }
        
        private class ResourceEntry
        {
            public string Type;
            public System.Uri Uri;
            public int Version;

            /// <summary>
            /// The entry needs a string "type", an absolute "url" and an int "version". A relative
            /// URL such as "/a/b" fails, and so does any missing key. On failure the out value is a
            /// partly filled object, not null.
            /// </summary>
            public static bool Create(Dictionary<string, object> jsonData, out ResourceEntry cacheEntry)
            {
                cacheEntry = new ResourceEntry();
                if (!jsonData.GetValidEntry<string>("type", out cacheEntry.Type)) return false;
                if (!jsonData.GetValidEntry<string>("url", out string urlString)) return false;

                if (!System.Uri.TryCreate(urlString, System.UriKind.Absolute, out cacheEntry.Uri)) return false;
                if (!jsonData.GetValidEntry<int>("version", out cacheEntry.Version)) return false;

                return true;
            }
        }
    }
}
