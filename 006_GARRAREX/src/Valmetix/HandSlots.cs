/*
 * Lets a second hand item be worn in the "handacc" slot beside the base "hands" slot, and lets
 * hand and accessory items carry a texture rect and depth adjustment. On the data side, Plan
 * parses a template JSON, reads the hand and accessory rows, reads mesh names from fetched bundles
 * and moves the second hand's row onto a free carrier slot. Apply then runs the resulting HandPlan
 * on a loaded model and remaps the UVs of cutoff-band meshes. On the UI side, Bind clones a
 * details button into a toggle that flips TargetRight, which Map reads to redirect base-hand
 * equips. The button, the properties panel and title, and the mesh-name and slider-label caches
 * are static and shared by every call, and Toggle only refreshes a panel that OnProperties has
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using AvakinBody;
using Inventory.Interfaces;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.Containers;
using GARRAREX.Core;
using static GARRAREX.Services;
using GARRAREX.Streaming;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Valmetix
{
    // A second hand item rides the "handacc" slot next to the base "hands" slot; a toggle
    // button in the item picker chooses which of the two the picker equips.
    public static partial class HandSlots
    {
        public const string LeftSlot = "hands";
        public const string RightSlot = "handacc";
        public const string TextureSlot = "facialhair";
        private const string DepthKey = "avkdepth";
        /// <summary>
        /// PlayerPrefs key prefix; SwapAdjust appends the bundle name, so each accessory bundle
        /// keeps its own stored adjustment.
        /// </summary>
        private const string AdjustKey = "valmetix_adjust_";
        private const string ButtonName = "BtnValmetixHand";
        private const string LabelName = "ValmetixHandLabel";

        // Carrier slots, probed in this order; the first one that is free carries the second hand.
        private static readonly string[] FemaleCarriers = new[] { "fembasecha", "femhairfella", "femclotharm", "handsh", "FaceHairFella" };

        /// <summary>
        /// The same list as FemaleCarriers in the same order, minus its first entry "fembasecha".
        /// </summary>
        private static readonly string[] MaleCarriers = new[] { "femhairfella", "femclotharm", "handsh", "FaceHairFella" };

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// Keyed by bundle path plus buffer size and never cleared, so each distinct bundle is
        /// parsed once per run.
        /// </summary>
        private static readonly Dictionary<string, List<string>> MeshNameCache = new Dictionary<string, List<string>>();
        /// <summary>
        /// Maps each slider label to its original text, captured the first time LabelSliders sees
        /// it, so the text can be put back later.
        /// </summary>
        private static readonly Dictionary<TMP_Text, string> SliderLabels = new Dictionary<TMP_Text, string>();

        /// <summary>
        /// Slots whose rows may carry a rect and depth adjustment; the hand slots are not in this
        /// list, and IsAdjustable adds them separately.
        /// </summary>
        public static readonly string[] AccessorySlots = new[]
        {
            "FaceHairFella", "female Clothes", "femclotharm", "femhairfella", "handsh"
        };

        /// <summary>
        /// The toggle button made or found by Bind; Render and Toggle do nothing to the button
        /// while this is null.
        /// </summary>
        private static GameObject s_Button;
        /// <summary>
        /// Last properties panel and title passed to OnProperties, kept so Toggle can refresh them
        /// later.
        /// </summary>
        private static ItemPickerProperties s_Properties;
        private static TMP_Text s_PropertiesTitle;

        // Whether the picker currently targets the second hand.
        public static bool TargetRight { get; private set; }

        /// <summary>
        /// Only the base slot is redirected while TargetRight is set; "handacc" and every other
        /// slot pass through unchanged, and nothing maps back to the base slot.
        /// </summary>
        public static string Map(string slot)
        {
            if (TargetRight && slot == LeftSlot)
                return RightSlot;
            return slot;
        }

        public static bool IsHand(string slot)
        {
            return slot == LeftSlot || slot == RightSlot;
        }

        public static bool IsAdjustable(string slot)
        {
            return IsHand(slot) || Array.IndexOf(AccessorySlots, slot) >= 0;
        }

        public static bool IsAdjustableSlot(AvakinEnums.eSlots slot) { return IsAdjustable(slot.ToString()); }

        public static bool IsHandSlot(AvakinEnums.eSlots slot)
        {
            return slot == AvakinEnums.eSlots.hands || slot == AvakinEnums.eSlots.handacc;
        }

        public static string Title()
        {
            return TargetRight ? TitleRight : TitleLeft;
        }

        /// <summary>
        /// The string and non-string paths differ: "1.5" gives 1.5, while "1,5" fails the invariant
        /// parse (thousands separators are not allowed) and gives 0. A boxed double 2.0 converts to
        /// 2. Any failure, a missing key or allowed being false all give 0.
        /// </summary>
        public static float ReadDepth(Dictionary<string, object> row, bool allowed)
        {
            object value;
            if (!allowed || row == null || !row.TryGetValue(DepthKey, out value) || value == null)
                return 0f;

            string text = value as string;
            if (text != null)
            {
                float parsed;
                return float.TryParse(text, NumberStyles.Float, Invariant, out parsed) ? parsed : 0f;
            }

            // Non-string values such as boxed doubles from the JSON reader go through Convert; a
            // type Convert cannot handle lands in the catch.
            try
            {
                return Convert.ToSingle(value, Invariant);
            }
            catch (Exception)
            {
                return 0f;
            }
        }

        /// <summary>
        /// A zero depth, or a slot that is not adjustable, writes nothing and leaves any depth
        /// already in the row in place.
        /// </summary>
        public static void WriteDepth(Dictionary<string, object> row, string slot, float depth)
        {
            if (IsAdjustable(slot) && depth != 0f)
                row[DepthKey] = depth.ToString(DepthFormat, Invariant);
        }

        // Stores the outgoing accessory's adjustment locally and restores the incoming one's.
        public static void SwapAdjust(ItemDetails details, string incoming)
        {
            // Returns early for hand slots, for slots outside AccessorySlots, and when the same
            // bundle is picked again, so re-selecting the current item keeps its live adjustment.
            if (details == null || string.IsNullOrEmpty(incoming) || Array.IndexOf(AccessorySlots, details.SlotName) < 0 || incoming == details.BundleName)
                return;

            // The outgoing bundle's rect and depth are saved only when an item is worn; an
            // all-zero rect with zero depth deletes the key instead of storing zeros.
            if (details.HasItem)
            {
                Vector4 current = details.GetDetails();
                string key = AdjustKey + details.BundleName;
                if (current == Vector4.zero && details.ValmetixDepth == 0f)
                    PlayerPrefs.DeleteKey(key);
                else
                    PlayerPrefs.SetString(key, string.Join(Separator, new[]
                    {
                        current.x.ToString(HandRight, Invariant),
                        current.y.ToString(HandRight, Invariant),
                        current.z.ToString(HandRight, Invariant),
                        current.w.ToString(HandRight, Invariant),
                        details.ValmetixDepth.ToString(HandRight, Invariant)
                    }));
                PlayerPrefs.Save();
            }

            // Restoring always runs: with no stored entry, or one that does not split on ',' into
            // exactly five parseable numbers, the incoming item gets a zero rect and zero depth.
            Vector4 restored = Vector4.zero;
            float depth = 0f;
            string[] parts = PlayerPrefs.GetString(AdjustKey + incoming, string.Empty).Split(',');
            if (parts.Length == 5)
            {
                float[] five = new float[5];
                bool valid = true;
                for (int i = 0; i < 5; i++)
                    valid &= float.TryParse(parts[i], NumberStyles.Float, Invariant, out five[i]);
                if (valid)
                {
                    restored = new Vector4(five[0], five[1], five[2], five[3]);
                    depth = five[4];
                }
            }

            details.SetDetails(restored);
            details.ValmetixDepth = depth;
        }

        /// <summary>
        /// Returns true only for an item whose real subcategory is the base hand slot and whose ID
        /// is equipped in either hand slot, so a hand worn as the second hand still shows as
        /// equipped.
        /// </summary>
        public static bool EitherHandEquipped(Dictionary<string, IItemPickerItem> equipped, IItemPickerItem item)
        {
            if (equipped == null || item == null || item.GetActualSubcategory() != LeftSlot)
                return false;

            IItemPickerItem left, right;
            return (equipped.TryGetValue(LeftSlot, out left) && left != null && left.ID == item.ID)
                || (equipped.TryGetValue(RightSlot, out right) && right != null && right.ID == item.ID);
        }

        /// <summary>
        /// Rebuilds both hand entries from the config's item IDs. Each slot is first removed, then
        /// filled with the first candidate whose ID matches and that is owned, or with any match
        /// when allowUnowned is set. A slot with no config ID or no match stays empty.
        /// </summary>
        public static void SplitHands(Dictionary<string, IItemPickerItem> equipped, AvakinConfig config, IItemPickerItem[] items, bool allowUnowned)
        {
            if (equipped == null || config == null || items == null)
                return;

            foreach (string slot in new[] { LeftSlot, RightSlot })
            {
                equipped.Remove(slot);
                string id = config.TryGetDetails(slot).ItemId;
                if (string.IsNullOrEmpty(id))
                    continue;

                foreach (IItemPickerItem candidate in items)
                {
                    if (candidate != null && candidate.ID == id && (allowUnowned || Services.User.IsItemOwned(candidate, true)))
                    {
                        equipped[slot] = candidate;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the picker back to the base hand and relabels the button if one exists.
        /// </summary>
        public static void ResetTarget()
        {
            TargetRight = false;
            Render();
        }

        /// <summary>
        /// Returns null when the JSON does not parse, when nothing needs changing, or on any
        /// exception; otherwise the plan carries the rewritten template JSON and the adjustments.
        /// Once a plan is going to be built, prevJson is cleared through the ref, so the caller's
        /// stored template no longer counts as earlier adjusted work.
        /// </summary>
        public static HandPlan Plan(AvakinConfig config, string nextJson, ref string prevJson, Func<string, NativeBuffer> fetch)
        {
            try
            {
                Dictionary<string, object> json;
                if (!nextJson.TryGetJsonData(out json))
                    return null;

                var rows = Rows(json);
                var left = Find(rows, LeftSlot);
                var right = Find(rows, RightSlot);

                // A hidden base hand blocks carrying the second hand even when its row is filled
                // and enabled.
                bool supportOnly = config != null && config.TryGetDetails(LeftSlot).Hidden;
                bool carried = !string.IsNullOrEmpty(Filename(right)) && TemplageRowEnabled(right) && !supportOnly;
                if (right != null && !carried)
                    Debug.Log("[LockwoodValmetixAddHand] right item=" + Filename(right) + " supportOnly=" + supportOnly
                        + " enabled=" + TemplageRowEnabled(right));

                var leftAdjust = Adjust(left);
                // Only enabled, filled accessory rows with a non-neutral adjustment are collected
                // here; the rest need no work.
                var accessories = new List<AccessoryPlan>();
                for (int i = 0; i < AccessorySlots.Length; i++)
                {
                    var row = Find(rows, AccessorySlots[i]);
                    if (!string.IsNullOrEmpty(Filename(row)) && TemplageRowEnabled(row))
                    {
                        var adjust = Adjust(row);
                        if (!adjust.IsNeutral)
                            accessories.Add(new AccessoryPlan { Slot = AccessorySlots[i], Adjust = adjust });
                    }
                }

                // Nothing to do now and nothing adjusted before: leave the template untouched.
                if (!carried && leftAdjust.IsNeutral && right == null && accessories.Count == 0 && !StructureAdjusted(prevJson))
                    return null;
                prevJson = null;

                var plan = new HandPlan { Right = carried, LeftAdjust = leftAdjust, RightAdjust = Adjust(right) };
                object styleObject;
                string styleJson = json.TryGetValue(AvatarBodyPartsDefine.StyleJsonKey, out styleObject) ? styleObject as string : null;
                // The style string picks the bundle folder and path inside MeshNames, so it falls
                // back to StateJsonEmpty instead of staying null.
                styleJson = styleJson ?? StateJsonEmpty;

                plan.LeftMeshes = MeshNames(fetch, Filename(left), styleJson);
                // An accessory whose bundle yields no mesh names is dropped from the plan, not
                // kept with an empty list.
                foreach (var acc in accessories)
                {
                    var accbundle = Filename(Find(rows, acc.Slot));
                    acc.Meshes = MeshNames(fetch, accbundle, styleJson);
                    if (acc.Meshes != null)
                        plan.Accessories.Add(acc);
                }
                // The second hand needs mesh names for both hands; if either bundle cannot be
                // read, the plan falls back to the first hand alone.
                if (plan.Right)
                {
                    plan.RightMeshes = MeshNames(fetch, Filename(right), styleJson);
                    if (plan.LeftMeshes == null || plan.RightMeshes == null)
                    {
                        LogService.LogWarning(Tag, "Second hand has no mesh carrier on this build; retrying when one appears");
                        plan.Right = false;
                    }
                }

                // A carrier is looked up only when the second hand is still wanted; with every
                // carrier slot taken, the second hand is dropped as well.
                var carrier = plan.Right ? LeftCarrier(rows, styleJson) : null;
                if (plan.Right && carrier == null)
                {
                    Debug.Log("[LockwoodValmetixAddHand] right item=" + Filename(right) + " but no carrier has both bundles; holding first hand" + styleJson);
                    plan.Right = false;
                }

                // The second hand's row is moved onto the carrier slot; the carrier's own row is dropped.
                var kept = new List<object>(rows.Count + 1);
                // The "handacc" row is removed in every case, even when the second hand is not
                // carried, and the carrier's own row is removed only when it receives the second
                // hand.
                foreach (var row in rows)
                {
                    string key = Key(row);
                    if (key == RightSlot)
                        continue;
                    if (plan.Right && key == carrier)
                        continue;
                    kept.Add(row);
                }
                // A copy of the second hand's row is appended with its fileKey changed to the
                // carrier, so the template's original row object is left as it was.
                if (plan.Right)
                {
                    var moved = new Dictionary<string, object>(right);
                    moved["fileKey"] = carrier;
                    kept.Add(moved);
                }
                // The original rows under this key are replaced in the parsed template, which is
                // then serialized into the plan's JSON.
                json[AvatarBodyPartsDefine.OriginalJsonKey] = kept.ToArray();

                plan.PluginJson = JsonWriter.Serialize(json);
                Debug.Log("[LockwoodValmetixAddHand] cut: left " + Filename(left) + " x" + (plan.LeftMeshes?.Count ?? -1)
                    + " rtLoad(" + plan.LeftAdjust.Details.ToString(NumberFormat) + " d" + plan.LeftAdjust.Depth.ToString(NumberFormat, Invariant)
                    + ") right " + (plan.Right ? Filename(right) + "+" + carrier : "(none)")
                    + " x" + (plan.RightMeshes?.Count ?? -1) + " rtLoad(" + plan.RightAdjust.Details.ToString(NumberFormat) + " d" + plan.RightAdjust.Depth.ToString(NumberFormat, Invariant)
                    + ") accessories x" + plan.Accessories.Count);
                return plan;
            }
            catch (Exception e)
            {
                LogService.LogError(Tag, e);
                return null;
            }
        }

        /// <summary>
        /// The HandPlan work runs only when there is a plan with work to do, but the UV remap and
        /// HomeEffects.Place run for every non-null model. The UV remap comes after the HandPlan
        /// work, so it sees the meshes as that work left them.
        /// </summary>
        public static void Apply(LockwoodModel model, HandPlan plan)
        {
            if (model == null)
                return;

            try
            {
                if (plan != null && plan.HasWork)
                    new HandSurgery(model, plan).Run();

                CutBandOffsets(model);
                HomeEffects.Place(model);
            }
            catch (Exception e)
            {
                LogService.LogError(Tag, e);
            }
        }

        // Re-maps the UVs of cutoff-band meshes onto the UV range of the band mesh they cut.
        private static void CutBandOffsets(LockwoodModel model)
        {
            // A cutoff-band mesh is one whose name contains "_CutoffBottomBound"; the text before
            // that marker names the band mesh it cuts. Only meshes whose material uses ShaderName
            // are remapped, each UV becoming (u * scaleU + offsetU, v * scaleV + offsetV).
            LockwoodModel.LockwoodMesh[] meshes = model.Meshes;
            LockwoodModel.LockwoodMaterial[] materials = model.Materials;
            if (meshes == null || materials == null)
                return;

            const string Pair = "_CutoffBottomBound";
            var fits = new Dictionary<int, Vector4>();
            for (int i = 0; i < meshes.Length; i++)
            {
                LockwoodModel.LockwoodMesh mesh = meshes[i];
                if (mesh == null || mesh.uv == null || mesh.uv.Length == 0 || string.IsNullOrEmpty(mesh.name))
                    continue;

                int at = mesh.name.IndexOf(Pair, StringComparison.Ordinal);
                if (at < 0 || mesh.materialIndex < 0 || mesh.materialIndex >= materials.Length)
                    continue;

                LockwoodModel.LockwoodMaterial material = materials[mesh.materialIndex];
                if (material == null || material.shaderName != ShaderName)
                    continue;

                // The fit is cached per material index, so later cutoff meshes on the same
                // material reuse the first fit found, whatever band name they carry. A failed fit
                // is not cached and is tried again for the next mesh.
                Vector4 fit;
                if (!fits.TryGetValue(mesh.materialIndex, out fit))
                {
                    if (!Fit(meshes, materials, mesh.name.Substring(0, at), mesh.materialIndex, material, out fit))
                        continue;
                    fits.Add(mesh.materialIndex, fit);
                }

                for (int v = 0; v < mesh.uv.Length; v++)
                {
                    Vector2 uv = mesh.uv[v];
                    mesh.uv[v] = new Vector2(uv.x * fit.x + fit.y, uv.y * fit.z + fit.w);
                }
            }
        }

        /// <summary>
        /// Maps the cutting material's DBBounds rectangle onto the UV box of the band mesh. For
        /// example, bounds 0..1 in X and a band with U from 0.25 to 0.5 give scaleU 0.25 and
        /// offsetU 0.25. The material's uvOffset of 0.5 then becomes 0.375. The material is changed
        /// only once all checks pass; on failure the identity fit (1, 0, 1, 0) is returned with
        /// false.
        /// </summary>
        private static bool Fit(LockwoodModel.LockwoodMesh[] meshes, LockwoodModel.LockwoodMaterial[] materials,
            string bandName, int materialIndex,
            LockwoodModel.LockwoodMaterial cutting, out Vector4 fit)
        {
            fit = new Vector4(1, 0, 1, 0);

            float dbMinX, dbMinY, dbMaxX, dbMaxY;
            if (!Estimate(cutting, "DBBoundsMinX", out dbMinX) || !Estimate(cutting, "DBBoundsMinY", out dbMinY) ||
                !Estimate(cutting, "DBBoundsMaxX", out dbMaxX) || !Estimate(cutting, "DBBoundsMaxY", out dbMaxY))
                return false;
            // A bounds rectangle that is degenerate in either axis would mean dividing by near
            // zero below.
            if (dbMaxX - dbMinX < 1e-5f || dbMaxY - dbMinY < 1e-5f)
                return false;

            LockwoodModel.LockwoodMesh sample = null;
            for (int i = 0; i < meshes.Length; i++)
            {
                LockwoodModel.LockwoodMesh mesh = meshes[i];
                // The sample band must be at LOD 0, have UVs, and use a different material from
                // the cutting mesh; the first match wins.
                if (mesh != null && mesh.lodLevel == 0 && mesh.name == bandName &&
                    mesh.materialIndex != materialIndex && mesh.uv != null && mesh.uv.Length > 0)
                {
                    sample = mesh;
                    break;
                }
            }
            if (sample == null)
                return false;

            float minU = sample.uv[0].x, maxU = minU, minV = sample.uv[0].y, maxV = minV;
            for (int v = 1; v < sample.uv.Length; v++)
            {
                Vector2 uv = sample.uv[v];
                minU = Math.Min(minU, uv.x); maxU = Math.Max(maxU, uv.x);
                minV = Math.Min(minV, uv.y); maxV = Math.Max(maxV, uv.y);
            }

            // Wrapped UVs are folded back to 0..1.
            float fold = (float)Math.Floor(minU + 1e-4f);
            minU -= fold; maxU -= fold;
            if (maxU - minU < 1e-5f || maxV - minV < 1e-5f)
                return false;

            float scaleU = (maxU - minU) / (dbMaxX - dbMinX);
            float offsetU = minU - dbMinX * scaleU;
            float scaleV = (maxV - minV) / (dbMaxY - dbMinY);
            float offsetV = minV - dbMinY * scaleV;

            // If the material has no uvOffset or vMax property, 0.5 is used as the starting value
            // before remapping.
            float uOffset = Estimate(cutting, "uvOffset", 0.5f);
            float vMax = Estimate(cutting, "vMax", 0.5f);
            Set(cutting, "uvOffset", uOffset * scaleU + offsetU);
            Set(cutting, "vMax", vMax * scaleV + offsetV);
            // The cutting material also takes the band's diffuse texture, so the remapped UVs
            // sample the band's atlas.
            if (sample.materialIndex >= 0 && sample.materialIndex < materials.Length && materials[sample.materialIndex] != null)
                cutting.diffuseTextureName = materials[sample.materialIndex].diffuseTextureName;

            fit = new Vector4(scaleU, offsetU, scaleV, offsetV);
            Debug.Log("[LockwoodValmetixAddHand] cutoff fit " + bandName + " rt " + (uOffset * scaleU + offsetU).ToString(NumberFormat) + " " + (vMax * scaleV + offsetV).ToString(NumberFormat) + " tex " + cutting.diffuseTextureName);
            return true;
        }

        private static float Estimate(LockwoodModel.LockwoodMaterial material, string name, float fallback)
        {
            float value;
            return Estimate(material, name, out value) ? value : fallback;
        }

        /// <summary>
        /// Reads the x component of the first value of the first property with that name that has
        /// values; a missing material, property list or matching property gives false and 0.
        /// </summary>
        private static bool Estimate(LockwoodModel.LockwoodMaterial material, string name, out float value)
        {
            value = 0;
            if (material == null || material.properties == null)
                return false;
            for (int i = 0; i < material.properties.Length; i++)
            {
                LockwoodModel.LockwoodMaterial.Property property = material.properties[i];
                if (property.name != name || property.values == null || property.values.Length == 0)
                    continue;
                value = property.values[0].x;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates x of the first value of the first matching property. If no property matches, a
        /// new FLOAT property is appended by growing the array by one.
        /// </summary>
        private static void Set(LockwoodModel.LockwoodMaterial material, string name, float value)
        {
            if (material == null || material.properties == null)
                return;
            for (int i = 0; i < material.properties.Length; i++)
            {
                LockwoodModel.LockwoodMaterial.Property property = material.properties[i];
                if (property.name != name || property.values == null || property.values.Length == 0)
                    continue;
                Vector4 five = property.values[0];
                five.x = value;
                // Vector4 is a value type, so the changed copy has to be written back into the
                // array slot.
                property.values[0] = five;  // struct elements live in the array
                return;
            }

            LockwoodModel.LockwoodMaterial.Property added = new LockwoodModel.LockwoodMaterial.Property();
            added.type = LockwoodModel.LockwoodMaterial.Property.Type.FLOAT;
            added.name = name;
            added.values = new Vector4[] { new Vector4(value, 0, 0, 0) };
            Array.Resize(ref material.properties, material.properties.Length + 1);
            material.properties[material.properties.Length - 1] = added;
        }

        // Shows the toggle button only while the base hand item is open.
        public static void UpdateHandButton(SelectableButton details, GARRAREXTextMeshProUGUI template, IEquipmentItem item)
        {
            // Bind finds or creates the button each call, so this is also where the toggle first
            // comes into being.
            var button = Bind(details, template);
            if (button == null)
                return;

            // Also hidden while the details button itself is inactive, and the label is redrawn so
            // it shows the current target.
            button.SetActive(item != null && item.SubcategoryAsString == LeftSlot && details.gameObject.activeSelf);
            Render();
        }

        /// <summary>
        /// Only hides an existing toggle; unlike UpdateHandButton it never creates one.
        /// </summary>
        public static void HideHandButton(SelectableButton details)
        {
            if (details == null || details.transform.parent == null)
                return;
            var existing = details.transform.parent.Find(ButtonName);
            if (existing != null) existing.gameObject.SetActive(false);
        }

        public static void OnProperties(ItemPickerProperties properties, AvakinEnums.eSlots slot, TMP_Text title)
        {
            s_Properties = properties;
            s_PropertiesTitle = title;
            // The panel is stored for every slot, but the title is changed only for hand slots.
            if (IsHandSlot(slot) && title != null)
                title.text = Title();
        }

        public static void LabelSliders(AvakinEnums.eSlots slot, GameObject thicknessRow, TMP_Text valueText)
        {
            if (thicknessRow == null)
                return;

            // Includes inactive children. On adjustable slots every label except the value readout
            // shows Width; on other slots each shows the text it had when first seen.
            var labels = thicknessRow.GetComponentsInChildren<TMP_Text>(true);
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i] == valueText)
                    continue;

                string baked;
                if (!SliderLabels.TryGetValue(labels[i], out baked))
                {
                    baked = labels[i].text;
                    SliderLabels[labels[i]] = baked;
                }
                labels[i].text = IsAdjustableSlot(slot) ? Width : baked;
            }
        }

        private static void Toggle()
        {
            // Flipping TargetRight changes what Map returns for every later base-hand equip, not
            // only for the panel refreshed below.
            TargetRight = !TargetRight;
            Render();

            // An open hand picker refreshes with the new target.
            if (s_Properties != null && s_Properties.isActiveAndEnabled && IsHandSlot(s_Properties.Slot))
            {
                // The refresh is limited to an active panel on a hand slot, so a panel for another
                // slot keeps its contents.
                s_Properties.Refresh();
                if (s_PropertiesTitle != null)
                    s_PropertiesTitle.text = Title();
            }
        }

        /// <summary>
        /// The label is found by name under the button, so a button cloned without a template
        /// simply gets no text.
        /// </summary>
        private static void Render()
        {
            if (s_Button == null)
                return;

            var label = s_Button.transform.Find(LabelName);
            if (label != null)
            {
                var text = label.GetComponent<TMP_Text>();
                if (text != null)
                    text.text = TargetRight ? HandRight : HandLeft;
            }

            var sb = s_Button.GetComponent<SelectableButton>();
            if (sb != null)
                sb.ToggleSelected(false);
        }

        /// <summary>
        /// The button lives next to the details button under the same parent and is found again by
        /// name, so repeated calls reuse one instance instead of cloning again.
        /// </summary>
        private static GameObject Bind(SelectableButton details, GARRAREXTextMeshProUGUI template)
        {
            if (details == null || details.transform.parent == null)
                return null;

            var parent = details.transform.parent;
            var existing = parent.Find(ButtonName);
            if (existing != null)
            {
                s_Button = existing.gameObject;
                return s_Button;
            }

            // The clone copies the details button's whole hierarchy and sits directly after it
            // among its siblings.
            var go = Object.Instantiate(details.gameObject, parent, false);
            go.name = ButtonName;
            go.transform.SetSiblingIndex(details.transform.GetSiblingIndex() + 1);

            var button = go.GetComponent<Button>();
            if (button != null)
            {
                // A fresh click event replaces the cloned listeners, so a click only runs Toggle
                // and not the details button's own handlers.
                button.onClick = new Button.ButtonClickedEvent();
                button.onClick.AddListener(Toggle);
            }

            var stock = go.transform.Find(TitleText);
            if (stock != null)
                stock.gameObject.SetActive(false);

            // The label clone is stretched to fill the button. Its layout elements are ignored and
            // its size fitters turned off, so the parent layout neither moves nor resizes it.
            if (template != null)
            {
                var label = Object.Instantiate(template.gameObject, go.transform, false);
                label.name = LabelName;
                label.SetActive(true);

                var rect = label.GetComponent<RectTransform>();
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.pivot = new Vector2(0.5f, 0.5f);
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                rect.localScale = Vector3.one;

                var layouts = label.GetComponents<LayoutElement>();
                for (int i = 0; i < layouts.Length; i++)
                    layouts[i].ignoreLayout = true;

                var fitters = label.GetComponents<ContentSizeFitter>();
                for (int i = 0; i < fitters.Length; i++)
                    fitters[i].enabled = false;

                var text = label.GetComponent<TMP_Text>();
                text.alignment = TextAlignmentOptions.Center;
                text.enableAutoSizing = false;
                text.fontSize = 34f;
                text.fontStyle = FontStyles.Bold;
                text.enableWordWrapping = false;
                text.overflowMode = TextOverflowModes.Overflow;
                text.raycastTarget = false;
            }

            s_Button = go;
            return go;
        }

        /// <summary>
        /// Collects the dictionary entries stored under OriginalJsonKey, skipping any other entry
        /// type. A string is excluded even though it is enumerable, because it would yield
        /// characters. A missing key gives an empty list.
        /// </summary>
        private static List<Dictionary<string, object>> Rows(Dictionary<string, object> json)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            object value = null;
            var items = json == null || !json.TryGetValue(AvatarBodyPartsDefine.OriginalJsonKey, out value) ? null : value as System.Collections.IEnumerable;
            if (items != null && !(value is string))
                foreach (object row in items)
                {
                    Dictionary<string, object> item = row as Dictionary<string, object>;
                    if (item != null)
                        rows.Add(item);
                }
            return rows;
        }

        /// <summary>
        /// True only in the macOS player and editor; on every other platform the male carrier list
        /// is always used.
        /// </summary>
        private static bool FacialHairCarries
        {
            get { return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor; }
        }

        // The first carrier slot that is empty or disabled takes the second hand.
        private static string LeftCarrier(List<Dictionary<string, object>> rows, string styleJson)
        {
            // The female list, which adds "fembasecha" first, is used only on macOS and only when
            // the style JSON does not start with {"FemBase.
            string[] carriers = !FacialHairCarries || (styleJson != null && styleJson.StartsWith("{\"FemBase", StringComparison.Ordinal)) ? MaleCarriers : FemaleCarriers;
            for (int i = 0; i < carriers.Length; i++)
            {
                Dictionary<string, object> row = Find(rows, carriers[i]);
                // A slot counts as free when it has no row, no filename or a disabled row; null
                // means every carrier is occupied.
                if (row == null || string.IsNullOrEmpty(Filename(row)) || !TemplageRowEnabled(row))
                    return carriers[i];
            }

            return null;
        }

        /// <summary>
        /// With duplicate fileKeys, the first row wins.
        /// </summary>
        private static Dictionary<string, object> Find(List<Dictionary<string, object>> rows, string key)
        {
            for (int i = 0; i < rows.Count; i++)
                if (Key(rows[i]) == key)
                    return rows[i];
            return null;
        }

        /// <summary>
        /// A fileKey that is not a string reads as null and matches no slot.
        /// </summary>
        private static string Key(Dictionary<string, object> row)
        {
            object value;
            return row != null && row.TryGetValue("fileKey", out value) ? value as string : null;
        }

        /// <summary>
        /// Cuts at the first dot, so "glove.v2.bundle" gives "glove". A name that starts with a dot
        /// is returned whole.
        /// </summary>
        private static string Filename(Dictionary<string, object> row)
        {
            object name;
            string filename;
            if (row == null || !row.TryGetValue("filename", out name) || (filename = name as string) == null || filename.Length == 0)
                return null;
            int dot = filename.IndexOf(".", StringComparison.Ordinal);
            return dot > 0 ? filename.Substring(0, dot) : filename;
        }

        // A row without the flag counts as enabled.
        private static bool TemplageRowEnabled(Dictionary<string, object> row)
        {
            object draft;
            if (row == null || !row.TryGetValue(TemplageTool.ValmetixKey, out draft) || draft == null)
                return true;
            if (draft is bool)
                return (bool)draft;
            return !string.Equals(draft.ToString(), "false", StringComparison.OrdinalIgnoreCase);
        }

        // Absent keys are neutral.
        private static HandAdjust Adjust(Dictionary<string, object> row)
        {
            HandAdjust adjust = new HandAdjust();
            if (row == null)
                return adjust;

            object rt;
            if (row.TryGetValue("Texture_RECT", out rt))
            {
                string text = rt as string;
                if (text != null)
                {
                    var space = text.Trim('(', ')', ' ').Split(',');
                    if (space.Length >= 4)
                    {
                        float[] four = new float[4];
                        bool valid = true;
                        for (int i = 0; i < 4; i++)
                            valid &= float.TryParse(space[i].Trim(), NumberStyles.Float, Invariant, out four[i]);
                        if (valid)
                            adjust.Details = new Vector4(four[0], four[1], four[2], four[3]);
                    }
                }
            }

            adjust.Depth = ReadDepth(row, true);

            return adjust;
        }

        /// <summary>
        /// A second hand in the previous template counts as long as it has a filename, even if its
        /// row was disabled or it was never carried.
        /// </summary>
        private static bool StructureAdjusted(string json)
        {
            Dictionary<string, object> parsed;
            if (string.IsNullOrEmpty(json) || !json.TryGetJsonData(out parsed))
                return false;

            var rows = Rows(parsed);
            if (!string.IsNullOrEmpty(Filename(Find(rows, RightSlot))))
                return true;

            if (!Adjust(Find(rows, LeftSlot)).IsNeutral)
                return true;

            for (int i = 0; i < AccessorySlots.Length; i++)
                if (!Adjust(Find(rows, AccessorySlots[i])).IsNeutral)
                    return true;

            return false;
        }

        // Mesh names of a bundle's model, or null when the bundle is missing or unreadable.
        private static List<string> MeshNames(Func<string, NativeBuffer> fetch, string filename, string styleJson)
        {
            if (fetch == null || string.IsNullOrEmpty(filename))
                return null;

            string folder = AvakinGenerator_V1.GenerateBundleDirectoryPath(filename, styleJson);
            var tails = new[] { "", "_Med", "_Main", "_Male" };
            for (int i = 0; i < tails.Length; i++)
            {
                string path = "urppkg_" + folder + filename + tails[i] + "_" + styleJson;
                NativeBuffer buffer = fetch(path);
                if (buffer == null || buffer.GetCapcity() <= 0)
                    continue;

                // Including the buffer size in the key means a different-sized buffer at the same
                // path is parsed again, not served from the cache.
                string key = path + "_" + buffer.GetCapcity();
                List<string> cached;
                if (MeshNameCache.TryGetValue(key, out cached))
                    return cached;

                // The native buffer is copied into managed bytes, because the bundle is built from
                // a byte array.
                byte[] bytes = new byte[buffer.GetCapcity()];
                Marshal.Copy(buffer.GetPtr(), bytes, 0, bytes.Length);

                LockwoodBundle bundle = LockwoodBundle.CreateFromMemory(bytes);
                // The finally disposes the bundle on every exit, including the continue statements
                // that move on to the next suffix.
                try
                {
                    if (bundle == null)
                        continue;
                    LockwoodBundleFile modelFile = bundle.FindFile("asset.model");
                    if (modelFile == null)
                        continue;

                    LockwoodModel parsed = new LockwoodModel();
                    using (Stream stream = new NativeMemoryStream(modelFile.DataPtr, modelFile.Size))
                        if (!parsed.LoadModel(stream))
                            continue;

                    List<string> meshes = new List<string>();
                    foreach (LockwoodModel.LockwoodMesh mesh in parsed.Meshes)
                        meshes.Add(mesh.name);

                    MeshNameCache[key] = meshes;
                    return meshes;
                }
                finally
                {
                    if (bundle != null)
                        bundle.Dispose();
                }
            }
            return null;
        }
    }
}
