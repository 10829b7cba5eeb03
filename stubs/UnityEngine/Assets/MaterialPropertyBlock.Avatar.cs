// Stand-in for MaterialPropertyBlock.CopySHCoefficientArraysFrom: the first probe's coefficients become the unity_SH* vectors the shaders read.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed partial class MaterialPropertyBlock
    {
        public void CopySHCoefficientArraysFrom(SphericalHarmonicsL2[] lightProbes)
        {
            if (lightProbes == null || lightProbes.Length == 0) return;
            // Only the first probe is used, written to single vectors; Unity fills one array
            // element per probe in these properties.
            SphericalHarmonicsL2 sh = lightProbes[0];
            string[] channels = { "r", "g", "b" };
            for (int c = 0; c < 3; c++)
            {
                SetVector("unity_SHA" + channels[c], new Vector4(sh[c, 3], sh[c, 1], sh[c, 2], sh[c, 0] - sh[c, 6]));
                SetVector("unity_SHB" + channels[c], new Vector4(sh[c, 4], sh[c, 5], 3f * sh[c, 6], sh[c, 7]));
            }
            SetVector("unity_SHC", new Vector4(sh[0, 8], sh[1, 8], sh[2, 8], 1f));
        }
    }
}
