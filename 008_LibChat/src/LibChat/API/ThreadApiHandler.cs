/*
 * Sends thread-level requests for one Thread: cursor moves, publishing thread data and itinerary
 * bumps. InjectDependencies, which Thread.InitialiseDependencies calls, must run first because
 * every request uses the stored connection. PutData sends the data through SetThreadData and
 * caches the data the server returns.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Chat.Api.Pub.Client;
using Chat.Api.Pub.Itinerary;
using Chat.Api.Pub.Message;
using Chat.Api.Pub.Roster;
using Chat.Api.Pub.Thread;
using Google.Protobuf;
using LibChat.Caching;
using GARRAREX.Utils;
using Newtonsoft.Json.Linq;
using static LibChat.Caching.CachingConstants;
using Request = Chat.Api.Pub.Request;
using Response = Chat.Api.Pub.Response;

namespace LibChat.API
{
    public class ThreadApiHandler
    {
        private ILibChatConnection _libChatConnection;
        private ChatCacheProvider _cacheProvider;
        private LibChatOptions _options;
        /// <summary>
        /// Debounce time for Bump, kept per handler and so per thread; MinValue lets the first bump
        /// through.
        /// </summary>
        private DateTime _itineraryBumpLastSent = DateTime.MinValue;
        private Thread _thread;

        public void InjectDependencies(ILibChatConnection libChatConnection, Thread thread, ChatCacheProvider chatCacheProvider, LibChatOptions options)
        {
            _libChatConnection = libChatConnection;
            _thread = thread;
            _cacheProvider = chatCacheProvider;
            _options = options;
        }

        public async Task SendCursorChangeAsync(string threadId, long highTsn, long Tsn = long.MaxValue)
        {
            Request req = new Request
            {
                RosterCursor = new Cursor_Req()
                {
                    ThreadId = threadId,
                    Tsn = (ulong) (Tsn == long.MaxValue ? highTsn : Tsn)
                }
            };
            await _libChatConnection.SendMessage(req, _thread);
        }

        public async Task<JToken> PutData(Thread thread, JToken data)
        {
            // The server's reply, not the input, is cached under ThreadData, and that includes a
            // null result.
            JToken dataPublished = await SetThreadData(thread, data);
            _cacheProvider.PutCacheItem(CacheType.ThreadData, dataPublished, thread.Id);
            return dataPublished;
        }
        
        private async Task<JToken> SetThreadData(Thread thread, JToken data)
        {
            Request req = new Request
            {
                ThreadData = new Data_Req()
                {
                    ThreadId = thread.Id,
                }
            };
            
            // With null data the request goes out without a payload, and whatever data comes back
            // is still parsed and returned.
            if (data != null)
            {
                // The cast throws for any token that is not a JSON object, and an object without a
                // "version" key is rejected before anything is sent.
                if (!((JObject) data).TryGetValue("version", out _))
                {
                    throw new Exception("Data must contain a version!");
                }
                
                req.ThreadData.DataPub = ByteString.CopyFrom(Encoding.UTF8.GetBytes(data.ToString()));
            }
            
            Response res = await _libChatConnection.SendMessage(req, thread);
            
            // No ThreadData part or an empty payload both give null rather than an empty object.
            if (res.ThreadData == null)
            {
                return null;
            }
            
            if (res.ThreadData.DataPub.IsEmpty)
            {
                return null;
            }
            
            return JObject.Parse(Encoding.UTF8.GetString(res.ThreadData.DataPub.ToByteArray()));
        }

        public async Task Bump(string threadId)
        {
            // Uses <=, so a bump exactly at the debounce boundary is sent.
            if (_itineraryBumpLastSent.AddSeconds(_options.ItineraryBumpDebounceTimer) <= DateTime.Now)
            {
                _itineraryBumpLastSent = DateTime.Now;
                Request req = new Request
                {
                    ItineraryBump = new Bump_Req()
                    {
                        ThreadId = threadId
                    }
                };
                
                await _libChatConnection.SendMessage(req);
            }
        }
    }
}
