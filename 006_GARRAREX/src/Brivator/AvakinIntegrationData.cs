/*
 * Holds the generated parts of one model build: config JSON, head scale, meshes, materials,
 * streamed and plain textures, and native compressed image buffers for the eye, eyebrow and mouth
 * parts. It owns the Unity and native lifetimes of these parts. A second instance, built for one
 * change, is merged into a long-lived one through Integrate. The update flags decide which groups
 * are swapped, and in each swapped group the old objects are destroyed or disposed before the
 * incoming references are adopted. The nested texture collection lists its streamed textures,
 * publishes textures into a shared name-keyed cache, sums their memory and tears them down.
 * Destroy on the outer object frees meshes, materials, textures and buffers.
 */
using System.Collections.Generic;
using GARRAREX.Containers;
using GARRAREX.Streaming;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Cysharp.Text;

namespace Brivator
{
    /// <summary>
    /// Instances play two roles: a long-lived current state and a short-lived patch passed to
    /// Integrate. After Integrate the current instance holds the patch's meshes, materials,
    /// textures and buffers by reference. Destroying the patch afterwards would therefore destroy
    /// objects the current instance still uses.
    /// </summary>
    public class AvakinIntegrationData
    {
        /// <summary>
        /// Starts as UNDEFINED. Integrate copies the patch's value with no check, so a patch that
        /// never sets it resets the current instance to UNDEFINED.
        /// </summary>
        public AvakinGraphicsManager.ResolutionType m_ResolutionType = AvakinGraphicsManager.ResolutionType.UNDEFINED;
        /// <summary>
        /// Integrate replaces it only when the patch carries non-blank text, so null, empty or
        /// whitespace-only JSON keeps the current value. Destroy sets it to null.
        /// </summary>
        public string m_AvakinConfigJson;
        /// <summary>
        /// Null means no head scale was supplied. Integrate overwrites it only when the patch has a
        /// value, so a patch holding null keeps the existing scale.
        /// </summary>
        public float? m_HeadScale;
        /// <summary>
        /// Each mesh here is passed to Object.Destroy when replaced under the MODEL flag or on
        /// Destroy, so anything placed here is treated as owned by this instance.
        /// </summary>
        public List<Mesh> m_Meshes;
        /// <summary>
        /// Each material is passed to Object.Destroy when replaced under the MATERIALS flag or on
        /// Destroy.
        /// </summary>
        public Material[] m_Materials;
        /// <summary>
        /// Replaced as a whole, not merged, when the patch's dictionary is non-null. Destroy leaves
        /// it untouched.
        /// </summary>
        public Dictionary<string, object> m_MetaData;
        /// <summary>
        /// Created with the instance, so the methods here dereference it without a null check.
        /// Integrate moves texture references between two of these collections rather than swapping
        /// the collection itself.
        /// </summary>
        public AvakinTextureCollection m_TextureCollection = new AvakinTextureCollection();
        /// <summary>
        /// Each buffer is disposed when an EYE_TEXTURE update brings a non-null list or on Destroy.
        /// A null list means none are held.
        /// </summary>
        public List<NativeBuffer> m_EyeCompressedImages;
        /// <summary>
        /// Follows the same replace-and-dispose rules as the eye buffers, under EYEBROW_TEXTURE.
        /// </summary>
        public List<NativeBuffer> m_EyebrowCompressedImages;
        /// <summary>
        /// Follows the same replace-and-dispose rules as the eye buffers, under MOUTH_TEXTURE.
        /// </summary>
        public List<NativeBuffer> m_MouthCompressedImages;

        // These are used to check
        // the previous state
        public bool                           m_AvakinUsesDynamicTextures;

        /// <summary>
        /// Holds two kinds of slot. Skin, normal, detail and dynamic entries are TextureStream
        /// objects, released through the streaming system when it is available. Eye, eyebrow, mouth
        /// and tint are plain Texture2D objects, released with Object.Destroy.
        /// </summary>
        public class AvakinTextureCollection
        {
            public TextureStream m_SkinTexture;
            public TextureStream m_SkinNormalTexture;
            public TextureStream m_SkinDetailTexture;
            /// <summary>
            /// May hold null entries, which every loop here tolerates. Positions matter, because
            /// AddToTextureCache builds its keys from the index.
            /// </summary>
            public List<TextureStream> m_DynamicTextures = new List<TextureStream>();
            public Texture2D m_EyeTexture;
            public Texture2D m_EyebrowTexture;
            public Texture2D m_MouthTexture;
            public Texture2D m_TintTexture;
            
