/*
 * Every half second of unscaled time, finds skinned mesh renderers under this object, including
 * inactive ones, whose first material uses one particular shader. It appends a per-renderer
 * material built from AvatarGlow.Shader() as the last slot, copying the listed textures from that
 * first material on each pass. The dictionary owns these materials and destroys them when their
 * renderer is gone or this component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorroDor
{
    public sealed class AvatarGlowLayer : MonoBehaviour
    {
        private const float Interval = 0.5f;
        private readonly Dictionary<SkinnedMeshRenderer, Material> layers = new Dictionary<SkinnedMeshRenderer, Material>();
        private readonly List<SkinnedMeshRenderer> gone = new List<SkinnedMeshRenderer>();
        private float next;

        public void Refresh()
        {
            // Zero passes the time check, so the next LateUpdate runs Sync.
            next = 0f;
        }

        private void LateUpdate()
        {
            if (Time.unscaledTime < next)
            {
                return;
            }

            // Set before Sync, so a throwing Sync still gets a schedule that the catch can
            // lengthen.
            next = Time.unscaledTime + Interval;
            try
            {
                Sync();
            }
            catch (Exception e)
            {
                Debug.LogWarning(Q.s(9774, 187) + e.Message);
                // After a failure, waits 30 seconds instead of retrying every half second.
                next = Time.unscaledTime + 30f;
            }
        }

        private void Sync()
        {
            foreach (SkinnedMeshRenderer r in GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                Material[] mats = r.sharedMaterials;
                if (mats.Length == 0 || mats[0] == null || mats[0].shader == null ||
                    mats[0].shader.name != Q.s(3229, 188))
                {
                    continue;
                }

                Material layer;
                // The null test also catches a layer material destroyed elsewhere, because Unity's
                // == reports destroyed objects as null.
                if (!layers.TryGetValue(r, out layer) || layer == null)
                {
                    layer = new Material(AvatarGlow.Shader());
                    layer.name = Q.s(12589, 189) + r.name;
                    layer.hideFlags = HideFlags.DontSave;
                    layers[r] = layer;
                }

                foreach (string p in AvatarGlow.Textures)
                {
                    if (mats[0].HasProperty(p))
                    {
                        layer.SetTexture(p, mats[0].GetTexture(p));
                    }
                }

                // Rebuilds only when the layer is not last. It drops materials whose shader has
                // the name checked here, keeps null slots, and appends the layer so later passes
                // find it last.
                if (mats[mats.Length - 1] != layer)
                {
                    List<Material> list = new List<Material>();
                    foreach (Material m in mats)
                    {
                        if (m == null || m.shader == null || m.shader.name != Q.s(42862, 172))
                        {
                            list.Add(m);
                        }
                    }

                    list.Add(layer);
                    r.sharedMaterials = list.ToArray();
                }
            }

            // Dead keys are gathered first because the dictionary cannot be changed while it is
            // enumerated.
            gone.Clear();
            foreach (KeyValuePair<SkinnedMeshRenderer, Material> p in layers)
            {
                if (p.Key == null)
                {
                    gone.Add(p.Key);
                }
            }

            foreach (SkinnedMeshRenderer r in gone)
            {
                if (layers[r] != null)
                {
                    Destroy(layers[r]);
                }

                layers.Remove(r);
            }
        }

        private void OnDestroy()
        {
            foreach (Material m in layers.Values)
            {
                if (m != null)
                {
                    Destroy(m);
                }
            }

            layers.Clear();
        }
    }
}
