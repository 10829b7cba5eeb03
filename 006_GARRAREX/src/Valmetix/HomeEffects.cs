/*
 * Rewrites effect materials of a LockwoodModel in place. PlaceEffects groups meshes by name and
 * looks for meshes whose material's shader starts with the effect prefix and whose name holds the
 * mark followed by digits. For each one it passes the root and number to Attach. Attach gathers
 * the matching meshes across the LOD endings and rescales the effect's texture-window properties
 * onto the UV rectangle of the lowest-lodLevel mesh. It then copies that mesh's diffuse texture,
 * shifts each mesh's U back into the first tile and switches those meshes to the effect material.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Valmetix
{
    // Effect materials drive every level of detail of one effect. Each effect
    // material holds a texture window that is mapped onto the atlas area of the
    // effect's most detailed mesh.
    public static class HomeEffects
    {
        /// <summary>
        /// Matched as an ordinal prefix, so any shader name starting with it counts as an effect.
        /// </summary>
        const string Shader = "HomeFX";
        const string Mark = "_fxk";
        /// <summary>
        /// Appended to the root before the number suffix; the most detailed mesh is chosen by
        /// lodLevel, not by this order.
        /// </summary>
        static readonly string[] LodEndings = { "", "_LOD1", "_LOD2" };
        /// <summary>
        /// In Attach, entries 0 and 2 are rescaled with the horizontal ratio and entries 1 and 3
        /// with the vertical one.
        /// </summary>
        static readonly string[] Window = { "_MainTex_ST.z", "_MainTex_ST.w",
            "_MainTex_ST.x", "_MainTex_ST.y" };
        /// <summary>
        /// Read as the window rectangle: entries 0 and 1 are its lower corner, entries 2 and 3 its
        /// upper corner.
        /// </summary>
        static readonly string[] Map = { "_ED_MainTexST_z_min", "_ED_MainTexST_w_min",
            "_ED_MainTexST_z_max", "_ED_MainTexST_w_max" };

        /// <summary>
        /// Null models are ignored, and any exception is logged with the tag HomeEffect instead of
        /// propagating, so effects attached before the failure stay applied.
        /// </summary>
        public static void Place(LockwoodModel model)
        {
            if (model == null) return;
            try { PlaceEffects(model); }
            catch (Exception e) { GARRAREX.LogService.LogError("HomeEffect", e); }
        }

        static void PlaceEffects(LockwoodModel model)
        {
            LockwoodModel.LockwoodMesh[] meshes = model.Meshes;
            LockwoodModel.LockwoodMaterial[] materials = model.Materials;
            if (meshes == null || materials == null) return;

            var named = new Dictionary<string, List<LockwoodModel.LockwoodMesh>>();
            foreach (LockwoodModel.LockwoodMesh m in meshes)
            {
                if (m == null || string.IsNullOrEmpty(m.name)) continue;
                List<LockwoodModel.LockwoodMesh> list;
                if (!named.TryGetValue(m.name, out list)) { list = new List<LockwoodModel.LockwoodMesh>(); named.Add(m.name, list); }
                list.Add(m);
            }

            var done = new HashSet<int>();
            foreach (LockwoodModel.LockwoodMesh mesh in meshes)
            {
                if (mesh == null || string.IsNullOrEmpty(mesh.name)) continue;
                if (mesh.materialIndex < 0 || mesh.materialIndex >= materials.Length) continue;
                LockwoodModel.LockwoodMaterial effect = materials[mesh.materialIndex];
                if (effect == null || effect.shaderName == null
                    || !effect.shaderName.StartsWith(Shader, StringComparison.Ordinal)) continue;
                // Only the first qualifying mesh for a material index is used; later meshes on the
                // same effect material are skipped.
                if (done.Contains(mesh.materialIndex)) continue;

                // The effect mesh is named after its root, the mark and a number.
                int split = mesh.name.LastIndexOf(Mark, StringComparison.Ordinal);
                // For a name like Lamp_fxk3b, the last mark splits off root Lamp and tail 3b, and
                // the leading digits give number 3; a tail without leading digits is skipped.
                if (split < 0) continue;
                string tail = mesh.name.Substring(split + Mark.Length);
                int digits = 0;
                while (digits < tail.Length && char.IsDigit(tail[digits])) digits++;
                if (digits == 0) continue;

                // Recorded before Attach runs, so an effect whose Attach stops early is not
                // retried through another mesh.
                done.Add(mesh.materialIndex);
                Attach(materials, named, mesh.name.Substring(0, split),
                    int.Parse(tail.Substring(0, digits), CultureInfo.InvariantCulture),
                    mesh.materialIndex, effect);
            }
        }

        // One material drives every level of detail of one effect. Its window is
        // mapped onto the atlas area of the most detailed mesh, and the UVs of
        // each level are moved back into the first tile before they take the
        // effect material.
        static void Attach(LockwoodModel.LockwoodMaterial[] materials, Dictionary<string, List<LockwoodModel.LockwoodMesh>> named,
            string root, int number, int effectIndex, LockwoodModel.LockwoodMaterial effect)
        {
            var meshes = new List<LockwoodModel.LockwoodMesh>();
            LockwoodModel.LockwoodMesh main = null;
            foreach (string lod in LodEndings)
            {
                // For root Lamp and number 3 this looks up Lamp.3, Lamp_LOD1.3 and Lamp_LOD2.3;
                // number 0 drops the suffix, giving Lamp, Lamp_LOD1 and Lamp_LOD2.
                string name = root + lod + (number > 0 ? "." + number.ToString(CultureInfo.InvariantCulture) : string.Empty);
                List<LockwoodModel.LockwoodMesh> list;
                if (!named.TryGetValue(name, out list)) continue;
                foreach (LockwoodModel.LockwoodMesh m in list)
                {
                    // Skips meshes with no UVs, an out-of-range or null material, or already on
                    // the effect material, so the effect mesh never joins and Bounds always gets a
                    // non-empty array.
                    if (m.uv == null || m.uv.Length == 0
                        || m.materialIndex < 0 || m.materialIndex >= materials.Length
                        || m.materialIndex == effectIndex
                        || materials[m.materialIndex] == null) continue;
                    meshes.Add(m);
                    if (main == null || m.lodLevel < main.lodLevel) main = m;
                }
            }
            // With no usable mesh the effect is left unchanged.
            if (main == null) return;

            var windows = new float[Window.Length];
            var mapping = new float[Map.Length];
            for (int i = 0; i < Window.Length; i++)
                if (!Property(effect, Map[i], out windows[i]) || !Property(effect, Window[i], out mapping[i])) return;

            float left, bottom, right, top;
            Bounds(main.uv, out left, out bottom, out right, out top);
            // The small bias lets a left edge just below a whole number count as that tile, so
            // 1.99995 floors to 2; a left edge of 2.25 gives column 2 and left 0.25.
            float column = (float)Math.Floor(left + 1e-4f);
            left -= column;
            right -= column;

            float windowWidth = windows[2] - windows[0], windowHeight = windows[3] - windows[1];
            float atlasWidth = right - left, atlasHeight = top - bottom;
            // Guards the divisions below against zero or inverted extents.
            if (windowWidth < 1e-6f || windowHeight < 1e-6f || atlasWidth < 1e-6f || atlasHeight < 1e-6f) return;

            float ratioX = atlasWidth / windowWidth, ratioY = atlasHeight / windowHeight;
            // Example: a window of 0..1 both ways and an atlas rectangle of 0.25..0.75 by 0.5..1
            // give ratios of 0.5 and offsets of 0.25 and 0.5, so a stored 0.2 at index 0 becomes
            // 0.2*0.5+0.25 = 0.35.
            float offsetX = left - windows[0] * ratioX, offsetY = bottom - windows[1] * ratioY;
            SetFloat(effect, Window[0], mapping[0] * ratioX + offsetX);
            SetFloat(effect, Window[1], mapping[1] * ratioY + offsetY);
            SetFloat(effect, Window[2], mapping[2] * ratioX + offsetX);
            SetFloat(effect, Window[3], mapping[3] * ratioY + offsetY);
            // This must run before the loop below, because main's material index still points at
            // its source material here.
            effect.diffuseTextureName = materials[main.materialIndex].diffuseTextureName;

            foreach (LockwoodModel.LockwoodMesh mesh in meshes)
            {
                float minU, minV, maxU, maxV;
                Bounds(mesh.uv, out minU, out minV, out maxU, out maxV);
                // Each mesh uses its own minimum U, so meshes in different tiles all land in the
                // first tile; V is not shifted.
                float shift = (float)Math.Floor(minU + 1e-4f);
                if (shift != 0)
                    for (int i = 0; i < mesh.uv.Length; i++) mesh.uv[i].x -= shift;
                mesh.materialIndex = effectIndex;
            }

            UnityEngine.Debug.Log("HomeEffect " + root + "." + number + " " + effect.shaderName
                + " lods=" + meshes.Count + " window=" + (mapping[0] * ratioX + offsetX).ToString("F6")
                + "," + (mapping[1] * ratioY + offsetY).ToString("F6") + " "
                + ((mapping[2] - mapping[0]) * ratioX).ToString("F6") + "x"
                + ((mapping[3] - mapping[1]) * ratioY).ToString("F6") + " "
                + effect.diffuseTextureName);
        }

        static void Bounds(Vector2[] uv, out float minU, out float minV, out float maxU, out float maxV)
        {
            // Needs at least one UV, which the filter in Attach ensures.
            minU = maxU = uv[0].x;
            minV = maxV = uv[0].y;
            for (int i = 1; i < uv.Length; i++)
            {
                minU = Math.Min(minU, uv[i].x); maxU = Math.Max(maxU, uv[i].x);
                minV = Math.Min(minV, uv[i].y); maxV = Math.Max(maxV, uv[i].y);
            }
        }

        static bool Property(LockwoodModel.LockwoodMaterial material, string name, out float value)
        {
            value = 0;
            if (material?.properties == null) return false;
            foreach (LockwoodModel.LockwoodMaterial.Property candidate in material.properties)
            {
                // Takes x of the first value of the first same-named entry that has values.
                if (candidate.name != name || candidate.values == null || candidate.values.Length == 0) continue;
                value = candidate.values[0].x;
                return true;
            }
            return false;
        }

        static void SetFloat(LockwoodModel.LockwoodMaterial material, string name, float value)
        {
            // A null list becomes empty so the append below can resize it.
            if (material.properties == null) material.properties = new LockwoodModel.LockwoodMaterial.Property[0];
            for (int i = 0; i < material.properties.Length; i++)
            {
                LockwoodModel.LockwoodMaterial.Property p = material.properties[i];
                // Overwrites the first matching entry that has values; if none has values, a new
                // FLOAT entry is appended last.
                if (p.name != name || p.values == null || p.values.Length == 0) continue;
                p.values[0] = new Vector4(value, 0, 0, 0);
                return;
            }
            var added = new LockwoodModel.LockwoodMaterial.Property
            {
                type = LockwoodModel.LockwoodMaterial.Property.Type.FLOAT,
                name = name,
                values = new[] { new Vector4(value, 0, 0, 0) },
            };
            Array.Resize(ref material.properties, material.properties.Length + 1);
            material.properties[material.properties.Length - 1] = added;
        }
    }
}