            /// <summary>
            /// Lazy iterator that yields the non-null skin streams in skin, normal, detail order,
            /// then every dynamic entry including nulls. The plain Texture2D slots are not
            /// included, so CalculateTextureMemoryUsage and Destroy handle those separately.
            /// </summary>
            public IEnumerable<TextureStream> GetTextureStreamEnumerator()
            {
                if (m_SkinTexture != null)
                {
                    yield return m_SkinTexture;
                }
                
                if (m_SkinNormalTexture != null)
                {
                    yield return m_SkinNormalTexture;
                }
                
                if (m_SkinDetailTexture != null)
                {
                    yield return m_SkinDetailTexture;
                }

                // There is no null filter here: a null dynamic entry is yielded as is, which is
                // why consumers check each entry.
                foreach (var texture in m_DynamicTextures)
                {
                    yield return texture;
                }
            }

            /// <summary>
            /// Writes loaded textures into a shared cache under fixed keys and overwrites any
            /// existing entry with the same key. Slots whose stream or Unity texture is missing are
            /// skipped. The same dictionary is also read: an entry under _TintColours, if present,
            /// is adopted as the tint texture.
            /// </summary>
            public void AddToTextureCache(Dictionary<string, Texture2D> cache)
            {
                // Quiet Lint:
                // "m_SkinTexture" could be null
                if (m_SkinTexture?.UnityTexture != null)
                {
                    // The keys for the three skin slots are fixed, so a later call replaces the
                    // earlier entries rather than adding new ones.
                    cache["/GeneratedSkinTexture"] = m_SkinTexture.UnityTexture;
                }

                // Quiet Lint:
                // "m_SkinNormalTexture" could be null
                if (m_SkinNormalTexture?.UnityTexture != null)
                {
                    cache["/GeneratedSkinTexture_1"] = m_SkinNormalTexture.UnityTexture;
                }

                // Quiet Lint:
                // "m_SkinDetailTexture" could be null
                if (m_SkinDetailTexture?.UnityTexture != null)
                {
                    cache["/GeneratedSkinTexture_2"] = m_SkinDetailTexture.UnityTexture;
                }

                if (m_EyeTexture != null)
                {
                    cache["/eyes-expression0"] = m_EyeTexture;
                }

                if (m_EyebrowTexture != null)
                {
                    cache["/eyebrows-expression0"] = m_EyebrowTexture;
                }

                if (m_MouthTexture != null)
                {
                    cache["/mouths-expression0"] = m_MouthTexture;
                }

                // Keys use the list index rather than a running count, so gaps stay visible.
                // Entries [A, null, C] produce /GeneratedDynamicTexture_0 and
                // /GeneratedDynamicTexture_2, with no key 1. Keys left over from a longer earlier
                // list are not removed here.
                for (int i = 0; i < m_DynamicTextures.Count; ++i)
                {
                    var dynamicTextureStream = m_DynamicTextures[i];

                    if (dynamicTextureStream?.UnityTexture != null)
                    {
                        // For i = 3 this gives /GeneratedDynamicTexture_3.
                        string key = ZString.Format("/GeneratedDynamicTexture_{0}", i);
                        cache[key] = dynamicTextureStream.UnityTexture;
                    }
                }

                // The collection now holds the cache's tint texture, so
                // CalculateTextureMemoryUsage counts it and Destroy passes it to Object.Destroy.
                if (cache.ContainsKey("_TintColours"))
                {
                    m_TintTexture = cache["_TintColours"];
                }
            }

            /// <summary>
            /// Sums GetSizeInBytes over the streamed textures that have a live Unity texture, plus
            /// the four plain textures that are set. Example: a 4,194,304-byte skin stream, a null
            /// normal stream and a 262,144-byte eye texture give 4,456,448. The sum is accumulated
            /// in an int.
            /// </summary>
            public int CalculateTextureMemoryUsage()
            {
                int textureSize = 0;
                
                // Ignore Lint:
                // Actually using UnityTexture, which LibLint fails to recognize with
                // INullableExtensions.IPropertyGetterElement interfaces
                foreach (var textureStreamEntry in GetTextureStreamEnumerator())
                {
                    // Entries that are null or have no Unity texture add nothing to the sum.
                    if (textureStreamEntry != null 
                        && textureStreamEntry?.UnityTexture != null)
                    {
                        textureSize += textureStreamEntry.UnityTexture.GetSizeInBytes();
                    }
                }
                
                // The plain textures are not produced by the iterator, so each one is added here
                // on its own.
                if (m_EyeTexture != null)
                {
                    textureSize += m_EyeTexture.GetSizeInBytes();
                }

                if (m_EyebrowTexture != null)
                {
                    textureSize += m_EyebrowTexture.GetSizeInBytes();
                }

                if (m_MouthTexture != null)
                {
                    textureSize += m_MouthTexture.GetSizeInBytes();
                }

                if (m_TintTexture != null)
                {
                    textureSize += m_TintTexture.GetSizeInBytes();
                }

                return textureSize;
            }

