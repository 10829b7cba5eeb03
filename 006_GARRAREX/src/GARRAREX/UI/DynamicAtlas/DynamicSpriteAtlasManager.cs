/*
 * Owns named DynamicSpriteAtlasHandler instances keyed by id and drives their upkeep each frame.
 * Every handler gets an AutoRepackTimer. When its interval elapses, the manager reads the
 * handler's active ratio: it repacks when the ratio is below one half, and resets the handler
 * after more than three consecutive checks find nothing active. Every frame it also calls Apply on
 * each handler holding at least one atlas. OnDestroy disposes all handlers and clears all three
 * collections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.DynamicAtlas
{
    public class DynamicSpriteAtlasManager : MonoBehaviour
    {
        //Stored dynamic atlases
        private readonly Dictionary<string, DynamicSpriteAtlasHandler> m_HandlerLookup =
            new Dictionary<string, DynamicSpriteAtlasHandler>();

        /// <summary>
        /// Holds the same handlers as the dictionary, in creation order, for indexed loops in
        /// Update and OnDestroy.
        /// </summary>
        private readonly List<DynamicSpriteAtlasHandler> m_HandlerList = new List<DynamicSpriteAtlasHandler>();

        private readonly Dictionary<DynamicSpriteAtlasHandler, AutoRepackTimer> m_AutoRepackTimers =
            new Dictionary<DynamicSpriteAtlasHandler, AutoRepackTimer>();

        //Auto repack stuff. 
        private const float RepackActiveRatioThreshold = 0.5f;

        private class AutoRepackTimer
        {
            public const float DefaultInterval = 60f;
            public const int InactiveCountThreshold = 3;

            /// <summary>
            /// An interval of zero or less disables the timer: Tick stops counting down and the
            /// inactive count stops growing. With the default of 60, ShouldRepack turns true once
            /// 60 seconds of frame deltas have accumulated.
            /// </summary>
            public bool ShouldRepack => RepackInterval > 0f && Timer <= 0f;
            /// <summary>
            /// A reset needs the count above 3, meaning a fourth consecutive check with a zero
            /// active ratio. At the default interval, that is about four minutes with nothing
            /// active.
            /// </summary>
            public bool ShouldReset => InactiveCount > InactiveCountThreshold;

            private float Timer;
            private float RepackInterval;
            private int InactiveCount;

            public AutoRepackTimer(float interval)
            {
                RepackInterval = interval;
                Timer = interval;
            }

            /// <summary>
            /// Besides changing the interval, this restarts the countdown and forgets earlier
            /// inactive checks.
            /// </summary>
            public void SetInterval(float time)
            {
                RepackInterval = time;
                Timer = time;
                InactiveCount = 0;
            }

            public void Tick(float delta)
            {
                if (RepackInterval <= 0f)
                {
                    return;
                }
                else
                {
                    Timer -= delta;
                }
            }

            public void ResetTimer()
            {
                Timer = RepackInterval;
            }

            public void IncrementInactiveCount()
            {
                if (RepackInterval > 0f)
                {
                    InactiveCount++;
                }
            }

            public void ResetInactiveCount()
            {
                InactiveCount = 0;
            }
        }

        // ------- Methods -------

        public DynamicSpriteAtlasHandler GetOrCreateAtlasHandler(string id, int[] atlasSizes, Vector2? fixedSegmentSize = null, int maximumAtlasCount = 0, float autoRepackInterval = AutoRepackTimer.DefaultInterval)
        {
            // For an existing id, the stored handler is returned as is; the sizes, fixed size,
            // count and interval passed now are ignored.
            if (m_HandlerLookup.TryGetValue(id, out var atlas))
            {
                return atlas;
            }

            atlas = new DynamicSpriteAtlasHandler(id, atlasSizes, fixedSegmentSize, maximumAtlasCount);
            m_HandlerLookup.Add(id, atlas);
            m_HandlerList.Add(atlas);

            m_AutoRepackTimers.Add(atlas, new AutoRepackTimer(autoRepackInterval));

            return atlas;
        }

        public DynamicSpriteAtlasHandler GetOrCreateAtlasHandler(string id, Vector2? fixedSegmentSize = null,
            int maximumAtlasCount = 0, float autoRepackInterval = AutoRepackTimer.DefaultInterval)
        {
            return GetOrCreateAtlasHandler(id, DynamicSpriteAtlasHandler.DefaultAtlasSizes,
                fixedSegmentSize, maximumAtlasCount, autoRepackInterval);
        }

        public DynamicSpriteAtlasHandler GetAtlasHandler(string id)
        {
            return !m_HandlerLookup.TryGetValue(id, out var atlas) ? null : atlas;
        }

        public void DestroyAtlasHandler(string id)
        {
            if (m_HandlerLookup.TryGetValue(id, out var atlas))
            {
                atlas.Dispose();
                m_HandlerLookup.Remove(id);
                m_HandlerList.Remove(atlas);
                m_AutoRepackTimers.Remove(atlas);
            }
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public void SetAutoRepackInterval(string id, float time)
        {
            if (m_HandlerLookup.TryGetValue(id, out var atlas))
            {
                var timer = m_AutoRepackTimers[atlas];
                timer.SetInterval(time);
            }
        }

        // ------ Lifecycle methods ------
        private void Update()
        {
            if (m_HandlerList.Count == 0)
            {
                return;
            }

            for (var i = 0; i < m_HandlerList.Count; i++)
            {
                var atlas = m_HandlerList[i];
                // Handlers with no atlases skip both the timer and Apply, so their countdown
                // pauses.
                if (atlas.AtlasCount != 0)
                {
                    var timer = m_AutoRepackTimers[atlas];
                    timer.Tick(Time.deltaTime);
                    if (timer.ShouldRepack)
                    {
                        var activeRatio = atlas.GetActiveRatio();
                        if (activeRatio == 0f)
                        {
                            // The count is updated before the reset check, so this check is
                            // included in it.
                            timer.IncrementInactiveCount();
                        }
                        else
                        {
                            timer.ResetInactiveCount();
                        }

                        // Reset takes priority over repack. The inactive count is not cleared
                        // afterwards, so each later check that still finds nothing active resets
                        // again.
                        if (timer.ShouldReset)
                        {
                            atlas.Reset();
                        }
                        else if (activeRatio < RepackActiveRatioThreshold)
                        {
                            atlas.Repack();
                        }

                        // The countdown restarts after every check, whether or not anything was
                        // done.
                        timer.ResetTimer();
                    }

                    // Apply runs every frame for each non-empty handler, independent of the repack
                    // timer.
                    atlas.Apply();
                }
            }
        }

        private void OnDestroy()
        {
            for (var i = 0; i < m_HandlerList.Count; i++)
            {
                // Each handler is disposed before the collections are cleared.
                m_HandlerList[i].Dispose();
            }

            m_HandlerLookup.Clear();
            m_HandlerList.Clear();
            m_AutoRepackTimers.Clear();
        }

    }
}
