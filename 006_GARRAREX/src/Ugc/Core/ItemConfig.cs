/*
 * Loads a UGC item's JSON config as a dictionary, preferring a disk-backed cache and falling back
 * to an HTTP fetch. Init must run before Get, because Get, FetchData and RetrieveData all use the
 * static cache that Init creates and registers with the shared cache service. Get looks for a
 * cached entry and its stored ETag, and reads the cached bytes when the caller supplied no
 * different ETag. Otherwise FetchData sends a request carrying the stored ETag: a 304 reply reuses
 * the cached bytes, and any other success writes the body and its ETag to the cache. ExtractData
 * then decodes the bytes as UTF-8 JSON, yielding null when there are no bytes or parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using BestHTTP;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using GARRAREX.Data.Resources;
using static GARRAREX.Services;
using GARRAREX.Utils;
using JsonFx.Json;

namespace Ugc.Core
{
    public static class ItemConfig
    {
        /// <summary>
        /// Name under which the cache is registered with the shared cache service; the HDDCache
        /// itself is constructed with the separate string "ugc_item_config".
        /// </summary>
        private const string ugcItemConfigCacheName = "ugc_item_config_cache";
        /// <summary>
        /// Null until Init runs, and every other method dereferences it.
        /// </summary>
        private static ICache _itemConfigCache;

        // Allocate 0.5MB for UGC item configs
        private const int _cacheCapacity = 512 * 1024;

        /// <summary>
        /// Creates the disk cache capped at 512 * 1024 = 524,288 bytes and registers it so the
        /// shared cache service can reach it by name.
        /// </summary>
        public static void Init()
        {
            var options = new CacheOptions
            {
                m_CapcityInBytes = _cacheCapacity
            };
        
            _itemConfigCache = new HDDCache("ugc_item_config", options);
            Services.SharedCache.RegisterCache(ugcItemConfigCacheName, _itemConfigCache);
        }
        
        public static async UniTask<Dictionary<string, object>> Get(string itemId, string providedETag = null, bool isOwned = false)
        {
            string url = Utils.ItemConfigUrl(itemId);
            // The key is derived from the URL, so an item id maps to the same entry for as long as
            // its URL stays the same.
            string cacheKey = ResourceUtils.GenerateDefaultCacheKey(url);

            LogService.Log(ZString.Format("Fetching item config '{0}' started: url '{1}'", itemId, url));

            Future<bool> existsFuture = _itemConfigCache.Exists(cacheKey);
            await existsFuture;

            bool exists = existsFuture.Get();
            byte[] data = null;
            string eTag = null;

            // Example: with cached ETag "A", a provided ETag of null, "" or "A" reads from the
            // cache, while "B" skips the cache read and goes to the server with If-None-Match "A".
            if (exists)
            {
                Future<Pair<ICache.StatusCode, ICache.EntryHeader>> readFuture = _itemConfigCache.ReadHeader(cacheKey);
                await readFuture;

                // Should always exist, but if we have an error, it's probably fine to move on
                Pair<ICache.StatusCode, ICache.EntryHeader> headerPair = readFuture.Get();
                // If the header read fails, eTag stays null and the fetch below is sent without a
                // conditional header.
                if (headerPair.Item1 == ICache.StatusCode.Success)
                {
                    eTag = headerPair.Item2.m_ETag;
                    LogService.Log(ZString.Format("Fetching item config '{0}' found in cache but checking against eTag '{1}'", itemId, eTag));

                    // We also need to check a provided etag, as it's possible we have a stale and outdated etag
                    // If we find a cache entry, but it's not the latest etag, we want to retrieve it from the server
                    if (string.IsNullOrEmpty(providedETag) || providedETag == eTag)
                    {
                        // RetrieveData returns null when the cache read fails, which drops through
                        // to the network fetch below.
                        data = await RetrieveData(itemId, cacheKey);
                    }
                }
            }
            
            // Data is still null here when there is no entry, the header read failed, the provided
            // ETag differed, or the cache read failed.
            if (data == null)
            {
                data = await FetchData(itemId, url, cacheKey, eTag, isOwned);
            }

            // The result is null if neither cache nor network produced bytes or the JSON is
            // invalid, so callers must handle null.
            return ExtractData(data, itemId, url);
        }
        /// <summary>
        /// Builds the request and sends it at once, so callers only await its response; returns
        /// null when the URL cannot be parsed into a Uri.
        /// </summary>
        private static HTTPRequest JsonHttpRequest(string url, string eTag)
        {
            try
            {
                var request = new HTTPRequest(new Uri(url));
                Valmetix.AssetSession.Attach(request);
                request.AddHeader("Content-Type", "application/json");
                if (!string.IsNullOrEmpty(eTag))
                {
                    // Lets the server answer 304 when its current ETag matches, instead of sending
                    // the body again.
                    request.AddHeader("If-None-Match", eTag);
                }
                request.Send();
                return request;
            }
            catch (UriFormatException e)
            {
                LogService.LogError(ZString.Format("JSON request URL '{0}' is invalid: {1}", url, e.Message));
            }

            return null;
        }

        /// <summary>
        /// Returns the response body, or the cached bytes on a 304, and stores a fresh body in the
        /// cache; a non-success response yields null after logging.
        /// </summary>
        private static async UniTask<byte[]> FetchData(string itemId, string url, string cacheKey, string eTag, bool isOwned)
        {
            byte[] data = null;
            
            LogService.Log(ZString.Format("Fetching item config '{0}' from url with ETag '{1}'", itemId, eTag));
            
            HTTPRequest request = JsonHttpRequest(url, eTag);
            HTTPResponse response = await request.GetHTTPResponseAsync();
            
            // Instead of testing the response of a dictionary (could be null)
            // Directly test the response status
            if (response.IsSuccess)
            {
                // Special case 304: Not Modified.
                // Read the data from the cache
                if (response.StatusCode == 304 && !string.IsNullOrEmpty(eTag))
                {
                    data = await RetrieveData(itemId, cacheKey);
                }

                if (data == null)
                {
                    // Data already will have been set if we had a 304 response
                    data = response.Data;

                    // Clone the response headers and convert into a cache entry.
                    List<string> etags;
                    // Only the first ETag value is stored; without one the entry has no ETag, so
                    // the next Get sends an unconditional request.
                    response.Headers.TryGetValue("etag", out etags);

                    ICache.WriteOptions cacheOptions = default;
                    if (etags != null && etags.Count > 0)
                    {
                        cacheOptions.SetETag(etags[0]);
                    }
                    else
                    {
                        LogService.LogWarning(ZString.Format("Fetched item config '{0}' but no ETag returned", itemId));
                    }

                    // Cache the item.
                    // We store items that we own longer as a fail-safe
                    // In case we have connection issues when logging in, so we can still load owned items
                    if (!isOwned)
                    {
                        // Entries for items that are not owned expire 86,400 seconds after the
                        // current Unix time; owned items get no expiration set here.
                        const int oneDayInSeconds = 24 * 60 * 60;
                        long epoch = UnixTime.Now() + oneDayInSeconds;

                        cacheOptions.SetExpiration(epoch);
                    }
                    // A failed write is only logged; the fetched bytes are still returned to Get.
                    Future<ICache.StatusCode> writeFuture = _itemConfigCache.Write(cacheKey, cacheOptions, data);
                    await writeFuture;
                    if (!writeFuture.IsSuccess)
                    {
                        LogService.LogError(ZString.Format("Fetched item config '{0}' failed to write to cache", itemId));
                    }
                }
            }
            else
            {
                string exceptionMessage = request.Exception != null ? request.Exception.Message : "No exception message";
                LogService.LogError(
                    ZString.Format("Failed to fetch item config '{0}' with response status '{1}' and exception: {2}",
                        itemId, request.Response.StatusCode, exceptionMessage));
            }

            return data;
        }

        /// <summary>
        /// Returns the cached bytes on success, or null after logging the cache status for any
        /// other result.
        /// </summary>
        private static async UniTask<byte[]> RetrieveData(string itemId, string cacheKey)
        {
            Future<Pair<ICache.StatusCode, byte[]>> data = _itemConfigCache.Read(cacheKey);
            await data;

            if (data.Get().Item1 == ICache.StatusCode.Success)
            {
                byte[] shirtConfig = data.Get().Item2;
                LogService.Log(ZString.Format("Retrieving item config '{0}' found in cache", itemId));

                return shirtConfig;
            }

            LogService.LogError(ZString.Format("Failed to retrieve item config '{0}' with cache status '{1}'", itemId, data.Get().Item1));

            return null;
        }

        /// <summary>
        /// Both the UTF-8 decode and the deserialize sit inside the try, so any exception from
        /// either is logged and leaves the result null.
        /// </summary>
        private static Dictionary<string, object> ExtractData(byte[] data, string itemId, string url)
        {
            Dictionary<string, object> itemConfig = null;
            
            if (data != null)
            {
                try
                {
                    string json = System.Text.Encoding.UTF8.GetString(data);
                    itemConfig = JsonReader.Deserialize<Dictionary<string, object>>(json);
                    
                    LogService.Log(ZString.Format("Fetching item config '{0}' completed successfully", itemId));
                }
                catch (Exception e)
                {
                    LogService.LogError(
                        ZString.Format(
                            "Failed to parse item config '{0}' json from '{1}'. Exception: {2}",
                            itemId,
                            url,
                            e.Message
                        )
                    );
                }
            }
            else
            {
                LogService.LogError(ZString.Format("Extracting item config '{0}' passed no data", itemId));
            }
            
            return itemConfig;
        }
    }
}
