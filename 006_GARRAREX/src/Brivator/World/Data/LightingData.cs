using UnityEngine;

namespace Brivator.World.Data
{
    /// <summary>
    /// A room's lighting settings: fog, ambient light and the baked lightmaps with each
    /// renderer's place in them, as LightingDataConverter reads them.
    /// </summary>
    public struct LightingData
    {
        public bool fog;
        public Color32 fogColor;
        /// <summary>A FogMode value.</summary>
        public int fogMode;
        public float fogDensity;
        public float fogStartDistance;
        public float fogEndDistance;
        public Color32 ambientLight;
        public int lightmapCount;
        public LightmapParamsData[] giBakedLightmapData;
    }

    /// <summary>
    /// One renderer's baked lightmap: the renderer's path in the room, which lightmap it uses and
    /// its scale (xy) and offset (zw) in it.
    /// </summary>
    public class LightmapParamsData
    {
        public string rendererPath;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
    }
}
