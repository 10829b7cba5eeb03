/*
 * Twice a second, scans the skybox and the shared materials of every renderer. Any material whose
 * shader reports unsupported is given a supported shader chosen by Replacement: first one with the
 * same name, then the names in StandIns in order. Supported tries Shader.Find and then falls back
 * to a cache of supported shaders keyed by name, which is rebuilt at most once every five seconds.
 * Materials that were already supported or have been rebound are remembered by instance ID and
 * skipped on later passes. Awake stores the component in a static field, so Report can describe
 * the unsupported shaders from anywhere.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace EvleNo
{
    // Points materials whose shader is not supported here at a supported shader
    // of the same name, or else at one of its stand-ins.
    internal sealed class ShaderRebinder : MonoBehaviour
    {
        readonly Dictionary<string, Shader> supported = new Dictionary<string, Shader>();
        /// <summary>
        /// Holds the instance IDs of materials that are already supported or have been rebound.
        /// Materials with no replacement are not added, so they are retried on each pass.
        /// </summary>
        readonly HashSet<int> checkedMaterials = new HashSet<int>();
        /// <summary>
        /// Shader names already logged, so each name produces one log line whichever path it takes.
        /// </summary>
        readonly HashSet<string> reported = new HashSet<string>();
        /// <summary>
        /// Reused buffer that GetSharedMaterials refills for each renderer, so no new list is
        /// allocated per renderer.
        /// </summary>
        readonly List<Material> materials = new List<Material>();
        /// <summary>
        /// next is the time of the next scan; nextIndex is the earliest time the name cache may be
        /// rebuilt.
        /// </summary>
        float next;
        float nextIndex;
        int rebound;
        static ShaderRebinder instance;

        // Shaders tried in order when a shader has no supported copy of its own.
        static readonly Dictionary<string, string[]> StandIns = new Dictionary<string, string[]>
        {
            { "Norravik/A/InflaterCharacterShader", new[] { "Norravik/A/CustomCharacterShader", "Universal Render Pipeline/Lit" } },
            { "Norravik/HH/ClothesAdditive", new[] { "Universal Render Pipeline/Lit" } },
            { "Norravik/OUTFIT_SHADER_2021_V3", new[] { "Universal Render Pipeline/Simple Lit" } },
            { "Norravik/OUTFIT_SHADER_ALPHA", new[] { "Norravik/OUTFIT_SHADER_2021_V3", "Universal Render Pipeline/Simple Lit" } },
        };

        void Rebind(Material material) {
            if (material == null) return;
            int id = material.GetInstanceID();
            if (checkedMaterials.Contains(id)) return;
            Shader shader = material.shader;
            if (shader == null) return;
            if (shader.isSupported)
            {
                checkedMaterials.Add(id);
                return;
            }
            string shaderName = shader.name;
            Shader shim = Replacement(shaderName);
            if (shim == null)
            {
                if (reported.Add(shaderName)) Debug.LogWarning("Shadow shim: no working shader stands in for " + shaderName);
                return;
            }
            checkedMaterials.Add(id);
            // Assigning a shader can change the material's render queue, so the old queue is put
            // back afterwards.
            int queue = material.renderQueue;
            material.shader = shim;
            material.renderQueue = queue;
            rebound++;
            if (reported.Add(shaderName)) Debug.Log("Shadow shim: " + shaderName + " -> " + shim.name);
        }

        void Awake()
        {
            instance = this;
        }

        // Lists every unsupported shader and what it would be replaced with.
        internal static string Report()
        {
            // Report runs before any Awake has stored an instance, and in that case only this
            // message is returned.
            if (instance == null) return "No shader rebinder running yet";
            var text = new StringBuilder("Shader rebinder, " + instance.rebound + " bound so far\n");
            foreach (var shader in Resources.FindObjectsOfTypeAll<Shader>())
            {
                if (shader.isSupported) continue;
                // Replacement may rebuild the name cache here, just as it does during a scan.
                var shim = instance.Replacement(shader.name);
                text.Append("  ").Append(shader.name).Append(" -> ")
                    .Append(shim != null ? shim.name : "(nothing)");
            }
            return text.ToString();
        }

        void LateUpdate()
        {
            // Unscaled time keeps the half-second scan running even when timeScale is 0.
            if (Time.unscaledTime < next) return;
            next = Time.unscaledTime + 0.5f;
            Rebind(RenderSettings.skybox);
            foreach (var renderer in Object.FindObjectsByType<Renderer>(FindObjectsSortMode.None))
            {
                renderer.GetSharedMaterials(materials);
                foreach (var material in materials) Rebind(material);
            }
        }

        Shader Replacement(string name)
        {
            Shader shim = Supported(name);
            // Returns the same-name match when there is one, and null when the name has no
            // StandIns entry. For example, "Norravik/OUTFIT_SHADER_ALPHA" with no supported copy
            // under that name tries "Norravik/OUTFIT_SHADER_2021_V3" and then "Universal Render
            // Pipeline/Simple Lit".
            if (shim != null || !StandIns.TryGetValue(name, out var names)) return shim;
            foreach (var stand in names)
            {
                shim = Supported(stand);
                if (shim != null) return shim;
            }
            return null;
        }

        // On a miss, rebuilds the map of supported shaders by name, at most every 5s.
        Shader Supported(string name)
        {
            var shader = Shader.Find(name);
            // Shader.Find can return a shader that is unsupported on this device, so the result is
            // used only when isSupported is true.
            if (shader != null && shader.isSupported) return shader;
            if (supported.TryGetValue(name, out shader) && shader != null) return shader;
            // Between rebuilds, a miss returns null straight away instead of scanning every loaded
            // shader again.
            if (Time.unscaledTime < nextIndex) return null;
            nextIndex = Time.unscaledTime + 5f;
            supported.Clear();
            foreach (var candidate in Resources.FindObjectsOfTypeAll<Shader>())
            {
                // When several supported shaders share a name, the first one found is kept.
                if (candidate.isSupported && !supported.ContainsKey(candidate.name)) supported[candidate.name] = candidate;
            }
            return supported.TryGetValue(name, out shader) ? shader : null;
        }
    }
}
