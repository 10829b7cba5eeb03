/*
 * Presents one atlas texture segment as a Unity Sprite, created lazily on first access and rebuilt
 * when the segment's texture or UV changes. Callers keep the segment active by holding locks: the
 * first distinct lock marks it active, and releasing the last one marks it inactive. Assigning
 * TextureSegment subscribes to its applied and released events. Dispose, also run from the
 * finalizer, clears the locks, deactivates the segment and unsubscribes.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Graphics;
using UnityEngine;

namespace GARRAREX.UI.DynamicAtlas
{
    public class DynamicSprite : IDynamicAtlasSegment
    {
        public delegate void DynamicSpriteEvent(DynamicSprite sprite);

        private readonly HashSet<object> m_Lock = new HashSet<object>();
        private TextureSegment m_TextureSegment;
        private Sprite m_Sprite;

        public DynamicSpriteEvent SpriteRefreshedEventHandler;
        public DynamicSpriteEvent SpriteLoadStateChangedEventHandler;

        /// <summary>
        /// Assigning only records and subscribes; locks already held do not mark the new segment
        /// active until the lock count next moves from zero to one.
        /// </summary>
        public TextureSegment TextureSegment
        {
            get { return m_TextureSegment; }
            set
            {
                m_TextureSegment = value;
                if (m_TextureSegment != null)
                {
                    m_TextureSegment.OnChangesAppliedEventHandler += OnTextureSegmentChangesApplied;
                    m_TextureSegment.OnReleasedEventHandler += OnReleased;
                }
            }
        }

        public Sprite Sprite
        {
            get
            {
                // GetSprite returns null until loading succeeds, so each access retries creation
                // until then.
                if (m_Sprite == null)
                {
                    m_Sprite = GetSprite();
                }

                return m_Sprite;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return m_TextureSegment != null &&
                       m_TextureSegment.LoadState == TextureSegment.eLoadState.LoadSucceeded;
            }
        }

        ~DynamicSprite()
        {
            Dispose();
        }

        public void Lock(object reference)
        {
            // The HashSet ignores repeat locks from the same reference, so one ReleaseLock from
            // that reference frees it.
            if (m_Lock.Add(reference) && m_Lock.Count == 1 && m_TextureSegment != null)
            {
                m_TextureSegment.IsActive = true;
            }
        }

        public void ReleaseLock(object reference)
        {
            if (m_Lock.Remove(reference) && m_Lock.Count < 1 && m_TextureSegment != null)
            {
                m_TextureSegment.IsActive = false;
            }
        }

        public void Dispose()
        {
            m_Lock.Clear();

            if (m_TextureSegment != null)
            {
                m_TextureSegment.IsActive = false;
                m_TextureSegment.OnChangesAppliedEventHandler -= OnTextureSegmentChangesApplied;
                m_TextureSegment.OnReleasedEventHandler -= OnReleased;
            }

            m_TextureSegment = null;
        }

        private Sprite GetSprite()
        {
            if (!IsLoaded)
            {
                return null;
            }

            // A zero pivot puts the sprite origin at the bottom-left of the segment's region in
            // the page texture.
            return Sprite.Create(m_TextureSegment.TexturePage.TextureHandle, m_TextureSegment.Region, Vector2.zero);
        }

        private void OnTextureSegmentChangesApplied(TextureSegment segment, TextureSegment.DirtyState changes)
        {
            if (changes.Texture || changes.UV)
            {
                if (m_Sprite != null)
                {
                    // Sprite.Create makes a new Unity object each time, so the old sprite is
                    // destroyed before its replacement is built.
                    UnityEngine.Object.Destroy(m_Sprite);
                }
                m_Sprite = GetSprite();
                SpriteRefreshedEventHandler?.Invoke(this);
            }

            if (changes.LoadState)
            {
                SpriteLoadStateChangedEventHandler?.Invoke(this);
            }
        }

        /// <summary>
        /// After release the sprite is not rebuilt; the next Sprite access creates one only if the
        /// segment still reports a successful load.
        /// </summary>
        private void OnReleased(TextureSegment segment)
        {
            if (m_Sprite != null)
            {
                UnityEngine.Object.Destroy(m_Sprite);
            }
            m_Sprite = null;
            SpriteRefreshedEventHandler?.Invoke(this);
        }
    }
}
