/*
 * Keeps one emoji available to TextMeshPro text as a sprite character whose unicode value is the
 * emoji's key. Once an atlas load task yields a segment, it builds a glyph from the segment's
 * texture region and adds itself to the emoji handler's sprite asset. Text components register to
 * show the emoji: the first registration activates the segment and the last deregistration
 * deactivates it. Segment events keep the glyph in step and mark registered text meshes dirty.
 * Release unhooks those events, disposes the load task and removes the sprite.
 */
using GARRAREX.UI.DynamicAtlas;
using GARRAREX.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.UI;

namespace GARRAREX.UI.Emoji
{
    public class EmojiData
    {
        public readonly string FileName;
        public readonly int Key;

        private EmojiSegment m_EmojiSegment = null;
        private DynamicAtlasHandler<EmojiSegment>.ImageLoadTask m_LoadTask = null;

        private TMP_SpriteCharacter m_SpriteCharacter = null;
        private TMP_SpriteGlyph m_SpriteGlyph = null;

        /// <summary>
        /// True only when the task is complete and the segment's texture is loaded and not dirty; a
        /// missing task, segment or texture segment counts as not finished.
        /// </summary>
        public bool IsLoadingFinished
        {
            get
            {
                if (m_LoadTask == null || m_LoadTask.Complete == false)
                    return false;

                if (m_EmojiSegment?.TextureSegment == null)
                    return false;

                if (m_EmojiSegment.TextureSegment.LoadState != Graphics.TextureSegment.eLoadState.Loaded)
                    return false;

                if (m_EmojiSegment.TextureSegment.IsDirty == true)
                    return false;

                return true;
            }
        }

        public EmojiSegment Segment => m_EmojiSegment;

        public TMP_SpriteGlyph SpriteGlyph => m_SpriteGlyph;
        public TMP_SpriteCharacter SpriteCharacter => m_SpriteCharacter;

        private readonly HashSet<MaskableGraphic> m_Registered = new();
        public int RegisteredCount => m_Registered.Count;

        public EmojiData(int key, string fileName)
        {
            Key = key;
            FileName = fileName;

            m_SpriteCharacter = new TMP_SpriteCharacter();
            m_SpriteCharacter.unicode = (uint)Key;
            m_SpriteCharacter.scale = 1.0f;
            m_SpriteCharacter.name = fileName;
        }

        /// <summary>
        /// A duplicate component returns false. Only the step from zero to one registration
        /// activates the segment; if no segment exists yet, SetSegment later sets its active state
        /// from the count.
        /// </summary>
        public bool Register(MaskableGraphic component)
        {
            if (m_Registered.Add(component))
            {
                if (m_Registered.Count == 1)
                    m_EmojiSegment?.SetActive(true);

                return true;
            }
            return false;
        }

        /// <summary>
        /// A component that was never registered returns false; dropping to zero registrations
        /// deactivates the segment.
        /// </summary>
        public bool Deregister(MaskableGraphic component)
        {
            if (m_Registered.Remove(component))
            {
                if (m_Registered.Count == 0)
                    m_EmojiSegment?.SetActive(false);

                return true;
            }
            return false;
        }

        public void SetLoadTask(DynamicAtlasHandler<EmojiSegment>.ImageLoadTask task)
        {
            // A different task first releases the segment held under the current task.
            if (m_LoadTask != task)
                OnEmojiSegmentReleased(m_EmojiSegment);

            m_LoadTask = task;
            // The segment is applied in a coroutine because SetSegment waits a frame before
            // rebuilding the registered components.
            if (task.Get() != null)
                Services.MonoBehaviourEvents.StartCoroutine(SetSegment(task.Get()));
        }

        private IEnumerator SetSegment(EmojiSegment segment)
        {
            if (m_EmojiSegment == segment)
                yield break;

            // The previous segment's events are unhooked before the new segment's events are
            // subscribed, so one EmojiData never listens to two segments.
            OnEmojiSegmentReleased(m_EmojiSegment);

            m_EmojiSegment = segment;

            if (m_EmojiSegment == null)
                yield break;

            m_EmojiSegment.EmojiData = this;

            var rect = new GlyphRect(segment.TextureSegment.Region);
            // The glyph's width and height come from the region, with bearingX 0, bearingY at 90%
            // of the height and an advance equal to the width; a 64x64 region gives bearingY 57.6
            // and advance 64.
            var metrics = new GlyphMetrics(rect.width, rect.height, 0.0f, rect.height * 0.9f, rect.width);
            m_SpriteGlyph = new TMP_SpriteGlyph(0, metrics, rect, 1.0f, 0);
            m_SpriteCharacter.glyph = m_SpriteGlyph;

            Services.UIManager.EmojiHandler.AddEmojiToSpriteAsset(this);

            // The segment stays active only if components registered before it arrived.
            m_EmojiSegment.SetActive(m_Registered.Count > 0);
            m_EmojiSegment.OnTextureRefreshedEvent += OnEmojiTextureUpdated;
            m_EmojiSegment.OnUpdatedEvent += OnEmojiSegmentUpdated;
            m_EmojiSegment.OnReleasedEvent += OnEmojiSegmentReleased;

            MarkDirty();
            // After one frame, each registered component is rebuilt for PreRender so the new glyph
            // shows.
            yield return null;

            foreach (var comp in m_Registered)
                comp.Rebuild(CanvasUpdate.PreRender);
        }

        /// <summary>
        /// EmojiText only needs its vertices dirtied, while TextMeshProUGUI also recomputes mesh
        /// padding; other graphic types are left alone.
        /// </summary>
        private void MarkDirty()
        {
            foreach (var component in m_Registered)
            {
                if (component is EmojiText emojiText)
                    emojiText.SetVerticesDirty();
                else if (component is TextMeshProUGUI textMeshPro)
                {
                    textMeshPro.UpdateMeshPadding();
                    textMeshPro.SetVerticesDirty();
                }
            }
        }

        private void OnEmojiTextureUpdated(EmojiSegment segment)
        {
            MarkDirty();
        }

        private void OnEmojiSegmentUpdated(EmojiSegment segment)
        {
            // A null glyph means SetSegment has not built one yet, so updates arriving before that
            // are ignored.
            if (m_SpriteGlyph != null)
            {
                var rect = new GlyphRect(segment.TextureSegment.Region);
                var metrics = new GlyphMetrics(rect.width, rect.height, 0.0f, rect.height * 0.9f, rect.width);

                m_SpriteGlyph.glyphRect = rect;
                m_SpriteGlyph.metrics = metrics;

                MarkDirty();
            }
        }

        /// <summary>
        /// The segment argument is ignored: it always releases the currently held segment and does
        /// nothing when none is held. Unsubscribing comes first, and the meshes are dirtied last so
        /// that text drops the removed sprite.
        /// </summary>
        private void OnEmojiSegmentReleased(EmojiSegment segment)
        {
            if (m_EmojiSegment != null)
            {
                m_EmojiSegment.OnTextureRefreshedEvent -= OnEmojiTextureUpdated;
                m_EmojiSegment.OnUpdatedEvent -= OnEmojiSegmentUpdated;
                m_EmojiSegment.OnReleasedEvent -= OnEmojiSegmentReleased;

                m_LoadTask.Dispose();
                m_LoadTask = null;

                Services.UIManager.EmojiHandler.RemoveEmojiFromSpriteAsset(this);
                m_SpriteGlyph = null;

                m_EmojiSegment.EmojiData = null;
                m_EmojiSegment = null;

                MarkDirty();
            }
        }
    }
}
