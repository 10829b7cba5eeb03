/*
 * Groups missing tsns into one range for MissingTsnFetcher.GetMissingTsnRanges. That method walks
 * its sorted missing tsns and starts a new MissingTsnRange whenever the next tsn fails
 * IsInsideRange. A tsn counts as inside when it lies between one below the smallest stored tsn and
 * one above the largest, so only neighbouring or overlapping tsns join a range. For example,
 * missing {3, 4, 5, 9} gives ranges 3..5 and 9..9, each re-fetched using its First and Last.
 */
using System.Collections.Generic;
using System.Linq;
using Chat.Api.Pub;
using LibChat.API;

namespace LibChat.API
{
    public class MissingTsnRange
    {
        private readonly Logging _logger;
        private readonly SortedSet<long> _tsnGaps = new SortedSet<long>();

        public MissingTsnRange(Logging logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the first tsn of the missing range
        /// </summary>
        public long First()
        {
            // First and Last throw on an empty set; GetMissingTsnRanges only hands out ranges that
            // hold at least one tsn.
            return _tsnGaps.First();
        }

        public long Last()
        {
            return _tsnGaps.Last();
        }

        public int Count()
        {
            return _tsnGaps.Count;
        }

        public void InsertTsnGap(long fromTsn, long toTsn = -1)
        {
            // A toTsn of -1 means a single tsn, so -1 itself can't be passed as an end.
            if (toTsn == -1)
            {
                toTsn = fromTsn;
            }
            // The whole span is rejected with a warning unless some tsn in it touches the current
            // range; an empty range accepts anything.
            if (!IsInsideRange(fromTsn, toTsn))
            {
                _logger.LogMessage(Logging.LogLevel.Warning, "Tried to insert a range that was no inside the range of the missing Tsn gap");
                return;
            }

            // The loop includes toTsn, e.g. 4..6 adds 4, 5 and 6.
            for (long i = fromTsn; i < toTsn + 1; i++)
            {
                if (!_tsnGaps.Contains(i))
                {
                    _tsnGaps.Add(i);
                }
                else
                {
                    _logger.LogMessage(Logging.LogLevel.Warning, "Tried to insert a tsn gap in the MissingTsnGap range that was already present.");
                }
            }
        }

        public void RemoveTsnGap(long tsn, out bool isEmpty)
        {
            // isEmpty is true only when this call removed the last tsn.
            isEmpty = false;

            if (_tsnGaps.Contains(tsn))
            {
                _tsnGaps.Remove(tsn);
                if (_tsnGaps.Count == 0)
                {
                    isEmpty = true;
                }
                return;
            }

            _logger.LogMessage(Logging.LogLevel.Warning, "Tried to remote a tsn gap in the MissingTsnGap range that didn't exist.");
        }

        /// <summary>
        /// Used to constrict the range within the MissingTsn range so that when a new message comes in we can quickly tell if there has been a new missing tsn gap.
        /// </summary>
        public bool IsInsideRange(long start, long end = -1)
        {
            if (end == -1)
            {
                end = start;
            }

            // An empty range accepts any tsn, which lets the first insert seed it.
            if (_tsnGaps.Count == 0)
            {
                return true;
            }

            // The bounds are widened by one on each side and clamped at 0, e.g. {5, 6, 7} accepts
            // 4 through 8, so 8 joins but 9 does not.
            long min = _tsnGaps.Min - 1;
            if (min < 0)
            {
                min = 0;
            }
            long max = _tsnGaps.Max + 1;

            // One tsn of start..end inside the bounds is enough; when end is below start, nothing
            // is checked and a non-empty range returns false.
            long tsnCount = end - start + 1;
            for (long i = start; i < start + tsnCount; i++)
            {
                if (i >= min && i <= max)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
