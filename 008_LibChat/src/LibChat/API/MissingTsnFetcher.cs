using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Chat.Api.Pub;

namespace LibChat.API
{
    /// <summary>
    /// Tracks missing sequence numbers in a SortedSet and, every two seconds, asks history for each
    /// contiguous run of them.
    /// </summary>
    public class MissingTsnFetcher
    {
        private Logging _logger;
        private LibChatOptions _options;

        public delegate Task<Response> GetHistoryAsync(int count, long maxTsn, long minTsn, bool recursiveBypass, bool compactToBypass = false);
        private GetHistoryAsync _getHistoryAsync;

        public delegate Task MissingTsnGapLimitReached();
        private MissingTsnGapLimitReached _missingTsnGapLimitReached;

        /// <summary>
        /// Must be called before StartFetching; the loop uses all four dependencies.
        /// </summary>
        public void InjectDependencies(Logging logger, LibChatOptions options, GetHistoryAsync getHistoryAsync, MissingTsnGapLimitReached missingTsnGapLimitReached)
        {
            _logger = logger;
            _options = options;
            _getHistoryAsync = getHistoryAsync;
            _missingTsnGapLimitReached = missingTsnGapLimitReached;
        }

        private CancellationTokenSource _refetchCancellationTokenSource =
            new CancellationTokenSource();

        private readonly SortedSet<long> _missingTsns = new SortedSet<long>();

        /// <summary>
        /// Runs the loop on the thread pool and returns at once.
        /// </summary>
        public void StartFetching()
        {
            Task.Run(RefetchTsnGapsAsyncLoop);
        }

        public void StopFetching()
        {
            // Checked only at the top of each loop pass, so the loop exits after the current
            // two-second delay.
            _refetchCancellationTokenSource.Cancel();
        }

        private async void RefetchTsnGapsAsyncLoop()
        {
            while (!_refetchCancellationTokenSource.IsCancellationRequested)
            {
                // Not awaited, so a pass can still be running when the next one starts. A pass
                // that fails (a history request that throws) is logged and the loop goes on.
                _ = RefetchTsnGaps().ContinueWith(pass => _logger.LogMessage(Logging.LogLevel.Error,
                    $"Re-fetching the tsn gaps failed: {pass.Exception?.GetBaseException().Message}"), TaskContinuationOptions.OnlyOnFaulted);
                await Task.Delay(2000);
            }
        }

        private async Task RefetchTsnGaps()
        {
            if (Count() <= 0)
            {
                return;
            }
            // Above the limit the set is dropped in full and the callback fires instead of
            // re-fetching.
            if (Count() > _options.TsnGapLimitToDrop)
            {
                // We are going to clear if its too large because processing the resp blocks processing
                // of new message events
                lock (_missingTsns)
                {
                    _missingTsns.Clear();
                }
                await _missingTsnGapLimitReached();
                return;
            }

            // Null when another thread removed the last gap since the check above.
            var _missingTsnRanges = GetMissingTsnRanges();

            for (var i = 0; i < _missingTsnRanges?.Count; i++)
            {
                var minTsn = _missingTsnRanges[i].First();
                var maxTsn = _missingTsnRanges[i].Last();
                // Inclusive count, e.g. run 5 to 8 gives 8 - 5 + 1 = 4 messages.
                var msgCount = (int)(maxTsn - minTsn + 1);

                _logger.LogMessage(Logging.LogLevel.Warning,
                    $"Tsn Count: {msgCount} TSN gaps found tsn: {minTsn} to {maxTsn}, re-fetching");

                await _getHistoryAsync(msgCount, maxTsn, minTsn, true, true);
            }
        }

        public int Count()
        {
            lock (_missingTsns)
            {
                return _missingTsns.Count;
            }
        }

        /// <summary>
        /// Splits the sorted set into runs of consecutive values, e.g. {3,4,5,9} gives [3..5] and
        /// [9]; returns null when empty.
        /// </summary>
        public List<MissingTsnRange> GetMissingTsnRanges()
        {
            lock (_missingTsns)
            {
                if (_missingTsns.Count == 0)
                {
                    _logger.LogMessage(Logging.LogLevel.Error, "Tried to get missing tsn ranges when there were no missing tsn's.");
                    return null;
                }

                var toReturn = new List<MissingTsnRange>();

                var currentTsnRange = new MissingTsnRange(_logger);

                // ElementAt walks the set from the start on each call, so this loop is quadratic in
                // the set size.
                for (var i = 0; i < _missingTsns.Count; i++)
                {
                    //initialize the list on the first tsn
                    if (i == 0)
                    {
                        currentTsnRange.InsertTsnGap(_missingTsns.ElementAt(i));
                        continue;
                    }

                    //if the tsn is within the range or to the right of the range (the range may be constructed on the right side if the range holds non-sequential tsns) then insert it into the current missing tsn gap
                    if (currentTsnRange.IsInsideRange(_missingTsns.ElementAt(i)))
                    {
                        currentTsnRange.InsertTsnGap(_missingTsns.ElementAt(i));
                    }
                    else//create a new tsn gap range and reset the current tsn gap range
                    {
                        toReturn.Add(currentTsnRange);
                        currentTsnRange = new MissingTsnRange(_logger);
                        currentTsnRange.InsertTsnGap(_missingTsns.ElementAt(i));
                    }
                }

                toReturn.Add(currentTsnRange);

                return toReturn;
            }
        }


        /// <summary>
        /// Gets the first missing tsn in the MissingTsnGaps range
        /// </summary>
        public long First()
        {
            lock (_missingTsns)
            {
                if (_missingTsns.Count == 0)
                {
                    _logger.LogMessage(Logging.LogLevel.Error, "Tried to get the first value from a missing tsn gap when it had none.");
                    // -1 signals an empty set; callers must check for it.
                    return -1;
                }

                return _missingTsns.First();
            }
        }

        /// <summary>
        /// Takes the current message tsn of the new message and the the tsn that it is compared to (lastTsn) and inserts the middle values to the MissingTsnRange
        /// </summary>
        public void InsertTsnGaps(long tsn, long tsnComparitor, bool forwards)
        {
            // Forwards or backwards, callers pass the upper tsn first and the values strictly
            // between the two are added, e.g. comparator 10 and tsn 14 add 11, 12 and 13.
            var seekFrom = tsnComparitor + 1;

            _logger.LogMessage(Logging.LogLevel.Warning, $"Inserted the missing tsn range from: {seekFrom} to {tsn}");

            lock (_missingTsns)
            {
                for (long i = seekFrom; i < tsn; i++)
                {
                    // Duplicates are logged and skipped, not added twice.
                    if (!_missingTsns.Contains(i))
                    {
                        _missingTsns.Add(i);
                    }
                    else
                    {
                        _logger.LogMessage(Logging.LogLevel.Warning, "Tried to insert a tsn gap in the MissingTsnGap range that was already present.");
                    }
                }
            }
        }

        /// <summary>
        /// Takes in a message tsn and uses the tsn to remove the rightful place in the MissingTsnGaps
        /// </summary>
        public void RemoveFromTsnGaps(long tsn)
        {
            lock (_missingTsns)
            {
                if (_missingTsns.Contains(tsn))
                {
                    _missingTsns.Remove(tsn);
                }
            }
        }
    }
}
