/*
 * Packs images into one growable texture page and returns one segment wrapper of type T per
 * uploaded image. Uploads go through TexturePage.UploadSubImage. When the page reports it is out
 * of space, the atlas steps to the next entry of its size table and retries, returning null once
 * no further entry exists. Merge moves active segments from one atlas into another with the same
 * texture format. Listeners on OnTextureRenewedEvent hear about every texture change the page
 * reports.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Graphics;
using UnityEngine;

namespace GARRAREX.UI.DynamicAtlas
{
    public class DynamicAtlas<T>
        where T : class, IDynamicAtlasSegment, new()
    {
        public string Name
        {
            get { return m_AtlasName; }
        }

        /// <summary>
        /// Reads the table at the current index. SizeIndex changes only on a successful Resize, or
        /// on Reset, which always returns it to 0.
        /// </summary>
        public int Size
        {
            get { return m_AtlasSizes[m_AtlasSizeIndex]; }
        }

        public int SizeIndex
        {
            get { return m_AtlasSizeIndex; }
        }

        public int[] Sizes
        {
            get { return m_AtlasSizes; }
        }

        /// <summary>
        /// Whether or not the atlas will have a fixed/uniform segment size. 
        /// </summary>
        public Vector2? FixedSegmentSize => m_TexturePage.FixedSegmentSize;

        /// <summary>
        /// The atlas texture the segments are drawn from.
        /// </summary>
        public Texture2D Texture => m_TexturePage.TextureHandle;

        /// <summary>
        /// Invoked with this atlas each time the page's OnTextureChangedEvent fires; the texture
        /// argument is not forwarded, so read Texture to get the new one.
        /// </summary>
        public Action<DynamicAtlas<T>> OnTextureRenewedEvent;

        private readonly string m_AtlasName = "";
        private readonly int[] m_AtlasSizes;
        private readonly List<T> m_DynamicAtlasSegmentList = new List<T>();
        private readonly TexturePage m_TexturePage;

        private int m_AtlasSizeIndex;


        public DynamicAtlas(string name, int[] sizes, TextureFormat format, Vector2? fixedSegmentSize = null)
        {
            m_AtlasName = name;
            // The array is kept by reference, so later edits to the caller's array change the
            // sizes this atlas resizes to.
            m_AtlasSizes = sizes;
            m_AtlasSizeIndex = 0;

            // Check if passed in texture format is supported. If not, fall back.
            if (!SystemInfo.SupportsTextureFormat(format))
            {
                // If the texture format we expect it to be is not supported, we will fall back to RGBA4444. 
                if (format == TextureFormat.ETC2_RGBA8)
                {
                    // Only ETC2_RGBA8 is swapped; any other unsupported format is passed to the
                    // TexturePage unchanged.
                    format = TextureFormat.RGBA4444;
                }
            }

            // The page always starts at the first entry of the size table; the fixed segment size
            // is passed only when one was given.
            m_TexturePage = fixedSegmentSize.HasValue ?
                new TexturePage(name, m_AtlasSizes[m_AtlasSizeIndex], format, fixedSegmentSize.Value) :
                new TexturePage(name, m_AtlasSizes[m_AtlasSizeIndex], format);

            // Routes page texture changes into OnTextureRenewed, which raises
            // OnTextureRenewedEvent.
            m_TexturePage.OnTextureChangedEvent += OnTextureRenewed;
        }

        /// <summary>
        /// These overloads discard the upload result, so a null return carries no reason for the
        /// failure.
        /// </summary>
        public T AddImage(Texture2D tex, string uid = null)
        {
            return AddImage(tex, out _, uid);
        }

        public T AddImage(Sprite sprite, string uid = null)
        {
            return AddImage(sprite, out _, uid);
        }

        public T AddImage(GARRAREX.Graphics.WebP.Image image, string uid = null)
        {
            return AddImage(image, out _, uid);
        }

        /// <summary>
        /// With a null or empty uid, the string form of the texture's hash code becomes its key in
        /// the page.
        /// </summary>
        public T AddImage(Texture2D tex, out TexturePage.eResult result, string uid = null)
        {
            if (string.IsNullOrEmpty(uid))
            {
                uid = tex.GetHashCode().ToString();
            }

            result = m_TexturePage.UploadSubImage(uid, tex, out var segment);
            switch (result)
            {
                case TexturePage.eResult.Success:
                    var dynamicAtlasSegment = new T
                    {
                        TextureSegment = segment
                    };
                    m_DynamicAtlasSegmentList.Add(dynamicAtlasSegment);
                    return dynamicAtlasSegment;
                // Each retry first moves one step up the size table, so recursion stops at the
                // table's end. Example: with sizes {128, 256, 512} at index 0, an image that fits
                // nowhere is retried at 256, then 512. Enlarge then fails because index 3 is out
                // of range, and the method returns null with result still OutOfSpace.
                case TexturePage.eResult.OutOfSpace:
                    if (Enlarge())
                    {
                        return AddImage(tex, out result, uid);
                    }

                    break;
            }

            // Reached on any result other than Success, or when enlarging fails; result then holds
            // the last outcome from the page.
            return null;
        }

        /// <summary>
        /// Same flow as the Texture2D overload, with a Sprite as the source and its hash code as
        /// the default key.
        /// </summary>
        public T AddImage(Sprite sprite, out TexturePage.eResult result, string uid = null)
        {
            if (string.IsNullOrEmpty(uid))
            {
                uid = sprite.GetHashCode().ToString();
            }

            result = m_TexturePage.UploadSubImage(uid, sprite, out var segment);
            switch (result)
            {
                case TexturePage.eResult.Success:
                    var dynamicAtlasSegment = new T
                    {
                        TextureSegment = segment
                    };
                    m_DynamicAtlasSegmentList.Add(dynamicAtlasSegment);
                    return dynamicAtlasSegment;
                case TexturePage.eResult.OutOfSpace:
                    if (Enlarge())
                    {
                        return AddImage(sprite, out result, uid);
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// Same flow as the Texture2D overload, for a WebP image.
        /// </summary>
        public T AddImage(GARRAREX.Graphics.WebP.Image image, out TexturePage.eResult result, string uid = null)
        {
            if (string.IsNullOrEmpty(uid))
            {
                uid = image.GetHashCode().ToString();
            }

            result = m_TexturePage.UploadSubImage(uid, image, out TextureSegment segment);
            switch (result)
            {
                case TexturePage.eResult.Success:
                    var dynamicAtlasSegment = new T
                    {
                        TextureSegment = segment
                    };
                    m_DynamicAtlasSegmentList.Add(dynamicAtlasSegment);
                    return dynamicAtlasSegment;
                case TexturePage.eResult.OutOfSpace:
                    if (Enlarge())
                    {
                        return AddImage(image, out result, uid);
                    }

                    break;
            }

            return null;
        }

        public bool Repack()
        {
            return m_TexturePage.Repack();
        }

        /// <summary>
        /// Returns false when already at the last table entry, because Resize rejects an index past
        /// the end.
        /// </summary>
        public bool Enlarge()
        {
            return Resize(m_AtlasSizeIndex + 1);
        }

        public bool Resize(int idx)
        {
            if (idx < 0 || idx >= m_AtlasSizes.Length)
                return false;

            // The page is applied and the new index adopted only when the page resize succeeds; on
            // failure the atlas keeps its previous index.
            var success = m_TexturePage.Resize(m_AtlasSizes[idx], true, false);
            if (success)
            {
                m_TexturePage.Apply();
                m_AtlasSizeIndex = idx;
            }

            return success;
        }

        public void Apply()
        {
            m_TexturePage.Apply();
        }

        /// <summary>
        /// Destroys the page and forgets the tracked segments; the T objects themselves are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            m_TexturePage.Destroy();
            m_DynamicAtlasSegmentList.Clear();
        }

        /// <summary>
        /// Returns to the first table entry and drops every tracked segment. Unlike Resize, the
        /// page's result is ignored and Apply is not called.
        /// </summary>
        public void Reset()
        {
            m_AtlasSizeIndex = 0;
            m_TexturePage.Resize(m_AtlasSizes[m_AtlasSizeIndex], false);
            m_DynamicAtlasSegmentList.Clear();
        }

        private void OnTextureRenewed(Texture2D texture)
        {
            OnTextureRenewedEvent?.Invoke(this);
        }

        /// <summary>
        /// Walks the source list from last to first, moving each active segment into the
        /// destination page with TexturePage.MigrateSegment. Returns without changes if either
        /// atlas or page is null, or if the texture formats differ. Migrated wrappers move between
        /// the two lists and are also appended to lMigratedSegments when one is given.
        /// </summary>
        public static void Merge(DynamicAtlas<T> lSource, DynamicAtlas<T> lDestination,
            List<T> lMigratedSegments = null)
        {
            if (lSource == null || lSource.m_TexturePage == null ||
                lDestination == null || lDestination.m_TexturePage == null ||
                lDestination.m_TexturePage.TextureFormat != lSource.m_TexturePage.TextureFormat)
                return;

            // Capacity is tracked locally as an area and reduced by each migrated region's width
            // times height.
            var capacity = lDestination.GetRemainingCapacity();

            var i = lSource.m_DynamicAtlasSegmentList.Count - 1;

            void EnlargeDestAtlas()
            {
                if (lDestination.Enlarge())
                {
                    capacity = lDestination.GetRemainingCapacity();
                    // Undoes the i-- at the end of the loop so the same segment is tried again at
                    // the larger size. Example: at i = 5 a segment does not fit, Enlarge succeeds,
                    // i becomes 6, then drops back to 5. If Enlarge fails, i is not raised and
                    // that segment is skipped.
                    i++;
                }
            }

            while (i > -1)
            {
                T dynamicAtlasSegment = lSource.m_DynamicAtlasSegmentList[i];

                // Null wrappers, wrappers without a segment, and inactive segments are left in the
                // source.
                if (dynamicAtlasSegment?.TextureSegment != null && dynamicAtlasSegment.TextureSegment.IsActive)
                {
                    var segmentSpace = (int)(dynamicAtlasSegment.TextureSegment.Region.width *
                                             dynamicAtlasSegment.TextureSegment.Region.height);
                    if (segmentSpace > capacity)
                    {
                        EnlargeDestAtlas();
                    }
                    else
                    {
                        switch (TexturePage.MigrateSegment(lDestination.m_TexturePage,
                                    dynamicAtlasSegment.TextureSegment))
                        {
                            case TexturePage.eResult.Success:
                                // Removing the current entry shifts only entries already visited,
                                // so the backward walk continues correctly at i - 1.
                                lSource.m_DynamicAtlasSegmentList.Remove(dynamicAtlasSegment);
                                lDestination.m_DynamicAtlasSegmentList.Add(dynamicAtlasSegment);
                                capacity -= segmentSpace;

                                lMigratedSegments?.Add(dynamicAtlasSegment);
                                break;
                            case TexturePage.eResult.OutOfSpace:
                                EnlargeDestAtlas();
                                break;
                        }
                    }
                }

                i--;
            }
        }

        public Texture2D GetTexture()
        {
            // Unlike Texture, this tolerates a null page and then returns null.
            return m_TexturePage?.TextureHandle;
        }

        public int GetActiveSpace()
        {
            return m_TexturePage.GetActiveSpace();
        }

        public int GetFullCapacity()
        {
            return m_TexturePage.GetFullCapacity();
        }

        public int GetRemainingCapacity()
        {
            return m_TexturePage.GetRemainingCapacity();
        }
    }
}
