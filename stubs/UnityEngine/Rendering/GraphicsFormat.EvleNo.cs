// Stand-in for the engine's texture format and usage enums that render handles name (UnityEngine, UnityEngine.Rendering,
// UnityEngine.Experimental.Rendering).
namespace UnityEngine.Experimental.Rendering
{
    /// <summary>
    /// Lists just a few of Unity's many GraphicsFormat members, plus its texture dimension and
    /// usage enums.
    /// </summary>
    public enum GraphicsFormat
    {
        None = 0,
        R8G8B8A8_SRGB = 8,
        R8G8B8A8_UNorm = 4,
        B8G8R8A8_SRGB = 88,
        B8G8R8A8_UNorm = 84,
        R16G16B16A16_SFloat = 48,
        B10G11R11_UFloatPack32 = 74,
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Unknown = -1,
        None = 0,
        Any = 1,
        Tex2D = 2,
        Tex3D = 3,
        Cube = 4,
        Tex2DArray = 5,
        CubeArray = 6,
    }
}

namespace UnityEngine
{
    [System.Flags]
    public enum RenderTextureMemoryless
    {
        None = 0,
        Color = 1,
        Depth = 2,
        MSAA = 4,
    }

    public enum VRTextureUsage
    {
        None = 0,
        OneEye = 1,
        TwoEyes = 2,
        DeviceSpecific = 3,
    }
}