            /// <summary>
            /// Frees every slot and leaves the collection empty but usable. Streamed entries are
            /// enumerated first, while the fields still reference them; clearing the fields before
            /// this loop would leave the iterator nothing to yield, and those textures would not be
            /// released.
            /// </summary>
            public void Destroy()
            {
                // Ignore Lint:
                // Actually using UnityTexture, which LibLint fails to recognize with
                // INullableExtensions.IPropertyGetterElement interfaces
                foreach (var textureStreamEntry in GetTextureStreamEnumerator())
                {
                    if (textureStreamEntry != null)
                    {
                        // Uses the streaming system when both the service and its streaming system
                        // exist. Otherwise it destroys the Unity texture directly, and entries
                        // without one are skipped.
                        if (GARRAREX.Services.Ref.AvakinApi.Exists 
                            && GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem != null)
                        {
                            GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem.Destroy(textureStreamEntry);
                        }
                        else if (textureStreamEntry?.UnityTexture != null)
                        {
                            Object.Destroy(textureStreamEntry.UnityTexture);
                        }
                    }
                }

                // References are dropped only after the loop above has consumed the iterator.
                m_SkinTexture = null;
                m_SkinNormalTexture = null;
                m_SkinDetailTexture = null;
                m_DynamicTextures.Clear();

                // Plain textures are destroyed directly and then nulled, so a second Destroy call
                // does nothing for them.
                if (m_EyeTexture != null)
                {
                    Object.Destroy(m_EyeTexture);
                    m_EyeTexture = null;
                }

                if (m_EyebrowTexture != null)
                {
                    Object.Destroy(m_EyebrowTexture);
                    m_EyebrowTexture = null;
                }

                if (m_MouthTexture != null)
                {
                    Object.Destroy(m_MouthTexture);
                    m_MouthTexture = null;
                }

                if (m_TintTexture != null)
                {
                    Object.Destroy(m_TintTexture);
                    m_TintTexture = null;
                }
            }
        }

        /// <summary>
        /// Delegates to the collection, so meshes, materials and the compressed buffers are not
        /// counted.
        /// </summary>
        public int CalculateTextureMemoryUsage()
        {
            return m_TextureCollection.CalculateTextureMemoryUsage();
        }

