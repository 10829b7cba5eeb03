// Stand-in for the Unity engine (UnityEngine.CoreModule): SystemInfo, QualitySettings, Gizmos, Profiler and
// Handheld. SystemInfo reports this machine where .NET can tell and a plain desktop GPU otherwise; settings keep
// their values; gizmos draw nothing.
using System;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2
    }

    public enum BatteryStatus
    {
        Unknown = 0,
        Charging = 1,
        Discharging = 2,
        NotCharging = 3,
        Full = 4
    }

    public enum CopyTextureSupport
    {
        None = 0,
        Basic = 1,
        Copy3D = 2,
        DifferentTypes = 4,
        TextureToRT = 8,
        RTToTexture = 16
    }

    public sealed partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        /// <summary>
        /// Built from the machine name here, so two machines with the same name get the same
        /// identifier; Unity derives it from the device itself.
        /// </summary>
        public static string deviceUniqueIdentifier => "program-player-" + Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        /// <summary>
        /// Always Linux here, whatever machine this runs on, even though operatingSystem gives the
        /// real description; Unity reports the actual family.
        /// </summary>
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
        public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// A fixed 2400 MHz here; Unity reports the processor's actual frequency.
        /// </summary>
        public static int processorFrequency => 2400;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static string graphicsDeviceName => "Program Null GPU";
        public static string graphicsDeviceVendor => "Program";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "Null 1.0";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int graphicsMemorySize => 1024;
        public static int graphicsShaderLevel => 50;
        public static bool graphicsMultiThreaded => false;
        public static bool graphicsUVStartsAtTop => false;
        public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.Basic;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static int maxTextureSize => 16384;
        public static int maxCubemapSize => 16384;
        public static int supportedRenderTargetCount => 8;
        public static bool supportsShadows => true;
        public static bool supportsRawShadowDepthSampling => true;
        public static bool supportsMotionVectors => true;
        public static bool supports3DTextures => true;
        public static bool supports3DRenderTextures => true;
        public static bool supports2DArrayTextures => true;
        public static bool supportsCubemapArrayTextures => true;
        public static bool supportsSparseTextures => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsInstancing => true;
        public static bool supportsHardwareQuadTopology => false;
        public static bool supports32bitsIndexBuffer => true;
        public static int supportsMultisampledTextures => 1;
        public static bool supportsTextureWrapMirrorOnce => true;
        public static bool supportsAsyncGPUReadback => false;
        public static bool supportsAudio => true;
        public static bool supportsVibration => false;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsLocationService => false;
        /// <summary>
        /// Every format reports supported here; Unity answers for the graphics device in use.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) => true;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public sealed partial class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = 3;

        public static string[] names => (string[])s_Names.Clone();
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        /// <summary>
        /// Only the index is stored, clamped to 0..5, so SetQualityLevel(9) leaves level 5; Unity
        /// also applies that level's settings such as vSync and shadows, which here keep their own
        /// values.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
        public static void IncreaseLevel() => SetQualityLevel(s_Level + 1);
        public static void DecreaseLevel() => SetQualityLevel(s_Level - 1);
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static float shadowDistance { get; set; } = 40f;
        public static int shadowCascades { get; set; } = 2;
        public static int masterTextureLimit { get; set; }
        public static int globalTextureMipmapLimit { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; } = true;
        public static bool billboardsFaceCameraPosition { get; set; }
        public static float resolutionScalingFixedDPIFactor { get; set; } = 1f;
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 16;
        public static bool streamingMipmapsActive { get; set; }
        public static float streamingMipmapsMemoryBudget { get; set; } = 512f;
        public static SkinWeights skinWeights { get; set; } = SkinWeights.FourBones;
        public static Rendering.RenderPipelineAsset renderPipeline { get; set; }
        public static ColorSpace activeColorSpace => ColorSpace.Linear;
        public static ColorSpace desiredColorSpace => ColorSpace.Linear;
        /// <summary>
        /// The index is ignored here and the current pipeline is returned; Unity returns the asset
        /// set for that quality level.
        /// </summary>
        public static Rendering.RenderPipelineAsset GetRenderPipelineAssetAt(int index) => renderPipeline;
    }

    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
    public enum SkinWeights { None = 0, OneBone = 1, TwoBones = 2, FourBones = 4, Unlimited = 255 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public partial class Handheld
    {
        public static void Vibrate() { }
        public static void SetActivityIndicatorStyle(int style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21
    }

    public abstract partial class RenderPipelineAsset : ScriptableObject
    {
    }
}

namespace UnityEngine.Profiling
{
    public sealed partial class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported => false;
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        /// <summary>
        /// This counts managed .NET heap memory only; Unity's profiler counts the engine's native
        /// allocations.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
        public static long GetMonoHeapSizeLong() => GetTotalReservedMemoryLong();
        public static long GetMonoUsedSizeLong() => GetTotalAllocatedMemoryLong();
        public static long GetAllocatedMemoryForGraphicsDriver() => 0;
        public static long GetRuntimeMemorySizeLong(Object o) => 0;
    }
}

namespace Unity.Profiling
{
    /// <summary>A named marker; its scopes are timed by nobody here.</summary>
    public partial struct ProfilerMarker
    {
        public ProfilerMarker(string name) { Name = name; }

        public string Name { get; }

        public void Begin() { }
        public void Begin(UnityEngine.Object contextUnityObject) { }
        public void End() { }
        public AutoScope Auto() => default;

        public partial struct AutoScope : IDisposable
        {
            public void Dispose() { }
        }
    }

    public enum ProfilerCategory
    {
        Render = 0,
        Scripts = 1,
        Memory = 12,
        Internal = 5
    }
}
