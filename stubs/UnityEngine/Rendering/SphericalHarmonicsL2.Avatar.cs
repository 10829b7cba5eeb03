// Stand-in for UnityEngine.Rendering.SphericalHarmonicsL2: the 3 x 9 coefficients of an L2 light probe (RGB by the nine terms).
namespace UnityEngine.Rendering
{
    public partial struct SphericalHarmonicsL2
    {
        float[] m_Coefficients;

        public float this[int rgb, int coefficient]
        {
            get => m_Coefficients == null ? 0f : m_Coefficients[rgb * 9 + coefficient];
            set
            {
                if (m_Coefficients == null) m_Coefficients = new float[27];
                m_Coefficients[rgb * 9 + coefficient] = value;
            }
        }
    }
}