        /// <summary>
        /// Merges a patch built for one change into this current instance. The scalar fields follow
        /// their own rules: blank JSON, a null head scale and null metadata are ignored, and the
        /// resolution type is always copied. Each mesh, material and texture group changes only
        /// when its bit is set in lUpdateFlags. Example: MODEL | EYE_TEXTURE replaces the meshes
        /// and the eye texture and buffers, and leaves all other groups as they were. The tint
        /// texture is handled whatever the flags are.
        /// </summary>
        public void Integrate(AvakinIntegrationData lPatchIntegrationData, AvakinUpdateFlags lUpdateFlags)
        {
            // Dumps current against incoming values, and only when the print switch is on, so
            // these strings are built only then.
            if (AvakinGenerator_V1.EnableIntegratePrint)
            {
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Integrate");

                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Textures:");
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "    Skin ",
                        m_TextureCollection.m_SkinTexture,
                        "  --  ",
                        lPatchIntegrationData.m_TextureCollection.m_SkinTexture));
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "    Eye ",
                        m_TextureCollection.m_EyeTexture,
                        "  --  ",
                        lPatchIntegrationData.m_TextureCollection.m_EyeTexture));
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "    Eyebrow ",
                        m_TextureCollection.m_EyebrowTexture,
                        "  --  ",
                        lPatchIntegrationData.m_TextureCollection.m_EyebrowTexture));
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "    Mouth ",
                        m_TextureCollection.m_MouthTexture,
                        "  --  ",
                        lPatchIntegrationData.m_TextureCollection.m_MouthTexture));
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "    Dynamic ",
                        m_TextureCollection.m_DynamicTextures.Count,
                        "  --  ",
                        lPatchIntegrationData.m_TextureCollection.m_DynamicTextures.Count));

                // A missing material array prints as -1, which tells it apart from an empty array
                // of length 0.
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "Materials: ",
                        m_Materials?.Length ?? -1,
                        " -- ",
                        lPatchIntegrationData.m_Materials?.Length ?? -1));
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                    ZString.Concat(
                        "Avakin ",
                        m_AvakinUsesDynamicTextures ? "uses" : "does not use",
                        " dynamic textures"));
            }

            // Integrate Avakin Data
            // and new mesh/textures/material/etc
            if (!string.IsNullOrWhiteSpace(lPatchIntegrationData.m_AvakinConfigJson))
            {
                m_AvakinConfigJson = lPatchIntegrationData.m_AvakinConfigJson;
            }

            if (lPatchIntegrationData.m_HeadScale.HasValue)
            {
                m_HeadScale = lPatchIntegrationData.m_HeadScale;
            }

            // Always update resolution type so that updates resulting from a mesh
            // or texture update don't change the resolution type to something 
            // undesirable.

            m_ResolutionType = lPatchIntegrationData.m_ResolutionType;

            // A null dictionary in the patch keeps the current metadata; any non-null one, even an
            // empty one, replaces it.
            if(lPatchIntegrationData.m_MetaData != null)
            {
                m_MetaData = lPatchIntegrationData.m_MetaData;
            }

            // Needs both the MODEL bit and a non-null patch list. If the bit is set but the patch
            // has no meshes, the old meshes stay alive.
            if ((lUpdateFlags & AvakinUpdateFlags.MODEL) > 0 &&
                lPatchIntegrationData.m_Meshes != null)
            {
                // The old meshes are destroyed before the reference is overwritten, because no
                // other field keeps them reachable afterwards.
                if (m_Meshes != null)
                {
                    for (int i = 0; i < m_Meshes.Count; ++i)
                    {
                        Object.Destroy(m_Meshes[i]);
                    }
                    m_Meshes.Clear();
                    m_Meshes = null;
                }
                // The patch's list object itself is adopted, not copied.
                m_Meshes = lPatchIntegrationData.m_Meshes;
            }

            // Follows the same rule as the meshes: it needs both the MATERIALS bit and a non-null
            // incoming array.
            if ((lUpdateFlags & AvakinUpdateFlags.MATERIALS) > 0 &&
                lPatchIntegrationData.m_Materials != null)
            {
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Have new materials");
                // Patch should have gotten skins but not destroy current ones, so destroy materials only
                if (m_Materials != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Have old materials, deleting them");
                    for (int i = 0; i < m_Materials.Length; ++i)
                    {
                        Object.Destroy(m_Materials[i]);
                    }

                    m_Materials = null;
                }
                
                // The array reference is taken over from the patch.
                m_Materials = lPatchIntegrationData.m_Materials;
            }

            // Under SKIN_TEXTURE all three skin slots take the patch's values together, even null
            // ones. A patch with a skin stream but no normal or detail stream leaves those slots
            // empty once the old streams are released. An old stream is handed to the streaming
            // system only if it still holds a Unity texture.
            if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) > 0)
            {
                var skinTextureStream = m_TextureCollection.m_SkinTexture;
                // Ignore Lint:
                // Actually using UnityTexture, which LibLint fails to recognize with
                // INullableExtensions.IPropertyGetterElement interfaces
                if (skinTextureStream?.UnityTexture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting normal map");
                    GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem.Destroy(skinTextureStream);
                }

                // Assigned after the release above, so that release acts on the previous stream
                // and not on the incoming one.
                m_TextureCollection.m_SkinTexture = lPatchIntegrationData.m_TextureCollection.m_SkinTexture;

                var normalTextureStream = m_TextureCollection.m_SkinNormalTexture;
                // Ignore Lint:
                // Actually using UnityTexture, which LibLint fails to recognize with
                // INullableExtensions.IPropertyGetterElement interfaces
                if (normalTextureStream?.UnityTexture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting normal map");
                    GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem.Destroy(normalTextureStream);
                }

                m_TextureCollection.m_SkinNormalTexture = lPatchIntegrationData.m_TextureCollection.m_SkinNormalTexture;

                var detailTextureStream = m_TextureCollection.m_SkinDetailTexture;
                // Ignore Lint:
                // Actually using UnityTexture, which LibLint fails to recognize with
                // INullableExtensions.IPropertyGetterElement interfaces
                if (detailTextureStream?.UnityTexture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting detail map");
                    GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem.Destroy(detailTextureStream);
                }
                m_TextureCollection.m_SkinDetailTexture = lPatchIntegrationData.m_TextureCollection.m_SkinDetailTexture;
            }

            // Replaces the whole dynamic list. Every old entry with a live Unity texture is
            // released, the list is emptied, and then the patch's entries are appended in order.
            // Example: 3 current and 2 incoming entries leave just the 2 incoming ones, at indices
            // 0 and 1.
            if ((lUpdateFlags & AvakinUpdateFlags.DYNAMIC_TEXTURES) > 0)
            {
                var incomingDynamicTexturesCount = lPatchIntegrationData.m_TextureCollection.m_DynamicTextures.Count;
                var oldDynamicTexturesCount = m_TextureCollection.m_DynamicTextures.Count;

                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Deleting excess dynamic textures");
                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, 
                    ZString.Concat(
                        "    current ",
                        oldDynamicTexturesCount.ToString(),
                        " incoming ",
                        incomingDynamicTexturesCount.ToString()));

                // Delete old textures
                for (int i = 0; i < oldDynamicTexturesCount; ++i)
                {
                    // Entries that are null or have no Unity texture get no destroy call and are
                    // simply dropped by the Clear below.
                    var textureStreamEntry = m_TextureCollection.m_DynamicTextures[i];

                    if (textureStreamEntry?.UnityTexture != null)
                    {
                        AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint,  
                            ZString.Format(
                                "    dynamic texture {0} is currently not null, and doesn't exist in the new list.  Deleting",
                                i));
                        GARRAREX.Services.AvakinApi.AvakinGenerator.TextureStreamingSystem.Destroy(textureStreamEntry);
                        m_TextureCollection.m_DynamicTextures[i] = null;
                    }
                }

                // Clearing keeps this collection's own list object. The incoming entries are then
                // copied into it one by one, rather than the patch's list being adopted.
                m_TextureCollection.m_DynamicTextures.Clear();

                AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, 
                    ZString.Concat(
                        oldDynamicTexturesCount.ToString(),
                        " old textures ",
                        incomingDynamicTexturesCount.ToString(),
                        " new textures"));

                for (int i = 0; i < incomingDynamicTexturesCount; ++i)
                {
                    var textureStreamEntry = lPatchIntegrationData.m_TextureCollection.m_DynamicTextures[i];

                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, 
                        ZString.Concat(
                            "    texture ",
                            i,
                            " ",
                            textureStreamEntry != null
                                ? textureStreamEntry?.UnityTexture?.name
                                : "(null)"));        
                    // Null entries are added too, so indices stay aligned with the patch and with
                    // the keys AddToTextureCache derives from them.
                    m_TextureCollection.m_DynamicTextures.Add(textureStreamEntry);
                }
            }

            // No flag gates this. When the patch carries a tint texture, the current one is
            // destroyed first and then replaced. A patch without one leaves the current tint in
            // place.
            if (lPatchIntegrationData.m_TextureCollection.m_TintTexture != null)
            {
                if (m_TextureCollection.m_TintTexture != null)
                {
                    Object.Destroy(m_TextureCollection.m_TintTexture);
                }

                m_TextureCollection.m_TintTexture = lPatchIntegrationData.m_TextureCollection.m_TintTexture;
            }

            // The buffers and the texture follow different rules. The buffers are replaced only if
            // the patch supplies a list, and each old buffer is disposed first. The eye texture is
            // destroyed and set to the patch's value even when that value is null.
            if ((lUpdateFlags & AvakinUpdateFlags.EYE_TEXTURE) > 0)
            {
                if (lPatchIntegrationData.m_EyeCompressedImages != null)
                {
                    if (m_EyeCompressedImages != null)
                    {
                        for (int i = 0; i < m_EyeCompressedImages.Count; ++i)
                        {
                            m_EyeCompressedImages[i].Dispose();
                        }

                        m_EyeCompressedImages.Clear();
                        m_EyeCompressedImages = null;
                    }

                    m_EyeCompressedImages = lPatchIntegrationData.m_EyeCompressedImages;
                }

                // The old texture is destroyed before the slot is overwritten; once reassigned,
                // nothing here would reference it anymore.
                var texture = m_TextureCollection.m_EyeTexture;
                if (texture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting eye map");
                    Object.Destroy(texture);
                }

                m_TextureCollection.m_EyeTexture = lPatchIntegrationData.m_TextureCollection.m_EyeTexture;
            }

            // Applies the same rules as the eye block to the eyebrow buffers and texture.
            if ((lUpdateFlags & AvakinUpdateFlags.EYEBROW_TEXTURE) > 0)
            {
                if (lPatchIntegrationData.m_EyebrowCompressedImages != null)
                {
                    if (m_EyebrowCompressedImages != null)
                    {
                        for (int i = 0; i < m_EyebrowCompressedImages.Count; ++i)
                        {
                            m_EyebrowCompressedImages[i].Dispose();
                        }

                        m_EyebrowCompressedImages.Clear();
                        m_EyebrowCompressedImages = null;
                    }

                    m_EyebrowCompressedImages = lPatchIntegrationData.m_EyebrowCompressedImages;
                }

                var texture = m_TextureCollection.m_EyebrowTexture;
                if (texture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting m_EyebrowTexture map");
                    Object.Destroy(texture);
                }

                m_TextureCollection.m_EyebrowTexture = lPatchIntegrationData.m_TextureCollection.m_EyebrowTexture;
            }

            // Applies the same rules as the eye block to the mouth buffers and texture.
            if ((lUpdateFlags & AvakinUpdateFlags.MOUTH_TEXTURE) > 0)
            {
                if (lPatchIntegrationData.m_MouthCompressedImages != null)
                {
                    if (m_MouthCompressedImages != null)
                    {
                        for (int i = 0; i < m_MouthCompressedImages.Count; ++i)
                        {
                            m_MouthCompressedImages[i].Dispose();
                        }

                        m_MouthCompressedImages.Clear();
                        m_MouthCompressedImages = null;
                    }

                    m_MouthCompressedImages = lPatchIntegrationData.m_MouthCompressedImages;
                }

                var texture = m_TextureCollection.m_MouthTexture;
                if (texture != null)
                {
                    AvakinGenerator_V1.DebugLog(AvakinGenerator_V1.EnableIntegratePrint, "Switching to non-PBR skin - deleting m_MouthTexture map");
                    Object.Destroy(texture);
                }

                m_TextureCollection.m_MouthTexture = lPatchIntegrationData.m_TextureCollection.m_MouthTexture;
            }

            // Store some state for the next integration

            m_AvakinUsesDynamicTextures = lPatchIntegrationData.m_AvakinUsesDynamicTextures;
        }

        /// <summary>
        /// Frees everything this instance owns: meshes and materials through Object.Destroy,
        /// textures through the collection, and buffers through Dispose. Each reference is nulled,
        /// so a repeated call finds nothing to free. Head scale, metadata, resolution type and the
        /// dynamic-texture state are left as they are, and the texture collection stays as an
        /// emptied instance.
        /// </summary>
        public void Destroy()
        {
            m_AvakinConfigJson = null;

            if (m_Meshes != null)
            {
                for (int i = 0; i < m_Meshes.Count; ++i)
                {
                    Object.Destroy(m_Meshes[i]);
                }
                m_Meshes.Clear();
                m_Meshes = null;
            }

            if (m_Materials != null)
            {
                for (int i = 0; i < m_Materials.Length; ++i)
                {
                    Object.Destroy(m_Materials[i]);
                }
                m_Materials = null;
            }

            // For each streamed texture the collection chooses between the streaming system and
            // direct destruction.
            m_TextureCollection.Destroy();

            // Each buffer is disposed before the list is dropped; dropping the list first would
            // leave no reference through which to dispose the buffers.
            if (m_EyeCompressedImages != null)
            {
                for (int i = 0; i < m_EyeCompressedImages.Count; ++i)
                {
                    m_EyeCompressedImages[i].Dispose();
                }

                m_EyeCompressedImages.Clear();
                m_EyeCompressedImages = null;
            }
            
            if (m_EyebrowCompressedImages != null)
            {
                for (int i = 0; i < m_EyebrowCompressedImages.Count; ++i)
                {
                    m_EyebrowCompressedImages[i].Dispose();
                }

                m_EyebrowCompressedImages.Clear();
                m_EyebrowCompressedImages = null;
            }
            
            if (m_MouthCompressedImages != null)
            {
                for (int i = 0; i < m_MouthCompressedImages.Count; ++i)
                {
                    m_MouthCompressedImages[i].Dispose();
                }

                m_MouthCompressedImages.Clear();
                m_MouthCompressedImages = null;
            }
        }
    }
}
