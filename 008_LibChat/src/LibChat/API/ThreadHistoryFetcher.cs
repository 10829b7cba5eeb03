using System;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api.Pub;
using LibChat.API.Interfaces;
using LibChat.Exceptions;
using TimeoutException = LibChat.Exceptions.TimeoutException;

namespace LibChat.API;

/// <summary>
/// Allows one history request at a time, guarded by _isRequestingHistory. The flag is cleared by
/// FinishedFetching when ThreadHistory flushes, by the timeout, or when sending the request throws.
/// </summary>
public class ThreadHistoryFetcher
{
    private Thread? _thread;
    private Logging? _logger;
    private ILibChatConnection? _libChatConnection;
    private ThreadHistory? _threadHistory;
    private MissingTsnFetcher? _missingTsnFetcher;
    /// <summary>
    /// This is volatile because it is polled across awaits and cleared from the flush path.
    /// </summary>
    private volatile bool _isRequestingHistory = false;
    private const int MAX_HISTORY_REQUEST_COUNT = 50;
    private const int HISTORY_TIMEOUT_MAX_IN_MS = 10000;
    private int _currentHistoryTimeoutInMs = 0;
    public long MinFetchedTsn { get; private set; } = 1;
    public int InitialRequestedHistoryCount { get; private set; }
    public void InjectDependencies(Thread Thread, Logging Logger, ILibChatConnection Connection, ThreadHistory ThreadHistory, MissingTsnFetcher missingTsnFetcher)
    {
        _thread = Thread;
        _logger = Logger;
        _libChatConnection = Connection;
        _threadHistory = ThreadHistory;
        _missingTsnFetcher = missingTsnFetcher;
    }
    public async Task GetInitialHistoryAsync(int count)
    {
        //We want to find out if the last message we have cached is the first message (tsn = 1) in the chat.
        MinFetchedTsn = _threadHistory!.Messages.Count > 0 ? _threadHistory.Messages.Last().Value.Tsn : 1;

        if (_threadHistory.Messages.Count > 0)
        {
            _logger!.LogMessage(Logging.LogLevel.Info,$"LibChat: Requesting the initial history with the last cached message tsn of: {_threadHistory.Messages.Last().Value.Tsn} MinTsn: {_thread!.MinTsn}");
        }

        await GetHistoryAsync(count, minTsn:MinFetchedTsn);
    }

    public async Task GetHistoryAsync(int count, long maxTsn = 0, long minTsn = 0)
    {
        // This must be set before sending, because assimilation compares buffered visible messages
        // against it.
        if (!_isRequestingHistory)
            InitialRequestedHistoryCount = count;
        await GetHistoryAsync(count, maxTsn, minTsn, false, false);
        _currentHistoryTimeoutInMs = 0;
        // Polls every 500 ms for up to 10000 ms. Chained requests reset the counter, which
        // lengthens the wait.
        while (_isRequestingHistory && _currentHistoryTimeoutInMs < HISTORY_TIMEOUT_MAX_IN_MS)
        {
            await Task.Delay(500);
            _currentHistoryTimeoutInMs += 500;
        }

        if (_isRequestingHistory && _currentHistoryTimeoutInMs >= HISTORY_TIMEOUT_MAX_IN_MS)
        {
            _logger!.LogMessage(Logging.LogLevel.Error, "There was a timeout when trying to request the threads history");
            // The flag is cleared before throwing so a later request can start.
            _isRequestingHistory = false;
            throw new TimeoutException();
        }
    }
    
    //the critical path for our delayed and deleted messages!
    //requestedHistoryCount is just the number of messages we request and count is also the number of messages that we request.
    public async Task<Response?> GetHistoryAsync(int count, long maxTsn, long minTsn, bool recursiveBypass, bool compactToBypass = false)
    {
        long MinTsn = _thread!.MinTsn;
        
        var isOverFetching = false;

        if (maxTsn > 0 && maxTsn >= MinTsn && count > (maxTsn + 1 - MinTsn))
        {
            // For example, with MinTsn 1, maxTsn 10 and count 25, this asks for 10 and does not
            // double the count.
            count = (int)(maxTsn + 1 - MinTsn);
            isOverFetching = true;
        }
        if (recursiveBypass)
        {
            _currentHistoryTimeoutInMs = 0;
        }
        
        if (_isRequestingHistory == false || recursiveBypass)
        {
            _isRequestingHistory = true;
            // A plain request asks for double the count, for example 20 becomes 40. The cap is 50.
            var requestHistoryCount = isOverFetching || recursiveBypass? count : count * 2;
            if (requestHistoryCount > MAX_HISTORY_REQUEST_COUNT)
            {
                _logger!.LogMessage(Logging.LogLevel.Error, $"We tried to request a history count of {requestHistoryCount} the max we are allowed to request is {MAX_HISTORY_REQUEST_COUNT}");
                requestHistoryCount = MAX_HISTORY_REQUEST_COUNT;
            }
            
            //set our remaining count for the number of timess we get a message.
            _threadHistory!.HistoryGetRemainingCount = requestHistoryCount;

            var fetchMessageDirectlyAfter = (ulong)0;

            //SUPER IMPORTANT LOGIC PIECE!!
            //if we want to compact "chat sessions" this is what we need to work out how many messages to not fetch. Remember that all we have to do to find the gaps is that 
            //we find where theres missing tsns. (use the _missingTsnFetcher to work out which Tsns we need to stop fetching at.)

            if (!compactToBypass)
            {
                // CompactTo is one below the first missing tsn when gaps exist, otherwise the
                // highest tsn in Messages, or 0 when there are none. compactToBypass always sends
                // 0.
                if (_missingTsnFetcher!.Count() > 0)
                {
                    fetchMessageDirectlyAfter = (ulong)(_missingTsnFetcher.First() - 1);
                }
                else
                {
                    if (_threadHistory!.Messages.Any())
                    {
                        fetchMessageDirectlyAfter = (ulong) _threadHistory.Messages.Last().Value.Tsn;
                    }
                }   
            }
            var limit = (uint)requestHistoryCount;
            var req = new Request
            {
                ThreadHistory = new Chat.Api.Pub.Thread.History_Req
                {
                    Limit = limit,
                    ThreadId = _thread.Id,
                    MaxTsn = (ulong)maxTsn,
                    CompactTo = fetchMessageDirectlyAfter
                }
            };
            // A minTsn of 0 leaves MinTsn unset in the request.
            if(minTsn != 0)
                req.ThreadHistory.MinTsn = (ulong) minTsn;
                
            try
            {
                return await _libChatConnection!.SendMessage(req, _thread, 0);
            }
            catch
            {
                _isRequestingHistory = false;
                throw;
            }
        }

        // Null means a request was already in flight and this one was not sent.
        return null;
    }
    

    public void FinishedFetching()
    {
        InitialRequestedHistoryCount = -1;
        _isRequestingHistory = false;
    }
}
