/*
 * Ties an atlas entry to a TextureSegment and re-raises that segment's applied-change and release
 * notifications as its own events, passing itself. Assigning a non-null TextureSegment subscribes
 * both handlers. Dispose deactivates the texture segment, unsubscribes the handlers and clears the
 * segment and atlas references, and the finalizer also calls Dispose. SetActive forwards to the
 * texture segment, so it needs one assigned.
 */
using GARRAREX.Graphics;
using GARRAREX.UI.DynamicAtlas;

namespace GARRAREX.UI.Emoji
{
    /// <summary>
    /// Backing object for EmojiData for use in a DynamicAtlas.
    /// </summary>
    public class EmojiSegment : IDynamicAtlasSegment
    {
        public delegate void EmojiSegmentEvent(EmojiSegment segment);

        private TextureSegment m_TextureSegment = null;
        private DynamicAtlas<EmojiSegment> m_Atlas = null;

        public EmojiData EmojiData = null;

        public EmojiSegmentEvent OnUpdatedEvent = null;
        public EmojiSegmentEvent OnReleasedEvent = null;
        public EmojiSegmentEvent OnTextureRefreshedEvent = null;

        public TextureSegment TextureSegment
        {
            get { return m_TextureSegment; }
            // Each non-null assignment adds both handlers, while assigning null only clears the
            // field.
            set
            {
                m_TextureSegment = value;
                if (m_TextureSegment != null)
                {
                    m_TextureSegment.OnChangesAppliedEventHandler += OnTextureSegmentChangesApplied;
                    m_TextureSegment.OnReleasedEventHandler += OnTextureSegmentReleased;
                }
            }
        }

        public DynamicAtlas<EmojiSegment> Atlas
        {
            get { return m_Atlas; }
            set { m_Atlas = value; }
        }

        ~EmojiSegment()
        {
            Dispose();
        }

        public void SetActive(bool active)
        {
            // Throws NullReferenceException if no texture segment is assigned or Dispose has
            // already run.
            m_TextureSegment.IsActive = active;
        }

        public void Dispose()
        {
            if (m_TextureSegment != null)
            {
                m_TextureSegment.IsActive = false;
                m_TextureSegment.OnChangesAppliedEventHandler -= OnTextureSegmentChangesApplied;
                m_TextureSegment.OnReleasedEventHandler -= OnTextureSegmentReleased;
            }
            // Once the field is null, later Dispose calls skip the unsubscribe block and change
            // nothing.
            m_TextureSegment = null;
            m_Atlas = null;
        }

        private void OnTextureSegmentChangesApplied(TextureSegment segment, TextureSegment.DirtyState changes)
        {
            // The two checks are independent, so one change set can raise both events, with the
            // texture refresh raised first.
            if (changes.Texture)
            {
                OnTextureRefreshedEvent?.Invoke(this);
            }
            if (changes.UV || changes.LoadState)
            {
                OnUpdatedEvent?.Invoke(this);
            }
        }

        private void OnTextureSegmentReleased(TextureSegment segment)
        {
            OnReleasedEvent?.Invoke(this);
        }
    }
}
