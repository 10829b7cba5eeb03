/*
 * Holds one slot's material parameters: three ByteData payloads (texture, blend mask, projection
 * mask) plus numeric placement and tint values. The constructor fills every omitted reference
 * argument with a default, so no field is null. Load and Unload forward to the three ByteData
 * objects, and IsLoadingComplete reports once none of them is still loading.
 */
using UnityEngine;

namespace Ugc.Core
{
    public class Material
    {
        public readonly string SlotID;
        public readonly ByteData Texture;
        public readonly float[] BlendArea;
        public readonly ByteData BlendMask;
        public readonly ByteData ProjectionMask;
        public readonly float[] Scale;
        public readonly float Rotation;
        public readonly float[] Translate;
        public readonly Color ColourTint;
        public readonly bool IsDecal;

        /// <summary>
        /// Defaults: blend area is four zeros, scale (1, 1), translate (0, 0), and tint (-1, -1,
        /// -1, -1), a value outside the usual 0–1 colour range that no ordinary tint uses.
        /// </summary>
        public Material(
            string slotID,
            ByteData texture = null,
            float[] blendArea = null,
            ByteData blendMask = null,
            ByteData projectionMask = null,
            float[] scale = null,
            float rotation = 0,
            float[] translate = null,
            Color? colourTint = null,
            bool isDecal = false)
        {
            SlotID = slotID;
            Texture = texture ?? new ByteData();
            BlendArea = blendArea ?? new float[4];
            BlendMask = blendMask ?? new ByteData();
            ProjectionMask = projectionMask ?? new ByteData();
            Scale = scale ?? new[] {1f, 1f};
            Rotation = rotation;
            Translate = translate ?? new float[2];
            ColourTint = colourTint ?? new Color(-1, -1, -1, -1);
            IsDecal = isDecal;
        }

        public void Load()
        {
            Texture.Load();
            BlendMask.Load();
            ProjectionMask.Load();
        }

        public void Unload()
        {
            Texture.Unload();
            BlendMask.Unload();
            ProjectionMask.Unload();
        }
        
        /// <summary>
        /// Any status other than LOADING counts as finished, so this does not report whether
        /// loading succeeded.
        /// </summary>
        public bool IsLoadingComplete()
        {
            return Texture.Status != LoadStatus.LOADING &&
                   BlendMask.Status != LoadStatus.LOADING &&
                   ProjectionMask.Status != LoadStatus.LOADING;
        }
    }
}
