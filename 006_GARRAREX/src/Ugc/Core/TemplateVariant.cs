/*
 * Represents one variant of a template set: its paintable slots, an optional AO texture and the
 * set whose bundle it shares. Extract reads an already parsed dictionary and builds a download URL
 * for each asset. ExtractArchive reads '<templateId>.json' from a zip and addresses each asset as
 * a WebP file inside the variant's URL. Both factories parse slots the same way and return null
 * when 'slots' is missing or not a list. Load, Unload and IsLoadingComplete act on the shared
 * bundle and the AO texture together.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Ugc.Core
{
    public class TemplateVariant
    {
        public readonly string ID;
        public readonly ItemType ItemType;
        public readonly List<Slot> Slots;
        public readonly ByteData AoTexture;

        public readonly TemplateSet TemplateSet;
        
        /// <summary>
        /// Bundle and BundleName are read through the template set, so all variants of one set use
        /// the same ByteData instance.
        /// </summary>
        public string BundleName => TemplateSet.BundleName;

        public ByteData Bundle => TemplateSet.Bundle;
        
        private TemplateVariant(string id, TemplateSet templateSet, 
            List<Slot> slots, ByteData aoTexture)
        {
            ID = id;
            ItemType = templateSet.ItemType;
            Slots = slots;
            // A missing AO texture becomes an empty ByteData, so Load, Unload and the status
            // checks need no null tests.
            AoTexture = aoTexture ?? new ByteData();
            TemplateSet = templateSet;
        }
        
        public void Load()
        {
            Bundle.Load();
            AoTexture.Load();
        }
        
        public void Unload()
        {
            Bundle.Unload();
            AoTexture.Unload();
        }

        /// <summary>
        /// Any status other than LOADING counts as complete, including a failed load, so a caller
        /// waiting on this method also continues after a failure.
        /// </summary>
        public bool IsLoadingComplete()
        {
            return Bundle.Status != LoadStatus.LOADING && 
                   AoTexture.Status != LoadStatus.LOADING;
        }
        
        public static TemplateVariant Extract(string templateId, IReadOnlyDictionary<string, object> itemTemplate, TemplateSet templateSet)
        {
            ByteData aoTexture = null;
            // The value is read through ToString, so any type is accepted, and the download URL is
            // built from that string.
            if (itemTemplate.TryGetValue("ao_texture", out var aoTextureValue))
            {
                string aoTextureEntry = aoTextureValue.ToString();
                string url = Utils.AoTextureUrl(aoTextureEntry);
                aoTexture = new ByteData(aoTextureEntry, url);
            }
            
            List<Slot> slots = new List<Slot>();
            // Without a 'slots' list, the method logs and returns null, dropping any AO texture
            // already built. Each list element must be a string-keyed dictionary, because the
            // foreach casts it before the try begins.
            if (itemTemplate.ContainsKey("slots")&&
                itemTemplate["slots"] is System.Collections.IList slotList)
            {
                // extract the slot data:
                foreach (Dictionary<string, object> slot in slotList)
                {
                    // required entries
                    if (!slot.GetValidEntry("id", out string slotId))
                    {
                        LogService.LogError(ZString.Format(
                            "UGC Template Controller - Template variant '{0}' is missing 'id' in 'slots' entry",
                            templateId));
                        // A slot without an id is skipped, and the remaining slots are still read.
                        continue;
                    }
                    
                    // default entries
                    slot.GetValidEntry("type", out string slotType, "base");
                    // Only a FormatException from the optional entries is caught; it drops that
                    // one slot and the loop moves on.
                    try
                    {
                        // optional entries
                        float[] blendArea = null;
                        if (slot.GetValidEntry("blend_area", out Dictionary<string, object> blendAreaDict,
                            null))
                        {
                            // All four edges are required. If any one fails to read, blendArea
                            // stays null and Slot turns it into four zeros.
                            if (blendAreaDict.GetValidEntry("top", out float top, 0) &&
                                blendAreaDict.GetValidEntry("left", out float left, 0) &&
                                blendAreaDict.GetValidEntry("bottom", out float bottom, 0) &&
                                blendAreaDict.GetValidEntry("right", out float right, 0))
                            {
                                blendArea = new[] { top, left, bottom, right };
                            }
                            else
                            {
                                LogService.LogError(ZString.Format(
                                    "UGC Template Controller - Template variant '{0}' failed to extract 'blend_area' due to incomplete keys: {1}",
                                    templateId, string.Join(",", blendAreaDict.Keys)));
                            }
                        }
                        else
                        {
                            // A slot with no blend_area gets the full area: top 0, left 0, bottom
                            // 1, right 1.
                            blendArea = new[] { 0f, 0f, 1f, 1f };
                        }

                        ByteData blendMask = null;
                        if (slot.GetValidEntry("blend_mask", out string blendMaskValue,
                            null))
                        {
                            // Each mask is a separate download with a URL built from its entry. A
                            // missing mask stays null and becomes an empty ByteData in Slot.
                            string url = Utils.BlendMaskUrl(blendMaskValue);
                            blendMask = new ByteData(blendMaskValue, url);
                        }

                        ByteData projectionMask = null;
                        if (slot.GetValidEntry("proj_mask", out string projectionMaskValue,
                            null))
                        {
                            string url = Utils.ProjectionMaskUrl(projectionMaskValue);
                            projectionMask = new ByteData(projectionMaskValue, url);
                        }
                        
                        Slot extractedSlot = new Slot(slotId, slotType, blendArea, blendMask, projectionMask);
                        slots.Add(extractedSlot);
                    }
                    catch (FormatException e)
                    {
                        LogService.LogError(ZString.Format(
                            "UGC Template Controller - template variant '{0}' has format exception in slot '{1}': {2}",
                            templateId, slotId, e.Message));
                    }
                }

                
                // A variant is returned even when every slot was skipped, in which case Slots is
                // empty.
                return new TemplateVariant(
                    templateId, 
                    templateSet, 
                    slots, 
                    aoTexture);
            }
            
            LogService.LogError(ZString.Format(
                "UGC Template Controller - Template variant '{0}' failed to extract 'slots'",
                templateId));
            return null;
        }
        
        public static TemplateVariant ExtractArchive(
            string templateId,
            string templateVariantUrl,
            ZipArchive templateVariantArchive, 
            TemplateSet templateSet)
        {
            // extract the config manifest:
            string configFileName = ZString.Concat(templateId, ".json");
            // GetEntry matches the full entry path, so the config file must sit at the archive
            // root: template 'abc' needs 'abc.json'.
            var configEntry = templateVariantArchive.GetEntry(configFileName);
            if (configEntry == null)
            {
                LogService.LogError(ZString.Format(
                    "UGC Template Controller - Template variant '{0}' failed to find config file in '{1}'",
                    templateId, templateVariantUrl));
                return null;
            }
            var configData = Utils.ExtractZipEntry(configEntry);
            // A null from zip extraction or from JSON parsing ends the build, with no log line
            // written here.
            if (configData == null)
            {
                return null;
            }
            var itemJSON = Utils.GetJson(configData, templateVariantUrl);
            if (itemJSON == null)
            {
                return null;
            }

            ByteData aoTexture = null;
            // Unlike Extract, this path requires the AO texture to be a string, and addresses it
            // as a WebP file inside the variant's archive URL.
            if (itemJSON.GetValidEntry("ao_texture", out string aoTextureValue,
                null))
            {
                string aoTextureFile = Utils.WebpFilename(aoTextureValue);
                aoTexture = new ByteData(aoTextureValue, templateVariantUrl, aoTextureFile);
            }

            List<Slot> slots = new List<Slot>();
            // As in Extract, each element of 'slots' must be a string-keyed dictionary, because
            // the foreach casts it outside the try.
            if (itemJSON.ContainsKey("slots") &&
                itemJSON["slots"] is System.Collections.IList slotList)
            {
                // extract the slot data:
                foreach (Dictionary<string, object> slot in slotList)
                {
                    // required entries
                    if (!slot.GetValidEntry("id", out string slotId))
                    {
                        LogService.LogError(ZString.Format(
                            "UGC Template Controller - Template variant '{0}' is missing 'id' in 'slots' entry",
                            templateId));
                        continue;
                    }
                    
                    // default entries
                    slot.GetValidEntry("type", out string slotType, "base");
                    try
                    {
                        // optional entries
                        float[] blendArea = null;
                        if (slot.GetValidEntry("blend_area", out Dictionary<string, object> blendAreaDict,
                            null))
                        {
                            // As in Extract, an incomplete blend_area leaves blendArea null, and
                            // Slot turns that into zeros, while an absent one gets the full
                            // 0,0,1,1 area.
                            if (blendAreaDict.GetValidEntry("top", out float top, 0) &&
                                blendAreaDict.GetValidEntry("left", out float left, 0) &&
                                blendAreaDict.GetValidEntry("bottom", out float bottom, 0) &&
                                blendAreaDict.GetValidEntry("right", out float right, 0))
                            {
                                blendArea = new[] { top, left, bottom, right };
                            }
                            else
                            {
                                LogService.LogError(ZString.Format(
                                    "UGC Template Controller - Template variant '{0}' failed to extract 'blend_area' due to incomplete keys: {1}",
                                    templateId, string.Join(",", blendAreaDict.Keys)));
                            }
                        }
                        else
                        {
                            blendArea = new[] { 0f, 0f, 1f, 1f };
                        }

                        ByteData blendMask = null;
                        if (slot.GetValidEntry("blend_mask", out string blendMaskValue,
                            null))
                        {
                            // The mask is read from the variant's archive as a WebP file name
                            // derived from the entry, instead of from a separate URL.
                            string blendMaskFile = Utils.WebpFilename(blendMaskValue);
                            blendMask = new ByteData(blendMaskValue, templateVariantUrl, blendMaskFile);
                        }

                        ByteData projectionMask = null;
                        if (slot.GetValidEntry("proj_mask", out string projectionMaskValue,
                            null))
                        {
                            string projectionMaskFile = Utils.WebpFilename(projectionMaskValue);
                            projectionMask = new ByteData(projectionMaskValue, templateVariantUrl, projectionMaskFile);
                        }
                        
                        Slot extractedSlot = new Slot(slotId, slotType, blendArea, blendMask, projectionMask);
                        slots.Add(extractedSlot);
                    }
                    catch (FormatException e)
                    {
                        LogService.LogError(ZString.Format(
                            "UGC Template Controller - template variant '{0}' has format exception in slot '{1}': {2}",
                            templateId, slotId, e.Message));
                    }
                }

                // As in Extract, a list whose slots were all skipped still yields a variant with
                // no slots.
                return new TemplateVariant(templateId, templateSet, slots, aoTexture);
            }
            
            LogService.LogError(ZString.Format(
                "UGC Template Controller - Template '{0}' failed to extract 'slots'",
                templateId));
            return null;
        }
    }
}
